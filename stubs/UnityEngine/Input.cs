// Part of the stand-in for the Unity engine: Input (fed by Engine.Press/Hold/Release/MousePosition/Scroll) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>(),
			down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static string typed = "";
		internal static KeyCode guiKey; // the key of this frame's GUI KeyDown event

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKey(KeyCode key) => held.Contains(key) || tapped.Contains(key) || key == guiKey && key != KeyCode.None;
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
		public static bool GetKey(string name) => GetKey(KeyFromName(name));
		public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
		// Unity's key names: "a", "1", "[1]", "space", "left shift", "right ctrl", "up", "f1", "mouse 0"...
		static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
			// Only keypad digits are read from bracketed names. Other bracketed names that Unity
			// accepts, such as "[+]" or "[equals]", reach the enum lookup below unchanged and
			// throw here.
			if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
			if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out int b)) return KeyCode.Mouse0 + b;
			if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
			n = n.Replace(" ", "").Replace("ctrl", "control").Replace("enter", "keypadenter");
			if (System.Enum.TryParse(n, true, out KeyCode k)) return k;
			throw new System.ArgumentException("Input Key named: " + name + " is unknown");
		}
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static Vector3 mousePosition => Engine.MousePosition;
		public static string inputString => typed;
		/// <summary>
		/// Only "Mouse ScrollWheel" is read, and every other name gives 0. Unity returns values for
		/// its configured axes and throws for an axis name that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? Engine.Scroll : 0;

		// A pressed key is down (and held) for one frame and up the next.
		internal static void EndFrame()
		{
			up.Clear();
			foreach (KeyCode k in tapped) if (!held.Contains(k)) up.Add(k);
			tapped.Clear();
			down.Clear();
			typed = "";
			guiKey = KeyCode.None;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}
}
