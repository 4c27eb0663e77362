// Part of the stand-in for the Unity engine: Rect (real math).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Rect has members that this stub lacks, such as Rect.zero, MinMaxRect, min, max and
	/// Overlaps.
	/// </summary>
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
		public float xMin { get => x; set { float r = xMax; x = value; width = r - x; } }
		public float yMin { get => y; set { float b = yMax; y = value; height = b - y; } }
		public float xMax { get => x + width; set => width = value - x; }
		public float yMax { get => y + height; set => height = value - y; }
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
		public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => Contains(new Vector2(p.x, p.y));
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object o) => o is Rect r && r == this;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}
}
