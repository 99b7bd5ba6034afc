// Plain stand-in for the Unity engine: the player loop. The host runs one frame at a time and
// resets the whole scene between runs.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerLoop {
		internal class Invocation {
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeatRate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static float fixedTimeLeft;

		// Every script of every object, as the frame phase begins.
		static List<MonoBehaviour> Scripts() {
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				scripts.AddRange(go.GetComponents<MonoBehaviour>());
			}
			return scripts;
		}

		// Active and enabled, and not passed to Destroy (checked again as the phase goes on).
		static bool Live(MonoBehaviour mb) {
			return mb && mb.enabled && !mb.dying && mb.gameObject.activeInHierarchy && !mb.gameObject.Dying();
		}

		static void CallAll(string message) {
			foreach (MonoBehaviour mb in Scripts()) {
				if (mb.started && Live(mb)) {
					mb.Call(message);
				}
			}
		}

		static void StepCoroutines(bool endPhase) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
				} else if (!co.done && co.Ready(endPhase)) {
					co.Step();
				}
			}
			coroutines.RemoveAll(co => co.done);
		}

		// Host: runs one frame of deltaTime seconds of real time.
		public static void RunFrame(float deltaTime) {
			Time.frameCount++;
			Time.realtimeSinceStartup += deltaTime;
			Time.frameDeltaTime = deltaTime * Time.timeScale;
			Time.time += Time.frameDeltaTime;

			foreach (MonoBehaviour mb in Scripts()) {
				if (!mb.started && Live(mb)) {
					mb.started = true;
					mb.Call("Start");
				}
			}
			fixedTimeLeft += Time.frameDeltaTime;
			// Each whole fixed step in the accumulated time runs here with no upper bound, unlike
			// Unity, which caps the fixed-update time of one frame at Time.maximumDeltaTime.
			while (fixedTimeLeft >= Time.fixedDeltaTime) {
				fixedTimeLeft -= Time.fixedDeltaTime;
				Time.inFixedUpdate = true;
				try {
					CallAll("FixedUpdate");
				} finally {
					Time.inFixedUpdate = false;
				}
			}
			CallAll("Update");
			foreach (Invocation i in invokes.ToArray()) {
				if (!i.owner) {
					invokes.Remove(i);
				} else if (Time.time >= i.time) {
					if (i.repeatRate > 0f) {
						i.time += i.repeatRate;
					} else {
						invokes.Remove(i);
					}
					i.owner.Call(i.method);
				}
			}
			StepCoroutines(false);
			CallAll("LateUpdate");
			foreach (MonoBehaviour mb in Scripts()) {
				if (mb.started && Live(mb)) {
					GUI.BeginCall();
					mb.Call("OnGUI");
				}
			}
			GUI.EndFrame();
			StepCoroutines(true);

			foreach (KeyValuePair<Object, float> d in destroys.ToArray()) {
				if (d.Value <= Time.time) {
					destroys.Remove(d);
					Object.DestroyImmediate(d.Key);
				}
			}
			foreach (AsyncOperation load in Application.loads.ToArray()) {
				// Each pending load gains 0.5 progress per frame whatever it loads, unlike Unity,
				// where progress follows the actual loading work.
				load.progress = Mathf.Min(1f, load.progress + 0.5f);
				if (load.isDone) {
					Application.loads.Remove(load);
					Application.unloadScene = true;
				}
			}
			if (Application.unloadScene) {
				Application.unloadScene = false;
				foreach (GameObject go in objects.ToArray()) {
					if (!go.transform.parent && !go.keepOnLoad) {
						Object.DestroyImmediate(go);
					}
				}
			}
			Input.EndFrame();
		}

		// Host: removes every object and puts all engine state back as it was at start.
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) {
				go.destroyed = true;
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			fixedTimeLeft = 0f;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			GUI.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
			Gizmos.color = Color.white;
		}
	}
}
