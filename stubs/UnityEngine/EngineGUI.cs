// Part of the stand-in for the Unity engine: the GUI half of the host hooks. Each frame's OnGUI pass runs
// between BeginGUI and EndGUI with one event; the controls drawn are listed in Drawn, and the actions queued
// before the pass (Click, Type, Slide) answer the controls drawn in it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly Queue<Event> keyEvents = new();
		static List<(string text, int skip)> clicks = new(), liveClicks = new();
		static Dictionary<int, string> types = new(), liveTypes = new();
		static Dictionary<int, float> slides = new(), liveSlides = new();
		static List<string> drawing = new();
		static int fieldCount, sliderCount;

		/// <summary>The lines drawn in the last completed OnGUI pass, one control a line.</summary>
		public static List<string> Drawn { get; private set; } = new();

		public static void KeyEvent(KeyCode key, char character = '\0') => keyEvents.Enqueue(new Event { type = EventType.KeyDown, keyCode = key, character = character });
		public static void Keys(string text) { foreach (char c in text) KeyEvent(KeyFor(c), c); }
		// n: the n-th (0-based) button drawn with that text, as Type and Slide count their controls.
		public static void Click(string text, int n = 0) => clicks.Add((text ?? "", n));
		public static void Type(int n, string text) => types[n] = text ?? "";
		public static void Slide(int n, float value) => slides[n] = value;

		internal static KeyCode KeyFor(char c)
		{
			string name = char.IsAsciiLetter(c) ? char.ToUpperInvariant(c).ToString() : char.IsAsciiDigit(c) ? "Alpha" + c
				: c == ' ' ? "Space" : c == '\n' ? "Return" : c == '\t' ? "Tab" : c == '\b' ? "Backspace" : "None";
			return Enum.TryParse(name, out KeyCode k) ? k : KeyCode.None;
		}

		internal static void BeginGUI()
		{
			Event e = keyEvents.Count > 0 ? keyEvents.Dequeue() : new Event { type = EventType.Repaint };
			Input.guiKey = e.keyCode; // as in Unity, the key of a KeyDown event is held for Input.GetKey in that frame
			e.mousePosition = new Vector2(MousePosition.x, Screen.height - MousePosition.y);
			Event.current = e;
			drawing = new List<string>();
			fieldCount = sliderCount = 0;
			(liveClicks, clicks) = (clicks, new List<(string, int)>());
			(liveTypes, types) = (types, new Dictionary<int, string>());
			(liveSlides, slides) = (slides, new Dictionary<int, float>());
			GUI.Reset();
		}

		internal static void EndGUI()
		{
			Drawn = drawing;
			drawing = new List<string>();
			liveClicks.Clear(); liveTypes.Clear(); liveSlides.Clear();
			Event.current = null;
		}

		internal static void Draw(string line) => drawing.Add(line);

		static bool TakeClick(string text)
		{
			int i = liveClicks.FindIndex(c => c.text == (text ?? ""));
			if (i >= 0 && liveClicks[i].skip > 0) { liveClicks[i] = (liveClicks[i].text, liveClicks[i].skip - 1); return false; }
			if (!GUI.enabled || i < 0) return false;
			liveClicks.RemoveAt(i);
			GUI.changed = true;
			return true;
		}

		internal static bool Button(string text) { Draw("Button: " + text); return TakeClick(text); }

		internal static bool Toggle(bool value, string text)
		{
			if (TakeClick(text)) value = !value;
			Draw($"Toggle: {text} {(value ? "on" : "off")}");
			return value;
		}

		internal static int Select(int selected, string[] texts)
		{
			bool taken = false;
			for (int i = 0; texts != null && i < texts.Length; i++)
			{
				Draw("Button: " + texts[i]);
				if (!taken && TakeClick(texts[i])) { selected = i; taken = true; }
			}
			return selected;
		}
		internal static int Select(int selected, GUIContent[] contents) => Select(selected, contents == null ? null : Array.ConvertAll(contents, c => c?.Name));

		internal static string Field(string text, int maxLength, char mask = '\0')
		{
			int n = fieldCount++;
			text ??= "";
			if (GUI.enabled && liveTypes.Remove(n, out string typed))
			{
				if (maxLength >= 0 && typed.Length > maxLength) typed = typed.Substring(0, maxLength);
				GUI.changed |= typed != text;
				text = typed;
			}
			Draw($"TextField {n}: {(mask != '\0' ? new string(mask, text.Length) : text)}");
			return text;
		}

		internal static float Slider(float value, float start, float end)
		{
			int n = sliderCount++;
			if (GUI.enabled && liveSlides.Remove(n, out float v))
			{
				v = Math.Max(Math.Min(start, end), Math.Min(Math.Max(start, end), v));
				GUI.changed |= v != value;
				value = v;
			}
			Draw($"Slider {n}: {value.ToString(CultureInfo.InvariantCulture)}");
			return value;
		}

		internal static Rect Window(int id, Rect r, GUI.WindowFunction func, string title)
		{
			Draw("Window: " + title);
			func?.Invoke(id);
			return r;
		}
	}
}
