// Stand-in for the Unity engine: vectors, rects, colours, Mathf and Random with Unity's ranges
// and rounding.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return a * d; }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	}

	/// <summary>Only rotations about one axis are made; the host shows none.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.Deg2Rad / 2;
			float s = (float)Math.Sin(half);
			return new Quaternion { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = (float)Math.Cos(half) };
		}

		/// <summary>The scripts turn sprites about z only.</summary>
		public static Quaternion Euler(Vector3 euler) { return AngleAxis(euler.z, Vector3.forward); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public Vector2 min { get { return new Vector2(x, y); } }
		public Vector2 max { get { return new Vector2(x + width, y + height); } }
		public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }

		/// <summary>Holds its lower edges, not its upper ones.</summary>
		public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180 / Math.PI);
		public const float Deg2Rad = (float)(Math.PI / 180);

		/// <summary>Halves go to the even number, as in Unity.</summary>
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	}

	public static class Random
	{
		/// <summary>
		/// The caller never sets the seed, so every run draws differently; this stub has no
		/// counterpart to Unity's Random.InitState.
		/// </summary>
		static System.Random generator = new System.Random();

		/// <summary>0 to 1, both ends included.</summary>
		public static float value { get { return generator.Next(0, 16777217) / 16777216f; } }

		/// <summary>min to max, both ends included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>min up to max, max left out; min when the range is empty.</summary>
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
	}
}
