// Plain stand-in for the Unity engine: immediate-mode GUI. Controls stack in their group from the
// area's corner, sized by their Width/Height options (else the area's width and 20 high); an area
// clips its controls. What OnGUI drew in the last frame stays readable by the host.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public string name = "";
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object {
		public Font font;
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName) {
			foreach (GUIStyle style in customStyles) {
				if (style.name == styleName) {
					return style;
				}
			}
			Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}
	}

	public sealed class GUILayoutOption {
		internal bool isWidth;
		internal float value;
	}

	public static class GUI {
		// One thing OnGUI drew: its kind (Label, Box, Button, Texture), where and what.
		public struct Drawn {
			public string kind;
			public Rect rect;
			public string text;
			public Texture image;
		}

		internal class Group {
			public Rect clip;
			public float x0, y0, x, y, width, height;
			public bool horizontal;
			public float areaWidth;
		}

		public static GUISkin skin;
		public static int depth;
		// Host: what OnGUI drew in the last frame.
		public static List<Drawn> lastFrame = new List<Drawn>();
		static List<Drawn> drawing = new List<Drawn>();
		internal static Stack<Group> groups = new Stack<Group>();
		internal static Rect lastRect;

		static GUI() {
			Reset();
		}

		internal static Group Top {
			get { return groups.Peek(); }
		}

		internal static void BeginCall() {
			groups.Clear();
			groups.Push(new Group { clip = new Rect(0, 0, Screen.width, Screen.height), areaWidth = Screen.width });
		}

		internal static void EndFrame() {
			lastFrame = drawing;
			drawing = new List<Drawn>();
		}

		internal static void Reset() {
			skin = new GUISkin();
			depth = 0;
			lastFrame = new List<Drawn>();
			drawing = new List<Drawn>();
		}

		static Rect Clip(Rect r, Rect clip) {
			Rect c = new Rect(Mathf.Max(r.x, clip.x), Mathf.Max(r.y, clip.y), 0, 0);
			c.xMax = Mathf.Min(r.xMax, clip.xMax);
			c.yMax = Mathf.Min(r.yMax, clip.yMax);
			return c;
		}

		// Draws what is inside the clip; true when the left button is released over that part.
		internal static bool Draw(string kind, Rect r, string text, Texture image) {
			Rect visible = Clip(r, Top.clip);
			if (visible.width <= 0 || visible.height <= 0) {
				return false;
			}
			drawing.Add(new Drawn { kind = kind, rect = visible, text = text, image = image });
			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			return Input.GetMouseButtonUp(0) && visible.Contains(mouse);
		}

		public static void DrawTexture(Rect position, Texture image) {
			Draw("Texture", position, null, image);
		}
	}

	public static class GUILayout {
		public static GUILayoutOption Width(float width) {
			return new GUILayoutOption { isWidth = true, value = width };
		}

		public static GUILayoutOption Height(float height) {
			return new GUILayoutOption { isWidth = false, value = height };
		}

		static void Advance(GUI.Group g, float width, float height) {
			if (g.horizontal) {
				g.x += width;
				g.height = Mathf.Max(g.height, height);
			} else {
				g.y += height;
				g.width = Mathf.Max(g.width, width);
			}
		}

		/// <summary>
		/// Without options, a control takes its area's full width and 20 pixels of height in this
		/// stub, while Unity sizes it from its text or image and its style.
		/// </summary>
		static Rect Place(GUILayoutOption[] options) {
			GUI.Group g = GUI.Top;
			float width = g.areaWidth, height = 20f;
			foreach (GUILayoutOption o in options) {
				if (o.isWidth) {
					width = o.value;
				} else {
					height = o.value;
				}
			}
			GUI.lastRect = new Rect(g.x, g.y, width, height);
			Advance(g, width, height);
			return GUI.lastRect;
		}

		public static void BeginArea(Rect screenRect) {
			GUI.groups.Push(new GUI.Group { clip = screenRect, x0 = screenRect.x, y0 = screenRect.y, x = screenRect.x, y = screenRect.y, areaWidth = screenRect.width });
		}

		/// <summary>
		/// The style is ignored, so no background is drawn, unlike Unity, which draws the style
		/// behind the area.
		/// </summary>
		public static void BeginArea(Rect screenRect, GUIStyle style) {
			BeginArea(screenRect);
		}

		public static void EndArea() {
			GUI.groups.Pop();
		}

		static void BeginGroup(bool horizontal) {
			GUI.Group p = GUI.Top;
			GUI.groups.Push(new GUI.Group { clip = p.clip, x0 = p.x, y0 = p.y, x = p.x, y = p.y, horizontal = horizontal, areaWidth = p.areaWidth });
		}

		static void EndGroup() {
			GUI.Group g = GUI.groups.Pop();
			Advance(GUI.Top, g.horizontal ? g.x - g.x0 : g.width, g.horizontal ? g.height : g.y - g.y0);
		}

		public static void BeginVertical() { BeginGroup(false); }
		public static void EndVertical() { EndGroup(); }
		public static void BeginHorizontal() { BeginGroup(true); }
		public static void EndHorizontal() { EndGroup(); }

		public static void Space(float pixels) {
			Advance(GUI.Top, GUI.Top.horizontal ? pixels : 0f, GUI.Top.horizontal ? 0f : pixels);
		}

		/// <summary>
		/// Adds nothing in this stub, unlike Unity, where flexible space grows to take the group's
		/// leftover room and pushes later controls to the far side.
		/// </summary>
		public static void FlexibleSpace() {
		}

		public static void Label(string text, params GUILayoutOption[] options) {
			GUI.Draw("Label", Place(options), text, null);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {
			Label(text, options);
		}

		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) {
			GUI.Draw("Box", Place(options), text, null);
		}

		public static bool Button(string text, params GUILayoutOption[] options) {
			return GUI.Draw("Button", Place(options), text, null);
		}

		public static bool Button(Texture image, params GUILayoutOption[] options) {
			return GUI.Draw("Button", Place(options), null, image);
		}
	}

	public static class GUILayoutUtility {
		public static Rect GetLastRect() {
			return GUI.lastRect;
		}
	}
}
