// Stand-in for the Unity engine: GameObject with Unity 3's per-object active flag, written from the scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_DontDestroyOnLoad;
		// A prefab is an asset: never awoken or updated, out of every search, only cloned
		internal bool m_IsPrefab;
		internal bool InPrefab
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (t.gameObject.m_IsPrefab) return true;
				return false;
			}
		}

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			m_Name = name;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public bool active
		{
			get { return m_Active; }
			set { Engine.SetActive(this, value); }
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.SetActive(this, state);
			Transform t = transform;
			for (int i = 0; i < t.childCount; i++)
				t.GetChild(i).gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			// Assembly.GetType needs the namespace-qualified name, so a class inside a namespace
			// is found here only by its full name, while Unity's string form of AddComponent takes
			// the plain class name.
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null && typeof(Component).IsAssignableFrom(t))
					return AddComponent(t);
			}
			Debug.LogError("AddComponent: no class named " + className);
			return null;
		}
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (includeInactive || go.m_Active)
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && c is T)
						found.Add((T)c);
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++)
				Collect(t.GetChild(i).gameObject, includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (Engine.Deliver(this, methodName, value) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws; among
		/// active matches, one whose Camera is disabled is returned only when no other match
		/// exists.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			GameObject any = null;
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.m_Active || go.tag != tag) continue;
				Camera c = go.GetComponent<Camera>();
				if (c == null || c.enabled) return go;
				if (any == null) any = go;
			}
			return any;
		}
	}
}
