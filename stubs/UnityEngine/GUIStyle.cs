// Part of the stand-in for the Unity engine: GUI styles, skins and contents (kept, never rendered).
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		/// <summary>
		/// Each read builds a new empty GUIContent, so changes made to it are not kept. Unity's
		/// GUIContent.none is one shared instance.
		/// </summary>
		public static GUIContent none => new GUIContent();
		public GUIContent() { }
		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(Texture image) : this("", image, "") { }
		public GUIContent(string text, Texture image) : this(text, image, "") { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
		public GUIContent(GUIContent src) : this(src?.text, src?.image, src?.tooltip) { }
		// The text a control shows in Engine.Drawn and answers Engine.Click to: its text, else its image's name.
		internal string Name => text != "" ? text : image != null ? image.name ?? "" : "";
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new(), hover = new(), active = new(), focused = new(), onNormal = new(), onHover = new(), onActive = new(), onFocused = new();
		public RectOffset margin = new(), border = new(), overflow = new();
		public int fontSize;
		public TextAnchor alignment;
		public bool richText = true, stretchWidth = true, stretchHeight;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			foreach (var f in typeof(GUIStyle).GetFields())
			{
				object v = f.GetValue(other);
				if (v is GUIStyleState s) v = new GUIStyleState { background = s.background, textColor = s.textColor };
				else if (v is RectOffset r) v = new RectOffset(r.left, r.right, r.top, r.bottom);
				f.SetValue(this, v);
			}
		}
		internal GUIStyle(string name) { this.name = name; }

		static GUIStyle s_None;
		public static GUIStyle none => s_None ??= new GUIStyle("none");
		public static implicit operator GUIStyle(string str) => GUI.skin.GetStyle(str);

		public override string ToString() => $"GUIStyle '{name}'";
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new("box"), button = new("button"), toggle = new("toggle"), label = new("label"), textField = new("textfield"),
			textArea = new("textarea"), window = new("window"), horizontalSlider = new("horizontalslider"), horizontalSliderThumb = new("horizontalsliderthumb"),
			verticalSlider = new("verticalslider"), verticalSliderThumb = new("verticalsliderthumb"), horizontalScrollbar = new("horizontalscrollbar"),
			verticalScrollbar = new("verticalscrollbar"), scrollView = new("scrollview");
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (var s in new[] { box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (var s in customStyles ?? new GUIStyle[0])
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
		/// <summary>
		/// A style that cannot be found falls back to GUIStyle.none with no message. Unity's
		/// GetStyle also logs a warning that it cannot find the style.
		/// </summary>
		public GUIStyle GetStyle(string styleName) => FindStyle(styleName) ?? GUIStyle.none;
	}
}
