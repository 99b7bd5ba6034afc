// Plain stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions {
		RequireReceiver, DontRequireReceiver
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool active = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag not
		/// defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			transform = (Transform)Attach(new Transform());
			PlayerLoop.objects.Add(this);
		}

		internal Component Attach(Component c) {
			c.go = this;
			components.Add(c);
			return c;
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes in this stub, while Unity also calls OnEnable or OnDisable on the
		/// object's scripts when its active state changes.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
		}

		internal bool Dying() {
			return dying || (transform.parent && transform.parent.gameObject.Dying());
		}

		/// <summary>
		/// Only leading slashes are stripped here, and the rest must equal one object's whole name.
		/// Unity reads each further slash as a step down the hierarchy, as in "Case/Lid".
		/// </summary>
		public static GameObject Find(string name) {
			bool rootOnly = name.StartsWith("/");
			name = name.TrimStart('/');
			foreach (GameObject go in PlayerLoop.objects) {
				if (go.name == name && go.activeInHierarchy && (!rootOnly || !go.transform.parent)) {
					return go;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Only Awake is called here, while Unity also calls OnEnable when it adds an enabled
		/// script to an active object.
		/// </summary>
		public Component AddComponent(Type type) {
			Component c = Attach((Component)Activator.CreateInstance(type));
			if (c is MonoBehaviour && activeInHierarchy) {
				((MonoBehaviour)c).Call("Awake");
			}
			return c;
		}

		// The type is looked up by its simple name in every loaded assembly.
		public Component AddComponent(string className) {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				} catch (ReflectionTypeLoadException) {
					continue;
				}
				foreach (Type type in types) {
					if (type.Name == className && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) {
						return AddComponent(type);
					}
				}
			}
			Debug.LogError("AddComponent: no component class named " + className);
			return null;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(string type) {
			foreach (Component c in components) {
				if (c.GetType().Name == type) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T) {
					found.Add((T)c);
				}
			}
			return found.ToArray();
		}

		// This object and its descendants, depth first; inactive objects are left out.
		public Component[] GetComponentsInChildren(Type type) {
			List<Component> found = new List<Component>();
			Collect(type, found);
			return found.ToArray();
		}

		void Collect(Type type, List<Component> found) {
			if (!active) {
				return;
			}
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					found.Add(c);
				}
			}
			foreach (Transform child in transform) {
				child.gameObject.Collect(type, found);
			}
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
		}

		// Calls the method of that name on every script of this object. A method without a
		// parameter takes any value; one whose parameter doesn't fit is logged and skipped.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (!mb) {
					continue;
				}
				MethodInfo method = MonoBehaviour.FindMethod(mb.GetType(), methodName);
				if (method == null) {
					continue;
				}
				received = true;
				ParameterInfo[] ps = method.GetParameters();
				object[] args = new object[ps.Length];
				if (ps.Length == 1) {
					Type pt = ps[0].ParameterType;
					if (value == null ? pt.IsValueType : !pt.IsInstanceOfType(value)) {
						Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + ": the value doesn't fit " + pt.Name);
						continue;
					}
					args[0] = value;
				} else if (ps.Length > 1) {
					Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + ": too many parameters");
					continue;
				}
				mb.Run(method, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			go.SendMessage(methodName, value, options);
		}

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Light light { get { return go.light; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public GUIText guiText { get { return go.guiText; } }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain flag in this stub, unlike Unity, where setting it calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool started;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// A method of that name, public or not, declared on the type or a base type.
		internal static MethodInfo FindMethod(Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) {
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name) {
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		// Runs a method; one that returns IEnumerator is started as a coroutine.
		internal void Run(MethodInfo method, object[] args) {
			object result;
			try {
				result = method.Invoke(this, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator) {
				StartCoroutine((IEnumerator)result);
			}
		}

		internal void Call(string name) {
			MethodInfo method = FindMethod(GetType(), name);
			if (method != null && method.GetParameters().Length == 0) {
				Run(method, new object[0]);
			}
		}

		public static void print(object message) {
			Debug.Log(message);
		}

		// Runs to its first yield at once; the player loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine(this, routine);
			co.Step();
			if (!co.done) {
				PlayerLoop.coroutines.Add(co);
			}
			return co;
		}

		public Coroutine StartCoroutine(string methodName, object value = null) {
			MethodInfo method = FindMethod(GetType(), methodName);
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			return StartCoroutine((IEnumerator)method.Invoke(this, args));
		}

		public void Invoke(string methodName, float time) {
			InvokeRepeating(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		public void CancelInvoke(string methodName) {
			PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}

		public void CancelInvoke() {
			PlayerLoop.invokes.RemoveAll(i => i.owner == this);
		}
	}
}
