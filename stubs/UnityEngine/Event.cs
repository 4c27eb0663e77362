// Part of the stand-in for the Unity engine: GUI events (Engine.BeginGUI sets Event.current for each OnGUI pass).
using System;

namespace UnityEngine
{
	public enum EventType
	{
		/// <summary>
		/// Unity's enum has further values, such as MouseEnterWindow and MouseLeaveWindow, that
		/// this stub leaves out.
		/// </summary>
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
		DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16,
		mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8, used = 12
	}

	[Flags]
	public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

	public sealed class Event
	{
		static Event s_Current = new Event { type = EventType.Repaint };
		/// <summary>
		/// Setting null stores a new Repaint event, so Event.current is never null here, whereas in
		/// Unity it is null outside an OnGUI pass.
		/// </summary>
		public static Event current { get => s_Current; set => s_Current = value ?? new Event { type = EventType.Repaint }; }

		public EventType type;
		public KeyCode keyCode;
		public char character;
		public Vector2 mousePosition, delta;
		public int button, clickCount;
		public EventModifiers modifiers;

		public Event() { }
		public Event(Event other) { if (other != null) { type = other.type; keyCode = other.keyCode; character = other.character; mousePosition = other.mousePosition; delta = other.delta; button = other.button; clickCount = other.clickCount; modifiers = other.modifiers; } }

		public bool shift => (modifiers & EventModifiers.Shift) != 0;
		public bool control => (modifiers & EventModifiers.Control) != 0;
		public bool command => (modifiers & EventModifiers.Command) != 0;
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
		public void Use() { type = EventType.Used; }

		// Unity's key strings: modifier prefixes & ^ % #, then a KeyCode name or one character.
		public static Event KeyboardEvent(string key)
		{
			var e = new Event { type = EventType.KeyDown };
			int i = 0;
			for (; i < key.Length && "&^%#".IndexOf(key[i]) >= 0; i++)
				e.modifiers |= key[i] == '&' ? EventModifiers.Alt : key[i] == '^' ? EventModifiers.Control : key[i] == '%' ? EventModifiers.Command : EventModifiers.Shift;
			string k = key.Substring(i).ToLowerInvariant();
			if (k == "return") { e.keyCode = KeyCode.Return; e.character = '\n'; }
			else if (k == "space") { e.keyCode = KeyCode.Space; e.character = ' '; }
			else if (k.Length == 1) { e.character = e.modifiers == 0 ? k[0] : '\0'; e.keyCode = Engine.KeyFor(k[0]); }
			else if (Enum.TryParse(k, true, out KeyCode code)) e.keyCode = code;
			return e;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Event o)) return false;
			if (ReferenceEquals(this, o)) return true;
			if (type != o.type || (modifiers & ~EventModifiers.CapsLock) != (o.modifiers & ~EventModifiers.CapsLock)) return false;
			if (isKey) return keyCode == o.keyCode;
			if (isMouse) return mousePosition == o.mousePosition;
			return true;
		}
		public override int GetHashCode() => HashCode.Combine(type, keyCode, modifiers);
		public override string ToString() => isKey ? $"Event:{type}   Character:{(int)character}   Modifiers:{modifiers}   KeyCode:{keyCode}" : $"Event:{type}   Position:{mousePosition} Modifiers:{modifiers}";
	}
}
