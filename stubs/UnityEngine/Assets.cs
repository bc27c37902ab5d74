// Stand-in for Unity's engine (UnityEngine): assets, meshes, camera and raycast. Not Unity's code; written from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine {
	public class Renderer : Component {
		Material m_Material;
		public bool enabled { get; set; } = true;
		// One material per renderer, made on first use.
		public Material material {
			get {
				if (m_Material == null) {
					m_Material = new Material();
					m_Material.name = "Default-Material (Instance)";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh { get; set; }
		public SkinQuality quality { get; set; }
	}

	public class Collider : Component {
		/// <summary>
		/// Colliders other than MeshCollider never report a hit in this stub, unlike Unity, where
		/// every collider shape can be hit.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			if (!gameObject.activeInHierarchy) return false;
			return RaycastCore(ray, ref hitInfo, maxDistance);
		}

		internal virtual bool RaycastCore(Ray ray, ref RaycastHit hitInfo, float maxDistance) {
			return false;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }

		// Nearest hit on the mesh's triangles in world space (both faces), within maxDistance.
		internal override bool RaycastCore(Ray ray, ref RaycastHit hitInfo, float maxDistance) {
			Mesh mesh = sharedMesh;
			if (mesh == null) return false;
			Vector3[] local = mesh.m_Vertices;
			int[] tris = mesh.m_Triangles;
			Vector2[] uv = mesh.m_UV;
			if (local.Length == 0 || tris.Length < 3) return false;
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3[] world = new Vector3[local.Length];
			for (int i = 0; i < local.Length; i++) world[i] = m.MultiplyPoint3x4(local[i]);
			Vector3 o = ray.origin;
			Vector3 d = ray.direction.normalized;
			bool found = false;
			float best = maxDistance;
			for (int t = 0; t + 2 < tris.Length; t += 3) {
				int i0 = tris[t], i1 = tris[t + 1], i2 = tris[t + 2];
				if (i0 < 0 || i1 < 0 || i2 < 0 || i0 >= world.Length || i1 >= world.Length || i2 >= world.Length) continue;
				Vector3 a = world[i0];
				Vector3 e1 = world[i1] - a, e2 = world[i2] - a;
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f) continue;
				float inv = 1f / det;
				Vector3 s = o - a;
				float u = Vector3.Dot(s, p) * inv;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(d, q) * inv;
				if (v < 0f || u + v > 1f) continue;
				float dist = Vector3.Dot(e2, q) * inv;
				if (dist < 0f || dist > best) continue;
				best = dist;
				found = true;
				hitInfo.point = o + d * dist;
				hitInfo.distance = dist;
				if (uv.Length == local.Length) {
					float w = 1f - u - v;
					hitInfo.textureCoord = new Vector2(uv[i0].x * w + uv[i1].x * u + uv[i2].x * v,
						uv[i0].y * w + uv[i1].y * u + uv[i2].y * v);
				} else {
					hitInfo.textureCoord = new Vector2(0f, 0f);
				}
			}
			return found;
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		// The first enabled camera tagged MainCamera.
		public static Camera main {
			get {
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera))) {
					Camera c = o as Camera;
					if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		// Screen point in pixels, origin bottom-left; the camera looks along local +z with local +y up.
		public Ray ScreenPointToRay(Vector3 position) {
			float w = Screen.width, h = Screen.height;
			float nx = w > 0f ? position.x / w * 2f - 1f : 0f;
			float ny = h > 0f ? position.y / h * 2f - 1f : 0f;
			float tanHalf = MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
			float aspect = h > 0f ? w / h : 1f;
			Vector3 local = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
			Vector3 dir = (transform.rotation * local).normalized;
			return new Ray(transform.position, dir);
		}
	}

	public class Mesh : Object {
		internal Vector3[] m_Vertices = new Vector3[0];
		internal int[] m_Triangles = new int[0];
		internal Vector2[] m_UV = new Vector2[0];

		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])m_Triangles.Clone(); }
			// Any indices are stored here, while Unity rejects triangles that point past the
			// vertex array; this stub's raycast simply skips such triangles.
			set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		// The getter hands out a copy; the setter stores a copy.
		public Vector2[] uv {
			get { return (Vector2[])m_UV.Clone(); }
			set {
				Vector2[] a = value == null ? new Vector2[0] : value;
				if (a.Length != 0 && m_Vertices.Length != 0 && a.Length != m_Vertices.Length) {
					Debug.LogError("Mesh.uv is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
					return;
				}
				m_UV = (Vector2[])a.Clone();
			}
		}

		public int vertexCount {
			get { return m_Vertices.Length; }
		}

		public Bounds bounds {
			get {
				if (m_Vertices.Length == 0) return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
				Vector3 min = m_Vertices[0], max = m_Vertices[0];
				foreach (Vector3 v in m_Vertices) {
					min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
					max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal override Object CloneAsset() {
			Mesh m = new Mesh();
			m.name = name;
			m.m_Vertices = (Vector3[])m_Vertices.Clone();
			m.m_Triangles = (int[])m_Triangles.Clone();
			m.m_UV = (Vector2[])m_UV.Clone();
			return m;
		}
	}

	public class Material : Object {
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Texture GetTexture(string propertyName) {
			Texture t;
			return m_Textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) {
			m_Textures[propertyName] = texture;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 o;
			return m_Offsets.TryGetValue(propertyName, out o) ? o : new Vector2(0f, 0f);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			m_Offsets[propertyName] = offset;
		}

		internal override Object CloneAsset() {
			Material m = new Material();
			m.name = name;
			m.m_Textures = new Dictionary<string, Texture>(m_Textures);
			m.m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
			return m;
		}
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object {
		internal Texture() {
		}

		public int width { get; internal set; }
		public int height { get; internal set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture {
		Color[] m_Pixels;
		internal TextureFormat format;
		internal bool mipmap;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			if (width < 0 || height < 0) throw new ArgumentException("Texture2D size must not be negative");
			this.width = width;
			this.height = height;
			this.format = format;
			this.mipmap = mipmap;
			m_Pixels = new Color[width * height];
		}

		public void SetPixels(Color[] colors) {
			if (colors == null || colors.Length != width * height)
				throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
			m_Pixels = (Color[])colors.Clone();
		}

		// Row-major from the bottom-left pixel.
		internal Color[] GetPixels() {
			return (Color[])m_Pixels.Clone();
		}

		public bool Resize(int width, int height) {
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
			return true;
		}

		/// <summary>
		/// Does nothing here; in Unity it uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() {
		}

		internal override Object CloneAsset() {
			Texture2D t = new Texture2D(width, height, format, mipmap);
			t.name = name;
			t.wrapMode = wrapMode;
			t.m_Pixels = (Color[])m_Pixels.Clone();
			return t;
		}

		// PNG/JPEG bytes to a texture; null when the data is not an image.
		internal static Texture2D Decode(byte[] data, string name) {
			if (data == null || data.Length == 0) return null;
			ImageResult img;
			try {
				img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return null;
			}
			if (img == null || img.Data == null) return null;
			int w = img.Width, h = img.Height;
			Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
			t.name = name ?? "";
			byte[] b = img.Data;
			for (int row = 0; row < h; row++) {
				int dst = (h - 1 - row) * w;	// stb's first row is the top, Unity's is the bottom
				for (int x = 0; x < w; x++) {
					int s = (row * w + x) * 4;
					t.m_Pixels[dst + x] = new Color(b[s] / 255f, b[s + 1] / 255f, b[s + 2] / 255f, b[s + 3] / 255f);
				}
			}
			return t;
		}
	}

	/// <summary>
	/// Holds its text and offset only and draws nothing, unlike Unity's GUIText.
	/// </summary>
	public class GUIText : Behaviour {
		public string text { get; set; } = "";
		public Vector2 pixelOffset { get; set; }
	}

	public class AudioSource : Behaviour {
		float m_Volume = 1f;
		public bool mute { get; set; }
		public float volume {
			get { return m_Volume; }
			set { m_Volume = Math.Clamp(value, 0f, 1f); }
		}
	}

	public static class Resources {
		static readonly Dictionary<string, Object> s_Placed = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Texture2D> s_Loaded = new Dictionary<string, Texture2D>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// Only placed assets and PNG or JPEG files under a Resources folder beside the program
		/// load here, and any other type gives null. Unity loads any asset type built into the
		/// player.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			Object placed;
			if (s_Placed.TryGetValue(path, out placed) && placed != null && type.IsInstanceOfType(placed)) return placed;
			if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
			Texture2D tex;
			if (s_Loaded.TryGetValue(path, out tex) && tex != null) return tex;
			string file = FindImage(path);
			if (file == null) return null;
			try {
				tex = Texture2D.Decode(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
			} catch (IOException) {
				return null;
			}
			if (tex != null) s_Loaded[path] = tex;
			return tex;
		}

		// An asset the editor would have made (a prefab), found by Load under this path.
		internal static void Place(string path, Object asset) {
			if (asset == null) s_Placed.Remove(path);
			else s_Placed[path] = asset;
		}

		// Forgets placed assets and loaded textures (the player's Reset).
		internal static void Clear() {
			s_Placed.Clear();
			s_Loaded.Clear();
		}

		// The image file for a resource path (no extension), matched without regard to case as Unity does.
		static string FindImage(string path) {
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(root)) return null;
			foreach (string ext in s_ImageExtensions) {
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return f;
			}
			string want = path.Replace('\\', '/').Trim('/');
			foreach (string f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)) {
				string ext = Path.GetExtension(f);
				if (Array.FindIndex(s_ImageExtensions, e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase)) < 0) continue;
				string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
				rel = rel.Substring(0, rel.Length - ext.Length);
				if (string.Equals(rel, want, StringComparison.OrdinalIgnoreCase)) return f;
			}
			return null;
		}
	}

	public class WWW {
		byte[] m_Bytes;
		string m_Name = "";
		internal string error;
		internal bool isDone;

		// Loads file:// URLs at once; there is no network.
		public WWW(string url) {
			const string scheme = "file://";
			if (url != null && url.StartsWith(scheme, StringComparison.OrdinalIgnoreCase)) {
				string path = url.Substring(scheme.Length);
				if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
				try {
					m_Bytes = File.ReadAllBytes(path);
					m_Name = Path.GetFileNameWithoutExtension(path);
				} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException) {
					error = "Couldn't open file " + path;
				}
			} else {
				error = "Unsupported URL";
			}
			isDone = true;
		}

		// A new texture on each get; an 8x8 placeholder when there is no image.
		public Texture2D texture {
			// On failure this stub returns a plain red texture.
			get {
				Texture2D t = error == null ? Texture2D.Decode(m_Bytes, m_Name) : null;
				if (t != null) return t;
				t = new Texture2D(8, 8, TextureFormat.ARGB32, false);
				Color[] px = new Color[64];
				for (int i = 0; i < px.Length; i++) px[i] = Color.red;
				t.SetPixels(px);
				return t;
			}
		}
	}
}
