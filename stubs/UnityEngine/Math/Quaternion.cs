// Stand-in for Unity's engine (UnityEngine.Quaternion): rotations with Unity's semantics.
// Euler angles use Unity's convention: Euler(x, y, z) rotates z degrees around the z axis, then x degrees
// around the x axis, then y degrees around the y axis (q = qY * qX * qZ); eulerAngles returns each angle
// in [0, 360). Left-handed coordinates: LookRotation's right axis is Cross(up, forward).
using System;

namespace UnityEngine
{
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

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>Rotation of angle degrees around axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude < Vector3.kEpsilon)
				return identity;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			Quaternion qx = AngleAxis(x, Vector3.right);
			Quaternion qy = AngleAxis(y, Vector3.up);
			Quaternion qz = AngleAxis(z, Vector3.forward);
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>Euler angles (ZXY convention, see the file comment), each in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalized(this);
				// rotation matrix entries used by the ZXY decomposition (M = Ry * Rx * Rz)
				double m00 = 1.0 - 2.0 * (q.y * q.y + q.z * q.z);
				double m02 = 2.0 * (q.x * q.z + q.w * q.y);
				double m10 = 2.0 * (q.x * q.y + q.w * q.z);
				double m11 = 1.0 - 2.0 * (q.x * q.x + q.z * q.z);
				double m12 = 2.0 * (q.y * q.z - q.w * q.x);
				double m20 = 2.0 * (q.x * q.z - q.w * q.y);
				double m22 = 1.0 - 2.0 * (q.x * q.x + q.y * q.y);
				double sx = -m12;
				double ex, ey, ez;
				if (sx >= 0.999999)
				{
					ex = Math.PI / 2.0;
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				else if (sx <= -0.999999)
				{
					ex = -Math.PI / 2.0;
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				else
				{
					ex = Math.Asin(sx);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				return new Vector3(To360(ex), To360(ey), To360(ez));
			}
			set
			{
				this = Euler(value);
			}
		}

		static float To360(double radians)
		{
			double deg = radians * (180.0 / Math.PI);
			deg %= 360.0;
			if (deg < 0.0)
				deg += 360.0;
			float f = (float)deg;
			if (f >= 360f)
				f -= 360f;
			return f;
		}

		/// <summary>Rotation whose forward (z) axis is forward and whose up axis lies in the plane of forward and upwards.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < Vector3.kEpsilon)
			{
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-12f)
				return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		/// <summary>Rotation that turns fromDirection onto toDirection.</summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			if (a.sqrMagnitude < Vector3.kEpsilon || b.sqrMagnitude < Vector3.kEpsilon)
				return identity;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				// opposite: half turn around any axis perpendicular to a
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1E-06f)
					axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		// rotation from orthonormal axes (columns of the rotation matrix)
		static Quaternion FromBasis(Vector3 right, Vector3 up, Vector3 forward)
		{
			double m00 = right.x, m01 = up.x, m02 = forward.x;
			double m10 = right.y, m11 = up.y, m12 = forward.y;
			double m20 = right.z, m21 = up.z, m22 = forward.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			return Normalized(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n < 1E-20f)
				return rotation;
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		/// <summary>Spherical interpolation along the shorter arc, t clamped to [0, 1].</summary>
		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			Quaternion a = Normalized(from);
			Quaternion b = Normalized(to);
			double cos = Dot(a, b);
			if (cos < 0.0)
			{
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			double wa, wb;
			if (cos > 0.9995)
			{
				wa = 1.0 - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(cos);
				double sin = Math.Sin(theta);
				wa = Math.Sin((1.0 - t) * theta) / sin;
				wb = Math.Sin(t * theta) / sin;
			}
			return Normalized(new Quaternion(
				(float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
				(float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w)));
		}

		/// <summary>Normalised linear interpolation along the shorter arc, t clamped to [0, 1].</summary>
		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			Quaternion b = to;
			if (Dot(from, to) < 0f)
				b = new Quaternion(-to.x, -to.y, -to.z, -to.w);
			return Normalized(new Quaternion(
				from.x + (b.x - from.x) * t, from.y + (b.y - from.y) * t,
				from.z + (b.z - from.z) * t, from.w + (b.w - from.w) * t));
		}

		static Quaternion Normalized(Quaternion q)
		{
			double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
			if (n < 1E-12)
				return identity;
			return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
		}

		/// <summary>Combined rotation: rhs first, then lhs.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		/// <summary>Rotates point by rotation.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 result;
			result.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			result.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			result.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return result;
		}

		/// <summary>Unity: two rotations are equal when their dot product exceeds 0.999999.</summary>
		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 0.999999f; }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) <= 0.999999f; }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
				return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
