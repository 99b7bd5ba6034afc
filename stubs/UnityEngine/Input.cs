// Plain stand-in for the Unity engine: Time, Input, Screen and Application. The host feeds input
// and the screen through the setters; "down" and "up" last the one frame they happen in.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, UpArrow = 273, DownArrow = 274
	}

	public enum TouchPhase {
		Began, Moved, Stationary, Ended, Canceled
	}

	public enum DeviceOrientation {
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown
	}

	public enum ScreenOrientation {
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight
	}

	public enum RuntimePlatform {
		WindowsPlayer = 2, IPhonePlayer = 8, Android = 11
	}

	public struct Touch {
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		internal static float frameDeltaTime;
		internal static bool inFixedUpdate;

		// Scaled game time of the frame, or the fixed step inside FixedUpdate.
		public static float deltaTime {
			get { return inFixedUpdate ? fixedDeltaTime : frameDeltaTime; }
		}

		internal static void Reset() {
			time = realtimeSinceStartup = frameDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedUpdate = false;
		}
	}

	public static class Input {
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static DeviceOrientation deviceOrientation { get; set; }

		// Host: press or release a key before the frame.
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed ? keys.Add(key) : keys.Remove(key)) {
				(pressed ? keysDown : keysUp).Add(key);
			}
		}

		// Host: press or release a mouse button (0 left, 1 right, 2 middle) before the frame.
		public static void SetMouseButton(int button, bool pressed) {
			if (pressed ? buttons.Add(button) : buttons.Remove(button)) {
				(pressed ? buttonsDown : buttonsUp).Add(button);
			}
		}

		// Host: an axis value ("Mouse X", "Mouse Y", "Mouse ScrollWheel") for the next frame.
		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		// Host: the touches of the next frame.
		public static void SetTouches(params Touch[] frameTouches) {
			touches = frameTouches;
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static float GetAxis(string axisName) {
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		internal static void EndFrame() {
			keysDown.Clear();
			keysUp.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			axes.Clear();
			touches = new Touch[0];
		}

		internal static void Reset() {
			EndFrame();
			keys.Clear();
			buttons.Clear();
			mousePosition = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	public static class Screen {
		static Screen() {
			Reset();
		}

		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static ScreenOrientation orientation { get; set; }

		internal static void Reset() {
			width = 1024;
			height = 768;
			dpi = 0f;
			orientation = ScreenOrientation.Unknown;
		}
	}

	// A level load in progress: its progress rises each frame up to 1, when it is done.
	public class AsyncOperation {
		public float progress { get; internal set; }
		public bool isDone { get { return progress >= 1f; } }
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static RuntimePlatform platform { get; set; }
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		public static bool quitRequested { get; private set; }
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool unloadScene;
		internal static LogCallback logCallback;

		static Application() {
			Reset();
		}

		// There are no scenes: the level asked for is recorded and, at the end of the frame, every
		// object not kept by DontDestroyOnLoad is destroyed.
		public static void LoadLevel(int index) {
			loadedLevel = index;
			unloadScene = true;
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			loadedLevelName = levelName;
			AsyncOperation load = new AsyncOperation();
			loads.Add(load);
			return load;
		}

		public static void Quit() {
			quitRequested = true;
		}

		// Host: hears every Debug message.
		public static void RegisterLogCallback(LogCallback handler) {
			logCallback = handler;
		}

		internal static void Reset() {
			platform = RuntimePlatform.WindowsPlayer;
			loadedLevel = 0;
			loadedLevelName = "";
			quitRequested = false;
			loads.Clear();
			unloadScene = false;
			logCallback = null;
		}
	}
}
