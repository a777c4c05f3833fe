// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Matrix4x4, Color, Rect,
// Bounds, Mathf, Random, Ray, RaycastHit). Unity can't be had here; this is plain math written
// from what the game's scripts call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); } }
		public Vector3 normalized
		{
			get
			{
				double m = Math.Sqrt((double)x * x + (double)y * y + (double)z * z);
				return m > 1e-5 ? new Vector3((float)(x / m), (float)(y / m), (float)(z / m)) : zero;
			}
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		// Unity's equality is approximate.
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static float Snap(double v)
		{
			if (Math.Abs(v) < 1e-6) return 0f;
			if (Math.Abs(v - 1) < 1e-6) return 1f;
			if (Math.Abs(v + 1) < 1e-6) return -1f;
			return (float)v;
		}

		/// <summary>Rotation matrix rows; entries within 1e-6 of 0 or ±1 are made exact, so quarter
		/// turns leave no residue.</summary>
		internal float[] Matrix()
		{
			double X = x, Y = y, Z = z, W = w;
			double n = X * X + Y * Y + Z * Z + W * W;
			double s = n > 0 ? 2.0 / n : 0;
			return new float[] {
				Snap(1 - s * (Y * Y + Z * Z)), Snap(s * (X * Y - Z * W)), Snap(s * (X * Z + Y * W)),
				Snap(s * (X * Y + Z * W)), Snap(1 - s * (X * X + Z * Z)), Snap(s * (Y * Z - X * W)),
				Snap(s * (X * Z - Y * W)), Snap(s * (Y * Z + X * W)), Snap(1 - s * (X * X + Y * Y)) };
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 a = axis.normalized;
			double half = angle * Math.PI / 360.0;
			double s = Math.Sin(half);
			// Unity leaves AngleAxis components unrounded, but this stub snaps each one that lies
			// within 1e-6 of 0, 1 or -1 to that exact value, so angles such as 90 degrees give
			// exact components.
			return new Quaternion(Snap(a.x * s), Snap(a.y * s), Snap(a.z * s), Snap(Math.Cos(half)));
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 f = from.normalized, t = to.normalized;
			float d = Mathf.Clamp(Vector3.Dot(f, t), -1f, 1f);
			Vector3 axis = Vector3.Cross(f, t);
			if (axis.sqrMagnitude < 1e-12f)
			{
				if (d > 0) return identity;
				axis = Vector3.Cross(f, Vector3.right);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(f, Vector3.up);
			}
			return AngleAxis((float)(Math.Acos(d) * 180.0 / Math.PI), axis);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 zA = forward.normalized;
			Vector3 xA = Vector3.Cross(up, zA).normalized;
			if (xA.sqrMagnitude < 1e-6f) return FromToRotation(Vector3.forward, zA);
			Vector3 yA = Vector3.Cross(zA, xA);
			double m00 = xA.x, m11 = yA.y, m22 = zA.z, tr = m00 + m11 + m22;
			double qw, qx, qy, qz;
			if (tr > 0)
			{
				double s = Math.Sqrt(tr + 1.0) * 2;
				qw = 0.25 * s; qx = (yA.z - zA.y) / s; qy = (zA.x - xA.z) / s; qz = (xA.y - yA.x) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				qw = (yA.z - zA.y) / s; qx = 0.25 * s; qy = (yA.x + xA.y) / s; qz = (zA.x + xA.z) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				qw = (zA.x - xA.z) / s; qx = (yA.x + xA.y) / s; qy = 0.25 * s; qz = (zA.y + yA.z) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				qw = (xA.y - yA.x) / s; qx = (zA.x + xA.z) / s; qy = (zA.y + yA.z) / s; qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			// Unity does not round a quaternion product, but this stub passes each product
			// component through Snap, so chained quarter turns stay exact here.
			return new Quaternion(
				Snap((double)a.w * b.x + (double)a.x * b.w + (double)a.y * b.z - (double)a.z * b.y),
				Snap((double)a.w * b.y + (double)a.y * b.w + (double)a.z * b.x - (double)a.x * b.z),
				Snap((double)a.w * b.z + (double)a.z * b.w + (double)a.x * b.y - (double)a.y * b.x),
				Snap((double)a.w * b.w - (double)a.x * b.x - (double)a.y * b.y - (double)a.z * b.z));
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float[] m = q.Matrix();
			return new Vector3(m[0] * v.x + m[1] * v.y + m[2] * v.z, m[3] * v.x + m[4] * v.y + m[5] * v.z, m[6] * v.x + m[7] * v.y + m[8] * v.z);
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			double d = Math.Min(Math.Abs((double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w), 1.0);
			return (float)(Math.Acos(d) * 2 * 180 / Math.PI);
		}

		/// <summary>
		/// This stub counts two rotations as equal when the angle taken from the absolute dot
		/// product is under 0.001 degree, so q and -q match. Unity instead tests whether the plain
		/// dot product exceeds 1 minus 1e-6.
		/// </summary>
		public static bool operator ==(Quaternion a, Quaternion b) { return Angle(a, b) < 1e-3f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion && this == (Quaternion)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ w.GetHashCode(); }
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w); }
	}

	public struct Matrix4x4
	{
		// Row-major: m[row * 4 + column].
		float[] m;
		/// <summary>
		/// A default or new Matrix4x4 acts as the identity here, because the backing array is
		/// filled with the identity on first read. Unity's default Matrix4x4 is all zeros.
		/// </summary>
		float[] M { get { return m ?? (m = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); } }
		public float this[int row, int column] { get { return M[row * 4 + column]; } set { M[row * 4 + column] = value; } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float[] r = q.Matrix();
			Matrix4x4 res = new Matrix4x4();
			res.m = new float[] {
				r[0] * s.x, r[1] * s.y, r[2] * s.z, pos.x,
				r[3] * s.x, r[4] * s.y, r[5] * s.z, pos.y,
				r[6] * s.x, r[7] * s.y, r[8] * s.z, pos.z,
				0, 0, 0, 1 };
			return res;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 res = new Matrix4x4();
			res.m = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					double sum = 0;
					for (int k = 0; k < 4; k++) sum += (double)a[i, k] * b[k, j];
					res.m[i * 4 + j] = (float)sum;
				}
			return res;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			float[] a = M;
			return new Vector3(a[0] * p.x + a[1] * p.y + a[2] * p.z + a[3], a[4] * p.x + a[5] * p.y + a[6] * p.z + a[7], a[8] * p.x + a[9] * p.y + a[10] * p.z + a[11]);
		}

		public Vector3 MultiplyVector(Vector3 p)
		{
			float[] a = M;
			return new Vector3(a[0] * p.x + a[1] * p.y + a[2] * p.z, a[4] * p.x + a[5] * p.y + a[6] * p.z, a[8] * p.x + a[9] * p.y + a[10] * p.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		/// <summary>
		/// This stub compares Color channels exactly. Unity compares colors as four-component
		/// vectors within a small tolerance, so nearly equal colors match there but not here.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ width.GetHashCode() ^ y.GetHashCode() ^ height.GetHashCode(); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
			hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set { rng = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// Unity's float Range can return max itself. NextDouble stays below 1, so this stub never
		/// returns max when max is greater than min.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		/// <summary>
		/// Unity gives the transform of the hit collider's attached rigidbody when there is one.
		/// This stub always uses the collider's own transform.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
