// Part of the stand-in for the Unity engine: automatic-layout GUI. Layout is not computed: controls are
// recorded as GUI's are (see EngineGUI.cs); areas, groups and scroll views only pair up.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string type;
		internal readonly object value;
		internal GUILayoutOption(string type, object value) { this.type = type; this.value = value; }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Options are built, but no control reads them, so width, height and expansion change
		/// nothing; in Unity they size the control in the layout.
		/// </summary>
		public static GUILayoutOption Width(float width) => new("Width", width);
		public static GUILayoutOption Height(float height) => new("Height", height);
		public static GUILayoutOption MinWidth(float minWidth) => new("MinWidth", minWidth);
		public static GUILayoutOption MaxWidth(float maxWidth) => new("MaxWidth", maxWidth);
		public static GUILayoutOption MinHeight(float minHeight) => new("MinHeight", minHeight);
		public static GUILayoutOption MaxHeight(float maxHeight) => new("MaxHeight", maxHeight);
		public static GUILayoutOption ExpandWidth(bool expand) => new("ExpandWidth", expand);
		public static GUILayoutOption ExpandHeight(bool expand) => new("ExpandHeight", expand);

		public static void Label(string text, params GUILayoutOption[] options) => GUI.Label(default, text);
		public static void Label(Texture image, params GUILayoutOption[] options) => GUI.Label(default, image);
		public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.Label(default, content);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Label(default, text);
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) => GUI.Label(default, image);
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Label(default, content);

		public static void Box(string text, params GUILayoutOption[] options) => GUI.Box(default, text);
		public static void Box(Texture image, params GUILayoutOption[] options) => GUI.Box(default, image);
		public static void Box(GUIContent content, params GUILayoutOption[] options) => GUI.Box(default, content);
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Box(default, text);
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) => GUI.Box(default, image);
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Box(default, content);

		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(default, text);
		public static bool Button(Texture image, params GUILayoutOption[] options) => GUI.Button(default, image);
		public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Button(default, content);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(default, text);
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(default, image);
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(default, content);
		/// <summary>
		/// As in GUI, true only in the pass that takes a queued click, not on each held frame as in
		/// Unity.
		/// </summary>
		public static bool RepeatButton(string text, params GUILayoutOption[] options) => GUI.Button(default, text);
		public static bool RepeatButton(Texture image, params GUILayoutOption[] options) => GUI.Button(default, image);
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) => GUI.Button(default, content);
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(default, text);

		public static string TextField(string text, params GUILayoutOption[] options) => Engine.Field(text, -1);
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => Engine.Field(text, maxLength);
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => Engine.Field(text, -1);
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) => Engine.Field(text, maxLength);
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) => Engine.Field(password, -1, maskChar);
		public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) => Engine.Field(password, maxLength, maskChar);
		public static string PasswordField(string password, char maskChar, GUIStyle style, params GUILayoutOption[] options) => Engine.Field(password, -1, maskChar);
		public static string PasswordField(string password, char maskChar, int maxLength, GUIStyle style, params GUILayoutOption[] options) => Engine.Field(password, maxLength, maskChar);
		public static string TextArea(string text, params GUILayoutOption[] options) => Engine.Field(text, -1);
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) => Engine.Field(text, maxLength);
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => Engine.Field(text, -1);
		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) => Engine.Field(text, maxLength);

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => Engine.Toggle(value, text);
		public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) => Engine.Toggle(value, GUI.Name(image));
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => Engine.Toggle(value, content?.Name);
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => Engine.Toggle(value, text);
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Engine.Toggle(value, content?.Name);

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => Engine.Select(selected, texts);
		public static int Toolbar(int selected, GUIContent[] contents, params GUILayoutOption[] options) => Engine.Select(selected, contents);
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) => Engine.Select(selected, texts);
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => Engine.Select(selected, texts);
		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options) => Engine.Select(selected, contents);
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) => Engine.Select(selected, texts);

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => Engine.Slider(value, leftValue, rightValue);
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) => Engine.Slider(value, leftValue, rightValue);
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) => Engine.Slider(value, topValue, bottomValue);
		public static float VerticalSlider(float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) => Engine.Slider(value, topValue, bottomValue);

		/// <summary>
		/// The rect comes back as given; Unity's layout window resizes it to fit its contents.
		/// </summary>
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => Engine.Window(id, r, func, text);
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, Texture image, params GUILayoutOption[] options) => Engine.Window(id, r, func, GUI.Name(image));
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) => Engine.Window(id, r, func, content?.Name);
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) => Engine.Window(id, r, func, text);
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Engine.Window(id, r, func, content?.Name);

		/// <summary>
		/// Layout groups are empty calls, so nothing stacks, and an unmatched Begin or End goes
		/// unnoticed where Unity reports a layout error.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// An area only pushes its corner onto GUIUtility.groups, as GUI.BeginGroup does, so
		/// GUIToScreenPoint adds the offset; EndArea pops it.
		/// </summary>
		public static void BeginArea(Rect screenRect) => GUI.BeginGroup(screenRect);
		public static void BeginArea(Rect screenRect, string text) => GUI.BeginGroup(screenRect);
		public static void BeginArea(Rect screenRect, GUIStyle style) => GUI.BeginGroup(screenRect);
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) => GUI.BeginGroup(screenRect);
		public static void EndArea() => GUI.EndGroup();
		/// <summary>
		/// The scroll position comes back unchanged, as in GUI.BeginScrollView.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// The rect always sits at (0,0) with the asked size and reserves no space; Unity returns a
		/// rect placed after the controls before it in the layout.
		/// </summary>
		public static Rect GetRect(float width, float height) => new Rect(0, 0, width, height);
		public static Rect GetRect(float width, float height, params GUILayoutOption[] options) => new Rect(0, 0, width, height);
		public static Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options) => new Rect(0, 0, width, height);
	}
}
