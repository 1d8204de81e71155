// Stand-in for the Unity engine: the static services (time, input, screen, random, physics, prefs, resources, log, web), written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }
	public enum RuntimePlatform { Android, LinuxPlayer }
	public enum SystemLanguage { Chinese, English, French, German, Indonesian, Italian, Korean, Spanish, Thai, Vietnamese, Unknown }
	public enum iPhoneKeyboardType { Default }

	public static class Application
	{
		/// <summary>
		/// A fixed value here, where Unity's reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		// The player runs no editor: it is always playing
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always English, where Unity's follows the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		/// <summary>
		/// Only logs the address, where Unity's opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_Realtime;
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float time { get { return s_Time; } }
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// These start at 768 by 1024, not at the real window's size as in Unity.
		/// </summary>
		internal static int s_Width = 768, s_Height = 1024;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
	}

	public static class Input
	{
		internal static Vector3 s_MousePosition;
		internal static readonly bool[] s_Held = new bool[3], s_WasHeld = new bool[3];
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_WasKeys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return s_Held[button]; }
		public static bool GetMouseButtonDown(int button) { return s_Held[button] && !s_WasHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_Held[button] && s_WasHeld[button]; }
		/// <summary>
		/// Only "Fire1" is known, as mouse button 0; other names give false, where Unity's throws
		/// for a button that is not set up.
		/// </summary>
		public static bool GetButton(string name) { return name == "Fire1" && GetMouseButton(0); }
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }
		/// <summary>
		/// A name with no entry gives 0, where Unity's throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return s_Axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_WasKeys.Contains(key); }
	}

	public static class Random
	{
		internal static System.Random s_Random = new System.Random();
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, ~(1 << 2));
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			bool found = false;
			// Only box colliders are tested, and hitInfo gets only the collider, where Unity's
			// tests every collider type and also fills point, normal and distance.
			foreach (Component c in Engine.AllComponents(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)c;
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float t;
				if (HitBox(box, ray, out t) && t <= best)
				{
					best = t;
					found = true;
					hitInfo.m_Collider = box;
				}
			}
			return found;
		}

		// Slab test in the box's own space; the ray parameter is the same there as in the world.
		static bool HitBox(BoxCollider box, Ray ray, out float hit)
		{
			Transform t = box.transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = box.center - box.size * 0.5f, hi = box.center + box.size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
			hit = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < los[i] || os[i] > his[i]) return false;
					continue;
				}
				float a = (los[i] - os[i]) / ds[i], b = (his[i] - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(a, b));
				tMax = Math.Min(tMax, Math.Max(a, b));
			}
			// A ray that starts inside a box hits it at distance 0, where Unity's misses colliders
			// that hold its origin.
			if (tMax < Math.Max(tMin, 0)) return false;
			hit = Math.Max(tMin, 0);
			return true;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		internal static string s_Path;

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, string>();
				if (File.Exists(Path))
					foreach (string line in File.ReadAllLines(Path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return s_Values;
			}
		}

		internal static string Path
		{
			get
			{
				if (s_Path == null)
					s_Path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PenguinFishing", "PlayerPrefs.txt");
				return s_Path;
			}
		}

		internal static void Reload(string path) { s_Path = path; s_Values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		/// <summary>
		/// SetInt and SetString write the file at once, where Unity's waits for Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values)
				sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
			File.WriteAllText(Path, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	public static class Resources
	{
		// Folders that hold the game's Resources; the build copies them beside the program.
		public static readonly List<string> Roots = new List<string> { System.IO.Path.Combine(AppContext.BaseDirectory, "Resources") };

		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static Object Load(string path, Type type)
		{
			// Textures and fonts are made from the path alone and are never null, unlike Unity's,
			// which gives null for a missing asset.
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(path);
			if (type == typeof(Font)) return new Font(System.IO.Path.GetFileName(path));
			foreach (string root in Roots)
				foreach (string ext in new[] { ".txt", ".xml", ".bytes" })
				{
					string file = System.IO.Path.Combine(root, path + ext);
					if (File.Exists(file)) return new TextAsset(System.IO.Path.GetFileName(path), File.ReadAllText(file));
				}
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.Log("Error: " + message); }
	}

	public static class SystemInfo
	{
		// The same on every run on one machine
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
	}

	public sealed class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
	}

	// A real HTTP POST (HttpClient honours the http_proxy setting); a coroutine that yields it waits until it is done.
	public sealed class WWW
	{
		readonly System.Threading.Tasks.Task m_Task;
		string m_Text = "", m_Error;

		public WWW(string url, WWWForm form) : this(url, form.data) { }
		public WWW(string url, byte[] postData)
		{
			ByteArrayContent content = new ByteArrayContent(postData);
			content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			m_Task = Post(url, content);
		}

		async System.Threading.Tasks.Task Post(string url, HttpContent content)
		{
			try
			{
				using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
				{
					HttpResponseMessage reply = await client.PostAsync(url, content).ConfigureAwait(false);
					m_Text = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!reply.IsSuccessStatusCode) m_Error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		public bool isDone { get { return m_Task.IsCompleted; } }
		// The frame that waits on a download holds until it is done (or times out), so that game time does not run ahead of it
		internal void Wait() { try { m_Task.Wait(); } catch (AggregateException) { } }
		public string error { get { return isDone ? m_Error : null; } }
		public string text { get { return isDone ? m_Text : ""; } }
	}

	public sealed class iPhoneKeyboard
	{
		internal static iPhoneKeyboard s_Open;
		public string text;
		public bool done;
		/// <summary>
		/// The last three arguments are ignored and no keyboard shows.
		/// </summary>
		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type, bool autocorrection, bool multiline)
		{
			s_Open = new iPhoneKeyboard { text = text };
			return s_Open;
		}
	}

	// Java classes exist only on Android; this platform never reaches them.
	public sealed class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject: " + className); }
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
	}
}
