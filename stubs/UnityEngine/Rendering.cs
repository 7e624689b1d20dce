// Stand-in for the Unity engine's rendering side. Nothing is drawn: draw calls are recorded in
// Graphics.calls for the host to read. Textures keep their pixels; particle systems count particles.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat }

	public class DrawCall {
		public string call;
		public object[] args;
	}

	public static class Graphics {
		public static readonly List<DrawCall> calls = new List<DrawCall>();

		internal static void Record(string call, params object[] args) {
			calls.Add(new DrawCall { call = call, args = args });
		}

		public static void DrawTexture(Rect screenRect, Texture texture) { Record("DrawTexture", screenRect, texture); }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { Record("DrawTexture", screenRect, texture, mat); }
	}

	public static class GL {
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { Graphics.Record("GL.Clear", clearDepth, clearColor, backgroundColor); }
		public static void PushMatrix() { Graphics.Record("GL.PushMatrix"); }
		public static void LoadPixelMatrix() { Graphics.Record("GL.LoadPixelMatrix"); }
		public static void PopMatrix() { Graphics.Record("GL.PopMatrix"); }
	}

	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { Graphics.Record("Gizmos.DrawSphere", center, radius, color); }
		public static void DrawRay(Vector3 from, Vector3 direction) { Graphics.Record("Gizmos.DrawRay", from, direction, color); }
	}

	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;

		/// <summary>
		/// Here pixelWidth and pixelHeight are floats worked out from Screen and rect. Unity
		/// returns them as ints.
		/// </summary>
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }

		// A perspective projection: screen x and y in pixels of the camera's viewport, z the distance
		// in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float halfHeight = p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			float x = ((p.x - rect.x * Screen.width) / pixelWidth * 2 - 1) * halfWidth;
			float y = ((p.y - rect.y * Screen.height) / pixelHeight * 2 - 1) * halfHeight;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}
	}

	public class Material : Object {
		HashSet<string> properties;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(params string[] propertyNames) {
			properties = new HashSet<string>(propertyNames);
		}

		public Material(Material source) {
			properties = source.properties;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name + " (Instance)";
		}

		/// <summary>
		/// HasProperty only knows the names given to the constructor. Unity checks the material's
		/// shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return properties.Contains(propertyName); }

		/// <summary>
		/// SetPass always returns true here. Unity returns false when the pass cannot be used.
		/// </summary>
		public bool SetPass(int pass) {
			Graphics.Record("SetPass", this, pass);
			return true;
		}
	}

	public class Texture : Object {
		protected int w, h;
		public TextureWrapMode wrapMode;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		bool readable = true;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			w = width;
			h = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		Color[] Pixels {
			get {
				CheckReadable();
				return pixels;
			}
		}

		void CheckReadable() {
			if(!readable) {
				throw new InvalidOperationException("Texture '" + name + "' is not readable");
			}
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, pixels.Length); }
		public Color32[] GetPixels32() { return Array.ConvertAll(Pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { Array.Copy(Array.ConvertAll(colors, c => (Color)c), Pixels, pixels.Length); }

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) {
			CheckReadable();
			readable = !makeNoLongerReadable;
		}
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		Material mat;
		bool instanced;
		public bool enabled = true;

		// Reading material gives this renderer its own copy, as the engine does.
		public Material material {
			get {
				if(mat != null && !instanced) {
					mat = new Material(mat);
					instanced = true;
				}
				return mat;
			}
			set {
				mat = value;
				instanced = false;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class TrailRenderer : Renderer {
		public float startWidth = 1;
		public float endWidth = 1;
		public float time = 5;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	// Playing emits a particle each frame for one lifetime (the system does not loop); each particle
	// lives startLifetime. After Stop the system is alive until its last particle has died.
	public class ParticleSystem : Component {
		public float startSize = 1;
		public float startLifetime = 5;
		List<float> particles = new List<float>();
		float emitUntil = -1;

		public int particleCount { get { return particles.Count; } }

		public void Play() {
			emitUntil = Time.time + startLifetime;
		}

		public void Play(bool withChildren) {
			foreach(ParticleSystem ps in withChildren ? gameObject.GetAll<ParticleSystem>() : new List<ParticleSystem> { this }) {
				ps.Play();
			}
		}

		public void Stop() {
			emitUntil = -1;
		}

		public bool IsAlive() {
			return Time.time < emitUntil || particles.Count > 0;
		}

		internal void Step(float dt) {
			for(int i = particles.Count - 1; i >= 0; i--) {
				particles[i] -= dt;
				if(particles[i] <= 0) {
					particles.RemoveAt(i);
				}
			}
			if(Time.time < emitUntil) {
				particles.Add(startLifetime);
			}
		}
	}
}
