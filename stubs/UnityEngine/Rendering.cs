// Stand-in for the Unity engine: renderers, materials, meshes, text, cameras and colliders, written from the scripts' calls.
// Nothing is drawn; the state is kept so that scripts and the host can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		/// <summary>
		/// Every texture reports 64 by 64 in this stub unless a script assigns other values; Unity
		/// reports the real size of the image.
		/// </summary>
		public int width = 64, height = 64;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		public Texture2D(string name) { this.name = name; }
	}

	public class Font : Object
	{
		public Material material;
		public Font(string name) { this.name = name; material = new Material(name); }
	}

	public class TextAsset : Object
	{
		readonly string m_Text;
		public TextAsset(string name, string text) { this.name = name; m_Text = text; }
		public string text { get { return m_Text; } }
	}

	public class Material : Object
	{
		readonly HashSet<string> m_Properties;
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		// The shader's properties; without any, a plain shader with _Color and _MainTex.
		public Material(string name, params string[] properties)
		{
			this.name = name;
			m_Properties = new HashSet<string>(properties.Length > 0 ? properties : new[] { "_Color", "_MainTex" });
			m_Values["_Color"] = Color.white;
		}
		public Material(Material source)
		{
			name = source.name;
			m_Properties = new HashSet<string>(source.m_Properties);
			m_Values = new Dictionary<string, object>(source.m_Values);
		}

		public bool HasProperty(string property) { return m_Properties.Contains(property); }
		public Color color { get { return GetColor("_Color"); } set { m_Values["_Color"] = value; } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { m_Values["_MainTex"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { m_Values["_MainTex_Scale"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { m_Values["_MainTex_Offset"] = value; } }

		public void SetColor(string property, Color c) { m_Values[property] = c; }
		public Color GetColor(string property) { return Get(property, Color.white); }
		public void SetFloat(string property, float f) { m_Values[property] = f; }
		public void SetTexture(string property, Texture t) { m_Values[property] = t; }
		public Texture GetTexture(string property) { return Get<Texture>(property, null); }
		public void SetTextureOffset(string property, Vector2 v) { m_Values[property + "_Offset"] = v; }
		public void SetTextureScale(string property, Vector2 v) { m_Values[property + "_Scale"] = v; }

		T Get<T>(string key, T fallback) { object v; return m_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			bounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) bounds.Encapsulate(new Bounds(v, Vector3.zero));
		}
		/// <summary>
		/// Empty in this stub; Unity reorders the mesh data for faster rendering.
		/// </summary>
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		internal override void CopyFrom(Component source, Func<object, object> remap) { mesh = ((MeshFilter)source).mesh; }
	}

	public class Renderer : Component
	{
		Material m_Shared, m_Instance;
		public bool enabled = true;

		public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; } }
		public Material material
		{
			get
			{
				if (m_Instance == null || !ReferenceEquals(m_Instance, m_Shared))
				{
					m_Instance = m_Shared != null ? new Material(m_Shared) : new Material("Default");
					m_Shared = m_Instance;
				}
				return m_Instance;
			}
			set { m_Shared = m_Instance = value; }
		}

		public Bounds bounds
		{
			get
			{
				// Rotation is ignored here: the local box is only scaled per axis by lossyScale,
				// while Unity returns the world-space box around the rotated mesh or text.
				Vector3 scale = transform.lossyScale;
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					Vector2 size = text.Measure();
					return new Bounds(transform.position, new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0));
				}
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.mesh != null)
				{
					Bounds b = filter.mesh.bounds;
					return new Bounds(transform.TransformPoint(b.center), new Vector3(b.size.x * Math.Abs(scale.x), b.size.y * Math.Abs(scale.y), b.size.z * Math.Abs(scale.z)));
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			Renderer r = (Renderer)source;
			enabled = r.enabled;
			m_Shared = r.m_Shared;
		}
	}

	public class MeshRenderer : Renderer { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1;

		// Width of a glyph and height of a line, in local units at characterSize 1.
		internal Vector2 Measure()
		{
			if (string.IsNullOrEmpty(text)) return new Vector2(0, 0);
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * 0.5f * characterSize, lines.Length * characterSize);
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			TextMesh t = (TextMesh)source;
			text = t.text;
			font = t.font;
			characterSize = t.characterSize;
		}
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
		internal override void CopyFrom(Component source, Func<object, object> remap) { base.CopyFrom(source, remap); color = ((GUITexture)source).color; }
	}

	public class Light : Behaviour { }

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minEmission = 50, maxEmission = 50;
		public int particleCount;

		public void ClearParticles() { particleCount = 0; }
		/// <summary>
		/// No particles exist in this stub: Emit adds maxEmission to the count and Simulate adds t
		/// times minEmission, and only ClearParticles lowers it, whereas Unity's Emit makes a
		/// random number between minEmission and maxEmission that later die.
		/// </summary>
		public void Emit() { particleCount += (int)maxEmission; }
		public void Simulate(float t) { if (emit && enabled) particleCount += (int)(t * minEmission); }

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			ParticleEmitter p = (ParticleEmitter)source;
			emit = p.emit; enabled = p.enabled; minEmission = p.minEmission; maxEmission = p.maxEmission;
		}
	}

	public class Collider : Component
	{
		/// <summary>
		/// Always a zero-size box at the object's position in this stub; Unity gives the collider's
		/// world-space bounds.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override void CopyFrom(Component source, Func<object, object> remap) { size = ((BoxCollider)source).size; center = ((BoxCollider)source).center; }
	}

	public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		float m_Aspect = -1;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.AllComponents(typeof(Camera)))
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		/// <summary>
		/// current gives the main camera here; in Unity it is the camera currently rendering.
		/// </summary>
		public static Camera current { get { return main; } }

		public bool isOrthoGraphic { get { return orthographic; } }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float aspect { get { return m_Aspect > 0 ? m_Aspect : pixelWidth / pixelHeight; } set { m_Aspect = value; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 v = ScreenToViewportPoint(p);
			float halfH = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Vector3 local = new Vector3((v.x * 2 - 1) * halfH * aspect, (v.y * 2 - 1) * halfH, p.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			if (orthographic)
				return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float halfH = orthographic ? orthographicSize : local.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			if (Math.Abs(halfH) < 1e-6f) halfH = 1e-6f;
			float vx = local.x / (halfH * aspect) * 0.5f + 0.5f, vy = local.y / halfH * 0.5f + 0.5f;
			return new Vector3(vx * pixelWidth, vy * pixelHeight, local.z);
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			Camera c = (Camera)source;
			orthographic = c.orthographic; orthographicSize = c.orthographicSize; fieldOfView = c.fieldOfView;
			nearClipPlane = c.nearClipPlane; depth = c.depth; m_Aspect = c.m_Aspect;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing here; Unity draws the line in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
