// Part of the stand-in for Unity's engine library (UnityEngine.dll): the math value types (vectors, quaternion, color, rect, Mathf, Random, Ray, RaycastHit, LayerMask).
using System;
using System.Globalization;

namespace UnityEngine
{
	// Shared helpers for the types in this file.
	internal static class MathUtil
	{
		// Squared distance below which two vectors or colors count as equal.
		internal const float EqualityTolerance = 1e-10f;

		// Length below which a vector counts as zero and cannot be normalized.
		internal const float ZeroLength = 1e-6f;

		internal static float Clamp01(float t)
		{
			if (t < 0f)
				return 0f;
			if (t > 1f)
				return 1f;
			return t;
		}

		internal static string Format(float v)
		{
			return v.ToString("F3", CultureInfo.InvariantCulture);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator *(Vector2 a, float f)
		{
			return new Vector2(a.x * f, a.y * f);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public override string ToString()
		{
			return "(" + MathUtil.Format(x) + ", " + MathUtil.Format(y) + ")";
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude
		{
			get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); }
		}

		// A copy of this vector with length 1, or zero if it is too short to normalize.
		public Vector3 normalized
		{
			get { return Normalize(this); }
		}

		public void Normalize()
		{
			this = Normalize(this);
		}

		// Multiplies this vector component by component with scale.
		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static Vector3 Normalize(Vector3 v)
		{
			float length = v.magnitude;
			if (length > MathUtil.ZeroLength)
				return new Vector3(v.x / length, v.y / length, v.z / length);
			return zero;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		// Straight-line blend from a (t = 0) to b (t = 1); t is clamped to 0..1.
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = MathUtil.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(
				a.y * b.z - a.z * b.y,
				a.z * b.x - a.x * b.z,
				a.x * b.y - a.y * b.x);
		}

		// Unsigned angle between the two directions, in degrees (0..180); 0 if either is zero.
		public static float Angle(Vector3 from, Vector3 to)
		{
			if (from.magnitude < MathUtil.ZeroLength || to.magnitude < MathUtil.ZeroLength)
				return 0f;
			// atan2 of |a x b| and a . b stays accurate for angles near 0 and 180.
			double cx = (double)from.y * to.z - (double)from.z * to.y;
			double cy = (double)from.z * to.x - (double)from.x * to.z;
			double cz = (double)from.x * to.y - (double)from.y * to.x;
			double cross = Math.Sqrt(cx * cx + cy * cy + cz * cz);
			double dot = (double)from.x * to.x + (double)from.y * to.y + (double)from.z * to.z;
			return (float)(Math.Atan2(cross, dot) * (180.0 / Math.PI));
		}

		// The part of vector that lies along onNormal; zero if onNormal is zero.
		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float lengthSquared = Dot(onNormal, onNormal);
			if (lengthSquared < MathUtil.ZeroLength * MathUtil.ZeroLength)
				return zero;
			return onNormal * (Dot(vector, onNormal) / lengthSquared);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}

		public static Vector3 operator *(float f, Vector3 a)
		{
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}

		public static Vector3 operator /(Vector3 a, float f)
		{
			return new Vector3(a.x / f, a.y / f, a.z / f);
		}

		// Approximate: vectors closer than a tiny distance are equal.
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return Dot(d, d) < MathUtil.EqualityTolerance;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (!(other is Vector3))
				return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return "(" + MathUtil.Format(x) + ", " + MathUtil.Format(y) + ", " + MathUtil.Format(z) + ")";
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 operator +(Vector4 a, Vector4 b)
		{
			return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		}

		public static Vector4 operator -(Vector4 a, Vector4 b)
		{
			return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		}

		public static Vector4 operator *(Vector4 a, float f)
		{
			return new Vector4(a.x * f, a.y * f, a.z * f, a.w * f);
		}

		public static implicit operator Vector4(Vector3 v)
		{
			return new Vector4(v.x, v.y, v.z, 0f);
		}

		public override string ToString()
		{
			return "(" + MathUtil.Format(x) + ", " + MathUtil.Format(y) + ", " + MathUtil.Format(z) + ", " + MathUtil.Format(w) + ")";
		}
	}

