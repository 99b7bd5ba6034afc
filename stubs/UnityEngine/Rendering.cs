// Plain stand-in for the Unity engine: cameras, renderers, materials, lights, particles and the
// render and quality settings. Nothing is drawn; they keep their state.
using System.Collections.Generic;

namespace UnityEngine {
	public enum FogMode {
		Linear = 1, Exponential, ExponentialSquared
	}

	public class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in allCameras) {
					if (c.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras {
			get {
				List<Camera> found = new List<Camera>();
				foreach (GameObject go in PlayerLoop.objects) {
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled && go.activeInHierarchy) {
						found.Add(c);
					}
				}
				return found.ToArray();
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) {
			return new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z);
		}

		// A perspective ray from the camera through the screen point.
		public Ray ScreenPointToRay(Vector3 p) {
			// The ray starts at the camera's own position, unlike Unity, whose ScreenPointToRay
			// starts the ray on the near clip plane.
			Vector3 v = ScreenToViewportPoint(p);
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float aspect = rect.width * Screen.width / (rect.height * Screen.height);
			Vector3 dir = new Vector3((2f * v.x - 1f) * tan * aspect, (2f * v.y - 1f) * tan, 1f);
			return new Ray(transform.position, transform.TransformDirection(dir));
		}
	}

	public class Texture : Object {
		public int width;
		public int height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object {
	}

	// A bag of shader properties; HasProperty is true for a property that was set (a texture's
	// offset or scale sets its texture property).
	public class Material : Object {
		Dictionary<string, object> properties = new Dictionary<string, object>();

		T Get<T>(string property, T otherwise) {
			object value;
			return properties.TryGetValue(property, out value) ? (T)value : otherwise;
		}

		public bool HasProperty(string property) {
			return properties.ContainsKey(property) || properties.ContainsKey(property + "_Offset") || properties.ContainsKey(property + "_Scale");
		}

		public Color GetColor(string property) { return Get(property, new Color(0f, 0f, 0f, 0f)); }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public float GetFloat(string property) { return Get(property, 0f); }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public Vector4 GetVector(string property) { return Get(property, new Vector4()); }
		public void SetVector(string property, Vector4 value) { properties[property] = value; }
		public Vector2 GetTextureOffset(string property) { return Get(property + "_Offset", Vector2.zero); }
		public void SetTextureOffset(string property, Vector2 value) { properties[property + "_Offset"] = value; }
		public Vector2 GetTextureScale(string property) { return Get(property + "_Scale", new Vector2(1f, 1f)); }
		public void SetTextureScale(string property, Vector2 value) { properties[property + "_Scale"] = value; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { properties["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public Material[] materials { get; set; } = new Material[0];

		public Material material {
			// Reading material returns the first entry itself, so material and sharedMaterial are
			// the same object; Unity instead makes and assigns a per-renderer copy the first time
			// material is read.
			get { return materials.Length > 0 ? materials[0] : null; }
			set { materials = new Material[] { value }; }
		}

		public Material sharedMaterial {
			get { return material; }
		}
	}

	public class Light : Behaviour {
		public float intensity { get; set; } = 1f;
	}

	public class Projector : Behaviour {
		public Material material;
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
	}

	public class GUIText : Behaviour {
		public string text { get; set; } = "";
	}

	public class ParticleEmitter : Component {
		public bool emit { get; set; } = true;
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
	}

	// Counted as the emitters' collider; only its presence matters here.
	public class WorldParticleCollider : Component {
	}

	// Plays from the start (play on awake) and is alive while it plays.
	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; } = true;

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public bool IsAlive() {
			// Alive only while playing, unlike Unity, where IsAlive stays true after Stop until
			// the particles already emitted have died.
			return isPlaying;
		}
	}

	public static class RenderSettings {
		public static bool fog;
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color ambientLight;
		public static float haloStrength;
		public static float flareStrength;

		static RenderSettings() {
			Reset();
		}

		internal static void Reset() {
			fog = false;
			fogMode = FogMode.ExponentialSquared;
			fogColor = new Color(0.5f, 0.5f, 0.5f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f);
			haloStrength = 0.5f;
			flareStrength = 1f;
		}
	}

	public static class QualitySettings {
		public static string[] names;
		static int level;

		static QualitySettings() {
			Reset();
		}

		public static int GetQualityLevel() {
			return level;
		}

		public static void SetQualityLevel(int index) {
			level = index;
		}

		internal static void Reset() {
			names = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
			level = 3;
		}
	}

	// There are no resource folders: every path loads a blank placeholder texture named after it.
	public static class Resources {
		public static Object Load(string path) {
			// Any path, even one with no asset behind it, gives a new texture here, unlike Unity,
			// where Load returns null when nothing is found.
			Texture2D blank = new Texture2D(0, 0);
			blank.name = path;
			return blank;
		}

		public static void UnloadUnusedAssets() {
		}
	}
}
