// Part of the stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn: each control is recorded
// in Engine's draw list and answers the Engine.Click / Type / Slide actions of the pass (see EngineGUI.cs).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_Default, s_Skin;
		static GUISkin Default => s_Default ??= new GUISkin { name = "GameSkin" };
		public static GUISkin skin { get => s_Skin ??= Default; set => s_Skin = value == null ? Default : value; }
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true, changed;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static string tooltip = "";
		static string focusedControl = "";

		internal static string Name(Texture t) => t != null ? t.name ?? "" : "";
		internal static void Reset() { enabled = true; changed = false; color = backgroundColor = contentColor = Color.white; s_Skin = Default; GUIUtility.groups.Clear(); }

		public static void Label(Rect r, string text) => Engine.Draw("Label: " + text);
		public static void Label(Rect r, Texture image) => Engine.Draw("Label: " + Name(image));
		public static void Label(Rect r, GUIContent content) => Engine.Draw("Label: " + content?.Name);
		/// <summary>
		/// The style is ignored here, as it is in every overload below that takes one; Unity draws
		/// with it, but here it changes no recorded line.
		/// </summary>
		public static void Label(Rect r, string text, GUIStyle style) => Label(r, text);
		public static void Label(Rect r, Texture image, GUIStyle style) => Label(r, image);
		public static void Label(Rect r, GUIContent content, GUIStyle style) => Label(r, content);

		public static void Box(Rect r, string text) => Engine.Draw("Box: " + text);
		public static void Box(Rect r, Texture image) => Engine.Draw("Box: " + Name(image));
		public static void Box(Rect r, GUIContent content) => Engine.Draw("Box: " + content?.Name);
		public static void Box(Rect r, string text, GUIStyle style) => Box(r, text);
		public static void Box(Rect r, Texture image, GUIStyle style) => Box(r, image);
		public static void Box(Rect r, GUIContent content, GUIStyle style) => Box(r, content);

		public static bool Button(Rect r, string text) => Engine.Button(text);
		public static bool Button(Rect r, Texture image) => Engine.Button(Name(image));
		public static bool Button(Rect r, GUIContent content) => Engine.Button(content?.Name);
		public static bool Button(Rect r, string text, GUIStyle style) => Engine.Button(text);
		public static bool Button(Rect r, Texture image, GUIStyle style) => Engine.Button(Name(image));
		public static bool Button(Rect r, GUIContent content, GUIStyle style) => Engine.Button(content?.Name);
		/// <summary>
		/// Unity's RepeatButton stays true on every frame the mouse is held. These instead answer
		/// exactly like Button: true only in the pass that takes a queued click.
		/// </summary>
		public static bool RepeatButton(Rect r, string text) => Engine.Button(text);
		public static bool RepeatButton(Rect r, Texture image) => Engine.Button(Name(image));
		public static bool RepeatButton(Rect r, GUIContent content) => Engine.Button(content?.Name);
		public static bool RepeatButton(Rect r, string text, GUIStyle style) => Engine.Button(text);
		public static bool RepeatButton(Rect r, GUIContent content, GUIStyle style) => Engine.Button(content?.Name);

		public static string TextField(Rect r, string text) => Engine.Field(text, -1);
		public static string TextField(Rect r, string text, int maxLength) => Engine.Field(text, maxLength);
		public static string TextField(Rect r, string text, GUIStyle style) => Engine.Field(text, -1);
		public static string TextField(Rect r, string text, int maxLength, GUIStyle style) => Engine.Field(text, maxLength);
		public static string PasswordField(Rect r, string password, char maskChar) => Engine.Field(password, -1, maskChar);
		public static string PasswordField(Rect r, string password, char maskChar, int maxLength) => Engine.Field(password, maxLength, maskChar);
		public static string PasswordField(Rect r, string password, char maskChar, GUIStyle style) => Engine.Field(password, -1, maskChar);
		public static string PasswordField(Rect r, string password, char maskChar, int maxLength, GUIStyle style) => Engine.Field(password, maxLength, maskChar);
		public static string TextArea(Rect r, string text) => Engine.Field(text, -1);
		public static string TextArea(Rect r, string text, int maxLength) => Engine.Field(text, maxLength);
		public static string TextArea(Rect r, string text, GUIStyle style) => Engine.Field(text, -1);
		public static string TextArea(Rect r, string text, int maxLength, GUIStyle style) => Engine.Field(text, maxLength);

		public static bool Toggle(Rect r, bool value, string text) => Engine.Toggle(value, text);
		public static bool Toggle(Rect r, bool value, Texture image) => Engine.Toggle(value, Name(image));
		public static bool Toggle(Rect r, bool value, GUIContent content) => Engine.Toggle(value, content?.Name);
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) => Engine.Toggle(value, text);
		public static bool Toggle(Rect r, bool value, GUIContent content, GUIStyle style) => Engine.Toggle(value, content?.Name);

		public static int Toolbar(Rect r, int selected, string[] texts) => Engine.Select(selected, texts);
		public static int Toolbar(Rect r, int selected, GUIContent[] contents) => Engine.Select(selected, contents);
		public static int Toolbar(Rect r, int selected, string[] texts, GUIStyle style) => Engine.Select(selected, texts);
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount) => Engine.Select(selected, texts);
		public static int SelectionGrid(Rect r, int selected, GUIContent[] contents, int xCount) => Engine.Select(selected, contents);
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount, GUIStyle style) => Engine.Select(selected, texts);

		public static float HorizontalSlider(Rect r, float value, float leftValue, float rightValue) => Engine.Slider(value, leftValue, rightValue);
		public static float HorizontalSlider(Rect r, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) => Engine.Slider(value, leftValue, rightValue);
		public static float VerticalSlider(Rect r, float value, float topValue, float bottomValue) => Engine.Slider(value, topValue, bottomValue);
		public static float VerticalSlider(Rect r, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) => Engine.Slider(value, topValue, bottomValue);

		public static Rect Window(int id, Rect r, WindowFunction func, string text) => Engine.Window(id, r, func, text);
		public static Rect Window(int id, Rect r, WindowFunction func, Texture image) => Engine.Window(id, r, func, Name(image));
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent content) => Engine.Window(id, r, func, content?.Name);
		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style) => Engine.Window(id, r, func, text);
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent content, GUIStyle style) => Engine.Window(id, r, func, content?.Name);
		/// <summary>
		/// Empty, so a window never moves. In Unity, DragWindow lets the mouse drag the window, and
		/// Window returns the new rect.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void FocusWindow(int windowID) { }

		public static void BeginGroup(Rect r) => GUIUtility.groups.Push(GUIUtility.GUIToScreenPoint(r.position));
		public static void BeginGroup(Rect r, string text) => BeginGroup(r);
		public static void BeginGroup(Rect r, GUIStyle style) => BeginGroup(r);
		public static void BeginGroup(Rect r, string text, GUIStyle style) => BeginGroup(r);
		public static void EndGroup() { if (GUIUtility.groups.Count > 0) GUIUtility.groups.Pop(); }
		/// <summary>
		/// Returns the scroll position unchanged and neither offsets nor clips the content. Unity
		/// returns the position after scrollbar or wheel input.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
		public static void EndScrollView() { }

		/// <summary>
		/// Draws nothing and, unlike Label or Box, records no line in Engine's draw list.
		/// </summary>
		public static void DrawTexture(Rect r, Texture image) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }

		/// <summary>
		/// Ignored, so controls carry no names; Unity names the next control so that FocusControl
		/// can target it.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) => focusedControl = name ?? "";
	}

	public static class GUIUtility
	{
		internal static readonly Stack<Vector2> groups = new();
		public static int keyboardControl;
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) => guiPoint + (groups.Count > 0 ? groups.Peek() : Vector2.zero);
	}
}