	// A rotation as a unit quaternion, in left-handed coordinates (x right, y up, z forward).
	// Rotating about an axis by a positive angle turns clockwise when looking along the axis
	// from its positive end toward the origin: Euler(0, 90, 0) turns forward into right.
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Rotation by angle degrees about axis; identity if axis is zero.
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double length = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (length < MathUtil.ZeroLength)
				return identity;
			double half = angle * (Math.PI / 180.0) * 0.5;
			double s = Math.Sin(half) / length;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		// Rotation by z degrees about the z axis, then x about the x axis, then y about the y axis.
		public static Quaternion Euler(float x, float y, float z)
		{
			double d2r = Math.PI / 180.0;
			double hx = x * d2r * 0.5, hy = y * d2r * 0.5, hz = z * d2r * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qY * qX, then times qZ, expanded.
			double yxW = cy * cx, yxX = cy * sx, yxY = sy * cx, yxZ = -sy * sx;
			return new Quaternion(
				(float)(yxX * cz + yxY * sz),
				(float)(yxY * cz - yxX * sz),
				(float)(yxW * sz + yxZ * cz),
				(float)(yxW * cz - yxZ * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// The angles in degrees, each in [0, 360), such that Euler(eulerAngles) is this rotation.
		public Vector3 eulerAngles
		{
			get
			{
				double qx = x, qy = y, qz = z, qw = w;
				double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
				if (n < 1e-12)
					return Vector3.zero;
				qx /= n; qy /= n; qz /= n; qw /= n;

				// Entries of the rotation matrix R = Ry * Rx * Rz that the angles come from.
				double m00 = 1 - 2 * (qy * qy + qz * qz);
				double m02 = 2 * (qx * qz + qw * qy);
				double m10 = 2 * (qx * qy + qw * qz);
				double m11 = 1 - 2 * (qx * qx + qz * qz);
				double m12 = 2 * (qy * qz - qw * qx);
				double m20 = 2 * (qx * qz - qw * qy);
				double m22 = 1 - 2 * (qx * qx + qy * qy);

				// m12 = -sin(ex); m10 and m11 are cos(ex) times sin(ez) and cos(ez).
				double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
				double ex = Math.Atan2(-m12, cosX);
				double ey, ez;
				if (cosX > 1e-6)
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: y and z turn about the same axis, so put it all in y.
					ez = 0;
					ey = Math.Atan2(-m20, m00);
				}
				double r2d = 180.0 / Math.PI;
				return new Vector3(WrapDegrees(ex * r2d), WrapDegrees(ey * r2d), WrapDegrees(ez * r2d));
			}
		}

		private static float WrapDegrees(double degrees)
		{
			double d = degrees % 360.0;
			if (d < 0)
				d += 360.0;
			float f = (float)d;
			if (f >= 360f)
				f = 0f;
			return f;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// The rotation that turns (0, 0, 1) into forward and (0, 1, 0) as near to up as it can;
		// identity if forward is zero.
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = Vector3.Normalize(forward);
			if (f == Vector3.zero)
				return identity;
			Vector3 r = Vector3.Cross(up, f);
			if (r.magnitude < MathUtil.ZeroLength)
				return FromTo(Vector3.forward, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			return FromAxes(r, u, f);
		}

		// The rotation whose matrix has the columns r, u and f.
		private static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m01 = u.x, m02 = f.x;
			double m10 = r.y, m11 = u.y, m12 = f.y;
			double m20 = r.z, m21 = u.z, m22 = f.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		// The shortest rotation turning unit vector a into unit vector b.
		private static Quaternion FromTo(Vector3 a, Vector3 b)
		{
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				// Opposite: half a turn about any axis perpendicular to a.
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.magnitude < MathUtil.ZeroLength)
					axis = Vector3.Cross(Vector3.up, a);
				axis.Normalize();
				return new Quaternion(axis.x, axis.y, axis.z, 0f);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		// Spherical blend from a (t = 0) to b (t = 1) along the shorter way; t is clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = MathUtil.Clamp01(t);
			double d = Dot(a, b);
			double bx = b.x, by = b.y, bz = b.z, bw = b.w;
			if (d < 0)
			{
				d = -d;
				bx = -bx; by = -by; bz = -bz; bw = -bw;
			}
			double wa, wb;
			if (d > 0.9995)
			{
				// Nearly the same rotation: a straight blend is as good and avoids dividing by ~0.
				wa = 1 - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(Math.Min(d, 1.0));
				double sinTheta = Math.Sin(theta);
				wa = Math.Sin((1 - t) * theta) / sinTheta;
				wb = Math.Sin(t * theta) / sinTheta;
			}
			return Normalized(new Quaternion(
				(float)(a.x * wa + bx * wb),
				(float)(a.y * wa + by * wb),
				(float)(a.z * wa + bz * wb),
				(float)(a.w * wa + bw * wb)));
		}

		// Straight blend of the components along the shorter way, normalized; t is clamped to 0..1.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = MathUtil.Clamp01(t);
			float sign = Dot(a, b) < 0 ? -1f : 1f;
			float ta = 1f - t, tb = t * sign;
			return Normalized(new Quaternion(
				a.x * ta + b.x * tb,
				a.y * ta + b.y * tb,
				a.z * ta + b.z * tb,
				a.w * ta + b.w * tb));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-20f)
				return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static Quaternion Normalized(Quaternion q)
		{
			float n = (float)Math.Sqrt(Dot(q, q));
			if (n < 1e-10f)
				return identity;
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		// The rotation b followed by the rotation a.
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// The vector v turned by the rotation q.
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w (u x v) + 2 u x (u x v), with u the vector part of q.
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public override string ToString()
		{
			return "(" + MathUtil.Format(x) + ", " + MathUtil.Format(y) + ", " + MathUtil.Format(z) + ", " + MathUtil.Format(w) + ")";
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1f;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }

		public static Color operator +(Color a, Color b)
		{
			return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		}

		public static Color operator -(Color a, Color b)
		{
			return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
		}

		public static Color operator *(Color c, float f)
		{
			return new Color(c.r * f, c.g * f, c.b * f, c.a * f);
		}

		// Approximate: colors closer than a tiny distance are equal.
		public static bool operator ==(Color a, Color b)
		{
			float dr = a.r - b.r, dg = a.g - b.g, db = a.b - b.b, da = a.a - b.a;
			return dr * dr + dg * dg + db * db + da * da < MathUtil.EqualityTolerance;
		}

		public static bool operator !=(Color a, Color b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (!(other is Color))
				return false;
			Color c = (Color)other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(r, g, b, a);
		}

		public override string ToString()
		{
			return "RGBA(" + MathUtil.Format(r) + ", " + MathUtil.Format(g) + ", " + MathUtil.Format(b) + ", " + MathUtil.Format(a) + ")";
		}
	}

	// A rectangle from its corner (x, y) and its size.
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		// Whether the point's x and y lie inside; the low edges count, the high edges do not.
		public bool Contains(Vector3 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString()
		{
			return "(x:" + MathUtil.Format(x) + ", y:" + MathUtil.Format(y) + ", width:" + MathUtil.Format(width) + ", height:" + MathUtil.Format(height) + ")";
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static int Abs(int value)
		{
			return value < 0 ? unchecked(-value) : value;
		}

		// Blend from a (t = 0) to b (t = 1); t is clamped to 0..1.
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * MathUtil.Clamp01(t);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		public static float Ceil(float f)
		{
			return (float)Math.Ceiling(f);
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		public static float Atan(float f)
		{
			return (float)Math.Atan(f);
		}

		// Goes from 0 up to length and back down as t grows, over and over.
		public static float PingPong(float t, float length)
		{
			if (length <= 0f)
				return 0f;
			double period = 2.0 * length;
			double m = t - Math.Floor(t / period) * period;
			return (float)(length - Math.Abs(m - length));
		}
	}

	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		// A float from min to max, both ends included.
		public static float Range(float min, float max)
		{
			double u;
			lock (generator)
				u = generator.Next() / (double)(int.MaxValue - 1);
			return (float)(min + (max - (double)min) * u);
		}

		// An int from min up to but not including max; min if max is not above min.
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			lock (generator)
				return generator.Next(min, max);
		}

		[Obsolete("Use Random.Range instead.")]
		public static int RandomRange(int min, int max)
		{
			return Range(min, max);
		}

		// A point spread evenly over the disc of radius 1.
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle, radius;
				lock (generator)
				{
					angle = generator.NextDouble() * 2.0 * Math.PI;
					radius = Math.Sqrt(generator.NextDouble());
				}
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}
	}

	public struct Ray
	{
		private Vector3 m_origin;
		private Vector3 m_direction;

		// A camera's ray through a screen point remembers the point (see Physics.Raycast).
		internal Vector3 screenPoint;
		internal bool fromCamera;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			m_direction = Vector3.Normalize(direction);
			screenPoint = Vector3.zero;
			fromCamera = false;
		}

		public Vector3 origin
		{
			get { return m_origin; }
			set { m_origin = value; }
		}

		// Always of length 1 (or zero if set to zero).
		public Vector3 direction
		{
			get { return m_direction; }
			set { m_direction = Vector3.Normalize(value); }
		}

		public override string ToString()
		{
			return "Origin: " + m_origin + ", Dir: " + m_direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public struct LayerMask
	{
		private int m_mask;

		public int value
		{
			get { return m_mask; }
			set { m_mask = value; }
		}
	}
}
