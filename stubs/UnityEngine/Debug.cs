// Plain stand-in for the Unity engine: Debug, Gizmos and the attributes the scripts use. Messages
// go to the host's log callback; lines and gizmos draw nothing.
using System;

namespace UnityEngine {
	public enum LogType {
		Error, Log
	}

	public static class Debug {
		static void Send(object message, LogType type) {
			if (Application.logCallback != null) {
				Application.logCallback(message == null ? "Null" : message.ToString(), "", type);
			}
		}

		public static void Log(object message) {
			Send(message, LogType.Log);
		}

		public static void LogError(object message) {
			Send(message, LogType.Error);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
		}
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawRay(Vector3 from, Vector3 direction) {
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}
}
