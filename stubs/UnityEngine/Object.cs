// Plain stand-in for the Unity engine: Object, with Destroy, Instantiate and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		[NonSerialized] string objectName = "";
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool dying;
		[NonSerialized] internal bool keepOnLoad;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b) {
			if ((object)a == null || (object)b == null) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object ? this == (Object)other : other == null && IsNull(this);
		}

		public override int GetHashCode() {
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		// Takes effect at the end of the frame, or once t seconds of game time have passed.
		public static void Destroy(Object obj, float t) {
			if (!obj) {
				return;
			}
			if (t <= 0f) {
				obj.dying = true;
			}
			PlayerLoop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj) {
			if (!obj) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go) {
				foreach (Transform child in go.transform) {
					DestroyImmediate(child.gameObject);
				}
				foreach (Component c in go.components.ToArray()) {
					DestroyImmediate(c);
				}
				go.transform.parent = null;
				go.transform.destroyed = true;
				PlayerLoop.objects.Remove(go);
			} else if (obj is Component && !(obj is Transform)) {
				Component c = (Component)obj;
				// Only OnDestroy is sent. Unity first sends OnDisable to a behaviour that is
				// enabled and active, and then OnDestroy.
				if (c is MonoBehaviour) {
					((MonoBehaviour)c).Call("OnDestroy");
				}
				c.gameObject.components.Remove(c);
			} else if (obj is Transform) {
				return;
			}
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target) {
			Component c = target as Component;
			(c ? c.gameObject : (GameObject)target).transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// Copies the whole GameObject: children, components and their field values. References
		// into the copied hierarchy are pointed at the copies.
		public static Object Instantiate(Object original) {
			if (!original) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			foreach (Component c in copy.GetComponentsInChildren<MonoBehaviour>()) {
				((MonoBehaviour)c).Call("Awake");
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.SetActive(source.activeSelf);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (!(c is Transform)) {
					map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
				}
			}
			foreach (Transform child in source.transform) {
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// Scripts keep their serialized fields (public or [SerializeField]); engine parts keep all.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) {
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			Object copy;
			if ((object)o != null) {
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Array array = value as Array;
			if (array != null) {
				Array newArray = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) {
					newArray.SetValue(Remap(array.GetValue(i), map), i);
				}
				return newArray;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList newList = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					newList.Add(Remap(item, map));
				}
				return newList;
			}
			// Any other reference, such as an instance of a plain serializable class, is shared by
			// the original and the copy here. Unity's Instantiate gives the copy its own
			// deserialized instance.
			return value;
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	// A running coroutine: stepped by the player loop when what it waits for is done.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		IEnumerator routine;
		internal bool done;
		internal bool endOfFrame;
		int yieldFrame;
		float resumeTime;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready(bool endPhase) {
			if (endOfFrame) {
				return endPhase;
			}
			if (endPhase || Time.frameCount <= yieldFrame) {
				return false;
			}
			return waitFor != null ? waitFor.done : Time.time >= resumeTime;
		}

		internal void Step() {
			endOfFrame = false;
			waitFor = null;
			resumeTime = 0f;
			yieldFrame = Time.frameCount;
			if (!routine.MoveNext()) {
				done = true;
				return;
			}
			object current = routine.Current;
			if (current is WaitForSeconds) {
				resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			} else if (current is WaitForEndOfFrame) {
				endOfFrame = true;
			} else if (current is Coroutine) {
				waitFor = (Coroutine)current;
			}
		}
	}
}
