// Stand-in for the Unity engine: the value types and small static helpers the scripts use.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:F1}, {y:F1})";
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && v == this;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };
		public static Quaternion Euler(Vector3 euler) => euler == Vector3.zero ? identity : new Quaternion { x = euler.x, y = euler.y, z = euler.z, w = 1 };
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public struct Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Round(float f) => (float)Math.Round(f);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
	}

	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();
		public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
		public static int RandomRange(int min, int max) => Range(min, max);
	}

	[Serializable]
	public struct Hash128
	{
		[SerializeField] string m_Hex;
		public static Hash128 Parse(string hashString) => new Hash128 { m_Hex = (hashString ?? "").ToLowerInvariant() };
		public bool isValid => !string.IsNullOrEmpty(m_Hex) && m_Hex.Trim('0').Length > 0;
		public override string ToString() => m_Hex ?? "";
		public static bool operator ==(Hash128 a, Hash128 b) => a.ToString() == b.ToString();
		public static bool operator !=(Hash128 a, Hash128 b) => !(a == b);
		public override bool Equals(object o) => o is Hash128 h && h == this;
		public override int GetHashCode() => ToString().GetHashCode();
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName ?? "") is int i && i >= 0 && layerName != "" ? i : -1;
		public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
	}

	public enum KeyCode { None, Escape, LeftArrow }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum SystemLanguage { Korean, English }
	public enum TextureFormat { RGBA32 }

	public sealed class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
		public static int sleepTimeout { get; set; }
	}

	public static class Time
	{
		public const float kFrame = 1f / 60f;
		public static float deltaTime => kFrame;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup => time;
		public static int frameCount { get; internal set; }
	}
}
