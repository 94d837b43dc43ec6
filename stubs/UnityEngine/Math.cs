// Stand-in for the Unity engine's math types (UnityEngine.dll): vectors, rotations, colours, rectangles, Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator *(float f, Vector2 v) => new Vector2(f * v.x, f * v.y);
		public static Vector2 operator /(Vector2 v, float f) => new Vector2(v.x / f, v.y / f);
		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(float f, Vector3 v) => new Vector3(f * v.x, f * v.y, f * v.z);
		public static Vector3 operator *(Vector3 v, float f) => f * v;
		public static Vector3 operator /(Vector3 v, float f) => new Vector3(v.x / f, v.y / f, v.z / f);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public override string ToString() => ToString("F1");
		public string ToString(string format) => "(" + Format(x, format) + ", " + Format(y, format) + ", " + Format(z, format) + ")";
		static string Format(float f, string format) {
			string s = f.ToString(format, CultureInfo.InvariantCulture);
			return double.Parse(s, CultureInfo.InvariantCulture) == 0 ? s.TrimStart('-') : s;
		}
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public Quaternion normalized {
			get {
				float m = (float) Math.Sqrt(x * x + y * y + z * z + w * w);
				return new Quaternion(x / m, y / m, z / m, w / m);
			}
		}
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			axis = axis / axis.magnitude;
			float s = (float) Math.Sin(angle * Math.PI / 360);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float) Math.Cos(angle * Math.PI / 360));
		}
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp(t, 0, 1);
			double d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (d < 0) {
				d = -d;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float ka = 1 - t, kb = t;
			if (d < 0.9995) {
				double angle = Math.Acos(d);
				ka = (float) (Math.Sin((1 - t) * angle) / Math.Sin(angle));
				kb = (float) (Math.Sin(t * angle) / Math.Sin(angle));
			}
			return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w).normalized;
		}
		// Z, then X, then Y, as Unity turns; at a pitch of ±90° the roll is folded into the yaw.
		public Vector3 eulerAngles {
			get {
				double m12 = 2 * (y * z - w * x), pitch, yaw, roll = 0;
				if (Math.Abs(m12) > 0.9999) {
					pitch = -Math.Sign(m12) * Math.PI / 2;
					yaw = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
				} else {
					pitch = Math.Asin(-m12);
					yaw = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					roll = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
			set { this = Euler(value.x, value.y, value.z); }
		}
		/// <summary>
		/// Rounds to three decimals and turns anything from 359.95 up into 0, so -0.01° gives 0
		/// rather than 359.99; Unity gives the unrounded angle.
		/// </summary>
		static float Degrees(double radians) {
			double d = (Math.Round(radians * 180 / Math.PI, 3) + 360) % 360;
			return d >= 359.95 ? 0 : (float) d;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		/// <summary>
		/// Exact here; Unity compares colours with a small tolerance.
		/// </summary>
		public static bool operator ==(Color p, Color q) => p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a;
		public static bool operator !=(Color p, Color q) => !(p == q);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Round(float f) => (float) Math.Round(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Floor(float f) => (float) Math.Floor(f);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
	}

	public static class Random {
		static System.Random generator = new System.Random();
		/// <summary>
		/// From 0 up to but not including 1, where Unity's range includes 1.
		/// </summary>
		public static float value => (float) generator.NextDouble();
	}
}
