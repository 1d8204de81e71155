// Stand-in for the Unity engine: the player loop and the host's API of this stand-in (not Unity's).
// The host registers scenes by name and builds them in code, steps frames at a fixed time step,
// and sets the mouse, keys, typed text, the screen size, the random seed and where PlayerPrefs live.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every GameObject, coroutine and delayed destroy in static lists, and drives them one
	/// fixed time step at a time. A Step calls Start on runnable behaviours not yet started, then
	/// Update, then resumes coroutines. It then advances animations and audio, sends OnPreRender to
	/// enabled cameras, resumes end-of-frame coroutines, removes due destroys, loads a requested
	/// scene and keeps the input as the last frame's. Scene building and Instantiate run suspended,
	/// so the objects they create are awakened together once the batch is complete.
	/// </summary>
	public static class Engine
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<GameObject> s_Created = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_Suspended;
		static string s_PendingScene;
		static readonly object Skip = new object();

		public static float FixedStep = 1f / 60f;
		public static bool QuitRequested;
		public static string LoadedScene { get; private set; }
		public static Action<string> OnLog = Console.WriteLine;
		public static Action<string, float> OnSound;
		// Exceptions thrown by scripts: logged and kept, as Unity keeps running after one.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// ---- host API ----
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
		public static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }

		public static void LoadScene(string name)
		{
			Action build;
			if (!s_Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' is not registered");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad)
					DestroyNow(go);
			Compact();
			LoadedScene = name;
			// Objects created while the scene builds are held back until Resume awakens them
			// together, so their Awake and OnEnable run with the whole scene already built.
			int mark = Suspend();
			try { build(); }
			finally { Resume(mark); }
			FlushDestroyed();
		}

		// The end of a frame: what was destroyed by now goes
		static void FlushDestroyed()
		{
			foreach (KeyValuePair<Object, float> d in s_DestroyQueue.ToArray())
				if (d.Value <= Time.time)
				{
					s_DestroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			Compact();
		}

		public static void Step() { Step(FixedStep); }
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.s_DeltaTime = dt * Time.timeScale;
			Time.s_Time += Time.s_DeltaTime;
			Time.s_Realtime += dt;

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (Component c in AllComponents(typeof(MonoBehaviour)))
				behaviours.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in behaviours)
				if (Runs(mb) && !mb.m_Started)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in behaviours)
				if (Runs(mb) && mb.m_Started)
					Call(mb, "Update");

			RunCoroutines(false);
			foreach (Component c in AllComponents(typeof(Animation)))
				((Animation)c).Advance(Time.deltaTime);
			foreach (Component c in AllComponents(typeof(AudioSource)))
				((AudioSource)c).Advance(dt);
			foreach (Component c in AllComponents(typeof(Camera)))
				if (((Camera)c).enabled) Deliver(c.gameObject, "OnPreRender", null);
			RunCoroutines(true);

			FlushDestroyed();

			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				LoadScene(scene);
			}

			// Held buttons and keys are copied as the previous frame's state. Axes are cleared
			// here, so a value set with SetAxis is seen by one Step only.
			Array.Copy(Input.s_Held, Input.s_WasHeld, Input.s_Held.Length);
			Input.s_WasKeys.Clear();
			Input.s_WasKeys.UnionWith(Input.s_Keys);
			Input.s_Axes.Clear();
		}

		public static void RunFor(float seconds)
		{
			// Seconds are rounded to whole fixed steps, with at least one: 0.5 s at 1/60 gives 30
			// frames, and 0.004 s still gives 1. The loop stops early once QuitRequested is set.
			int frames = Math.Max(1, (int)Math.Round(seconds / FixedStep));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		public static void SetMousePosition(float x, float y) { Input.s_MousePosition = new Vector3(x, y, 0); }
		public static void SetMouseButton(int button, bool held) { Input.s_Held[button] = held; }
		public static void SetKey(KeyCode key, bool held) { if (held) Input.s_Keys.Add(key); else Input.s_Keys.Remove(key); }
		public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
		public static void SetScreen(int width, int height) { Screen.s_Width = width; Screen.s_Height = height; }
		public static void SeedRandom(int seed) { Random.s_Random = new System.Random(seed); }
		public static void SetPlayerPrefsFile(string path) { PlayerPrefs.Reload(path); }

		// Types into the open on-screen keyboard and closes it; false when none is open.
		public static bool TypeText(string text)
		{
			iPhoneKeyboard k = iPhoneKeyboard.s_Open;
			if (k == null) return false;
			k.text = text;
			k.done = true;
			iPhoneKeyboard.s_Open = null;
			return true;
		}

		// Marks an object and its children as a prefab, an asset that the scene only clones
		public static void MakePrefab(GameObject go)
		{
			go.m_IsPrefab = true;
		}

		public static GameObject[] Objects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed && !go.InPrefab) live.Add(go);
			return live.ToArray();
		}

		// Ends every object, coroutine and input, and starts the clock again: a fresh player.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			Compact();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_PendingScene = null;
			LoadedScene = null;
			QuitRequested = false;
			Exceptions.Clear();
			Time.s_Time = Time.s_DeltaTime = Time.s_Realtime = 0;
			Time.timeScale = 1;
			Array.Clear(Input.s_Held, 0, 3);
			Array.Clear(Input.s_WasHeld, 0, 3);
			Input.s_Keys.Clear();
			Input.s_WasKeys.Clear();
			Input.s_Axes.Clear();
			iPhoneKeyboard.s_Open = null;
		}

		// ---- engine internals ----
		internal static void Log(string message) { if (OnLog != null) OnLog(message); }
		internal static void Sound(AudioClip clip, float volume) { if (OnSound != null) OnSound(clip.name, volume); }
		internal static void RequestScene(string name) { s_PendingScene = name; }

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
			if (s_Suspended > 0) s_Created.Add(go);
		}

		static void Compact() { s_Objects.RemoveAll(o => o.m_Destroyed); }

		internal static IEnumerable<Component> AllComponents(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.m_Active || go.InPrefab) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Awoken && mb.enabled && mb.m_GameObject.m_Active && !mb.m_GameObject.m_Destroyed;
		}

		static int Suspend() { s_Suspended++; return s_Created.Count; }
		static void Resume(int mark)
		{
			List<GameObject> batch = s_Created.GetRange(mark, s_Created.Count - mark);
			s_Created.RemoveRange(mark, s_Created.Count - mark);
			s_Suspended--;
			foreach (GameObject go in batch) Awaken(go);
		}

		static void Awaken(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				Awaken(c);
		}

		static void Awaken(Component c)
		{
			GameObject go = c.m_GameObject;
			if (c.m_Destroyed || go.m_Destroyed || !go.m_Active || go.InPrefab) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is MonoBehaviour) Call((MonoBehaviour)c, "Awake");
				Animation a = c as Animation;
				if (a != null && a.playAutomatically) a.Play();
				AudioSource s = c as AudioSource;
				if (s != null && s.playOnAwake) s.Play();
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.enabled && !mb.m_OnEnableCalled && go.m_Active && !mb.m_Destroyed)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_Active == value) return;
			go.m_Active = value;
			if (go.InPrefab) return;
			if (s_Suspended > 0)
			{
				if (value) s_Created.Add(go);
				return;
			}
			if (value)
			{
				Awaken(go);
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is Animation) ((Animation)c).Stop();
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_OnEnableCalled && !mb.m_Destroyed)
				{
					mb.m_OnEnableCalled = false;
					Call(mb, "OnDisable");
				}
			}
			s_Coroutines.RemoveAll(co => co.m_Owner.m_GameObject == go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (s_Suspended > 0 || !mb.m_Awoken || !mb.m_GameObject.m_Active || mb.m_Destroyed || mb.m_GameObject.InPrefab) return;
			if (mb.enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(req.m_Type0) == null)
					AddComponent(go, req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!(type.Assembly == typeof(Engine).Assembly))
				FillSerialized(c, 0);
			if (s_Suspended > 0) s_Created.Add(go);
			else Awaken(c);
			return c;
		}

		// ---- messages ----
		static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + ":" + withArgument;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (found == null || (n == 1) == withArgument) found = m;
				}
			}
			s_Methods[key] = found;
			return found;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object argument)
		{
			try
			{
				object[] args = m.GetParameters().Length == 1 ? new[] { argument } : new object[0];
				object result = m.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException, mb.GetType().Name + "." + m.Name);
				return null;
			}
		}

		static void Report(Exception e, string where)
		{
			Exceptions.Add(e);
			Log("Exception in " + where + ": " + e);
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m != null) Invoke(mb, m, null);
		}

		internal static int Deliver(GameObject go, string name, object argument)
		{
			if (go == null || !go.m_Active || go.InPrefab) return 0;
			int received = 0;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, argument != null);
				if (m == null) continue;
				received++;
				Invoke(mb, m, argument);
			}
			return received;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			Advance(co);
			if (!co.m_Done) s_Coroutines.Add(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.m_Routine.MoveNext())
				{
					co.m_Done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.m_Done = true;
				Report(e, co.m_Owner.GetType().Name + " coroutine");
				return;
			}
			co.m_Wait = co.m_Routine.Current;
			co.m_Frame = Time.frameCount;
			WaitForSeconds w = co.m_Wait as WaitForSeconds;
			if (w != null) co.m_WaitUntil = Time.time + w.m_Seconds;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Owner.m_Destroyed || co.m_Owner.m_GameObject.m_Destroyed || !co.m_Owner.m_GameObject.m_Active)
				{
					s_Coroutines.Remove(co);
					continue;
				}
				bool ready;
				if (co.m_Wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || co.m_Frame >= Time.frameCount) ready = false;
				else if (co.m_Wait is WaitForSeconds) ready = Time.time >= co.m_WaitUntil;
				else if (co.m_Wait is WWW) { ((WWW)co.m_Wait).Wait(); ready = true; }
				else ready = true;
				if (!ready) continue;
				Advance(co);
				if (co.m_Done) s_Coroutines.Remove(co);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_Children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray())
					DestroyComponent(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				go.m_Destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// A Transform is silently kept here, where Unity also refuses to destroy it but
				// logs an error.
				if (comp is Transform) return;
				DestroyComponent(comp);
				comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_Destroyed)
			{
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Call(mb, "OnDisable");
				}
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				s_Coroutines.RemoveAll(co => co.m_Owner == mb);
			}
			c.m_Destroyed = true;
		}

		// ---- instantiate: clone a hierarchy, copy serialized fields, remap references into the clone ----
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is Material) return new Material((Material)original);
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
			int mark = Suspend();
			try
			{
				GameObject clone = CloneTree(source, null, map);
				clone.m_Name = source.m_Name + "(Clone)";
				clone.transform.m_LocalPosition = position ?? source.transform.position;
				clone.transform.m_LocalRotation = rotation ?? source.transform.rotation;
				clone.transform.m_LocalScale = source.transform.lossyScale;
				// A reference to anything inside the cloned tree is redirected to its copy. A
				// reference to anything outside the tree, or a null, passes through unchanged.
				Func<object, object> remap = o => { object m; return o != null && map.TryGetValue(o, out m) ? m : o; };
				foreach (KeyValuePair<object, object> pair in map)
				{
					Component from = pair.Key as Component;
					if (from == null || from is Transform) continue;
					Component to = (Component)pair.Value;
					to.CopyFrom(from, remap);
					if (from.GetType().Assembly != typeof(Engine).Assembly)
						CopySerialized(from, to, remap, 0);
				}
			}
			finally { Resume(mark); }
			object result;
			map.TryGetValue(original, out result);
			return (Object)result;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.m_Name);
			go.m_Active = source.m_Active;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.CopyFrom(source.transform, null);
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}

		// Unity's serialization rules: public or [SerializeField] fields of serializable types.
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly == typeof(Engine).Assembly;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return SerializableClass(t);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
		}

		static void CopySerialized(object from, object to, Func<object, object> remap, int depth)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = CloneValue(f.GetValue(from), remap, depth);
				if (v != Skip) f.SetValue(to, v);
			}
		}

		static object CloneValue(object v, Func<object, object> remap, int depth)
		{
			if (v == null) return null;
			if (v is Object) return remap(v);
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return Skip;
			Array array = v as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object e = CloneValue(array.GetValue(i), remap, depth + 1);
					copy.SetValue(e == Skip ? null : e, i);
				}
				return copy;
			}
			IList list = v as IList;
			if (list != null && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
				{
					object e = CloneValue(item, remap, depth + 1);
					copy.Add(e == Skip ? null : e);
				}
				return copy;
			}
			if (!SerializableClass(t)) return Skip;
			object instance = Activator.CreateInstance(t, true);
			CopySerialized(v, instance, remap, depth + 1);
			return instance;
		}

		// Serialized arrays, lists, strings and [Serializable] objects are never null after loading.
		static void FillSerialized(object obj, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType || SerializableClass(t)) v = Activator.CreateInstance(t, true);
					else continue;
					f.SetValue(obj, v);
				}
				if (SerializableClass(t)) FillSerialized(v, depth + 1);
			}
		}
	}
}
