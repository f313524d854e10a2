// Stands in for Unity's vector math (Vector2, Vector3, Quaternion, Mathf): only the members that the
// game's scripts and the example call. Unity itself can't run here.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { float fLength = magnitude; return fLength > 1e-5f ? new Vector2(x / fLength, y / fLength) : zero; } }

		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		/// <summary>
		/// Unsigned angle in degrees, 0..180.
		/// </summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			float fDenominator = from.magnitude * to.magnitude;
			if (fDenominator < 1e-15f)
				return 0;
			return (float)System.Math.Acos(System.Math.Clamp(Dot(from, to) / fDenominator, -1.0, 1.0)) * Mathf.Rad2Deg;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
		public static bool operator ==(Vector2 a, Vector2 b) { Vector2 d = a - b; return d.x * d.x + d.y * d.y < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float fLength = magnitude; return fLength > 1e-5f ? this * (1 / fLength) : zero; } }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float fMaxDistanceDelta)
		{
			Vector3 vToTarget = target - current;
			float fDistance = vToTarget.magnitude;
			if (fDistance <= fMaxDistanceDelta || fDistance == 0)
				return target;
			return current + vToTarget * (fMaxDistanceDelta / fDistance);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
	}

	/// <summary>
	/// A unit rotation about any axis. Euler angles follow Unity's order: z, then x, then y.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion Euler(float fX, float fY, float fZ)
		{
			return AxisTurn(fY, Vector3.up) * AxisTurn(fX, new Vector3(1, 0, 0)) * AxisTurn(fZ, new Vector3(0, 0, 1));
		}

		public static Quaternion Euler(Vector3 vAngles) { return Euler(vAngles.x, vAngles.y, vAngles.z); }

		static Quaternion AxisTurn(float fDegrees, Vector3 vAxis)
		{
			double fHalf = fDegrees * Mathf.Deg2Rad * 0.5;
			Vector3 v = vAxis * (float)System.Math.Sin(fHalf);
			return new Quaternion(v.x, v.y, v.z, (float)System.Math.Cos(fHalf));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		/// <summary>
		/// Degrees in 0..360 on each axis, read back in the order that Euler builds.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double fM12 = 2.0 * (y * z - w * x);
				double fM02 = 2.0 * (x * z + w * y);
				double fM22 = 1 - 2.0 * (x * x + y * y);
				double fM10 = 2.0 * (x * y + w * z);
				double fM11 = 1 - 2.0 * (x * x + z * z);
				double fX = System.Math.Asin(System.Math.Clamp(-fM12, -1.0, 1.0));
				return new Vector3(Wrap(fX), Wrap(System.Math.Atan2(fM02, fM22)), Wrap(System.Math.Atan2(fM10, fM11)));
			}
		}

		static float Wrap(double fRadians)
		{
			float fDegrees = (float)(fRadians * Mathf.Rad2Deg) % 360;
			return fDegrees < 0 ? fDegrees + 360 : fDegrees;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(System.Math.PI / 180);
		public const float Rad2Deg = (float)(180 / System.Math.PI);

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		/// <summary>
		/// Math.Max gives NaN when either argument is NaN, whereas Unity's Mathf.Max returns a &gt;
		/// b ? a : b, so Unity gives b when a is NaN and a when only b is NaN.
		/// </summary>
		public static float Max(float a, float b) { return System.Math.Max(a, b); }

		/// <summary>
		/// t is clamped to 0..1.
		/// </summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * System.Math.Clamp(t, 0, 1);
		}
	}
}
