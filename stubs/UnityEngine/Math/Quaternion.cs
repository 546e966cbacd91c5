// Stand-in for the Unity engine's Quaternion type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Quaternion : System.IEquatable<Quaternion>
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

        public Quaternion normalized
        {
            get
            {
                float mag = (float)System.Math.Sqrt(Dot(this, this));
                if (mag < Mathf.Epsilon) return identity;
                return new Quaternion(x / mag, y / mag, z / mag, w / mag);
            }
        }

        // Euler angles in degrees, each in [0, 360); same convention as Euler().
        public Vector3 eulerAngles
        {
            get { return ToEulerAngles(this); }
        }

        // Degrees; the rotation applies z first, then x, then y (q = qY * qX * qZ).
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (System.Math.PI / 360.0);
            double hy = y * (System.Math.PI / 360.0);
            double hz = z * (System.Math.PI / 360.0);
            double sx = System.Math.Sin(hx), cx = System.Math.Cos(hx);
            double sy = System.Math.Sin(hy), cy = System.Math.Cos(hy);
            double sz = System.Math.Sin(hz), cz = System.Math.Cos(hz);
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // Unity logs "Look rotation viewing vector is zero" for a zero forward; this just returns identity.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            if (forward.sqrMagnitude < 1E-12f) return identity;
            Vector3 f = forward / forward.magnitude;
            float upLength = upwards.magnitude;
            Vector3 r = upLength > 1E-6f ? Vector3.Cross(upwards / upLength, f) : Vector3.zero;
            if (r.sqrMagnitude < 1E-10f)
            {
                // Up is parallel to forward (or zero): turn the z axis straight onto forward.
                return FromToForward(f);
            }
            r = r / r.magnitude;
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Angle in degrees between two rotations.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = System.Math.Min(System.Math.Abs(Dot(a, b)), 1f);
            if (dot > 0.999999f) return 0f;
            return (float)(System.Math.Acos(dot) * 2.0 * (180.0 / System.Math.PI));
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f) return to;
            return SlerpUnclamped(from, to, System.Math.Min(1f, maxDegreesDelta / angle));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float sqr = Dot(rotation, rotation);
            if (sqr < Mathf.Epsilon) return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
            return new Quaternion(-rotation.x / sqr, -rotation.y / sqr, -rotation.z / sqr, rotation.w / sqr);
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // v' = v + 2w (q x v) + 2 q x (q x v), with q the vector part.
            Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = Vector3.Cross(q, point) * 2f;
            return point + t * rotation.w + Vector3.Cross(q, t);
        }

        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion && Equals((Quaternion)other);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(x, y, z, w);
        }

        public override string ToString()
        {
            return ToString("F5");
        }

        public string ToString(string format)
        {
            System.IFormatProvider c = System.Globalization.CultureInfo.InvariantCulture;
            return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ", " + w.ToString(format, c) + ")";
        }

        private static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            if (dot < 0.0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = System.Math.Acos(dot);
                double sinTheta = System.Math.Sin(theta);
                wa = System.Math.Sin((1.0 - t) * theta) / sinTheta;
                wb = System.Math.Sin(t * theta) / sinTheta;
            }
            Quaternion q = new Quaternion(
                (float)(a.x * wa + b.x * wb),
                (float)(a.y * wa + b.y * wb),
                (float)(a.z * wa + b.z * wb),
                (float)(a.w * wa + b.w * wb));
            return q.normalized;
        }

        // Rotation taking Vector3.forward onto the unit vector 'to'.
        private static Quaternion FromToForward(Vector3 to)
        {
            double d = to.z;
            if (d > 0.999999) return identity;
            if (d < -0.999999) return new Quaternion(0f, 1f, 0f, 0f);
            // axis = forward x to = (-to.y, to.x, 0)
            double s = System.Math.Sqrt((1.0 + d) * 2.0);
            return new Quaternion((float)(-to.y / s), (float)(to.x / s), 0f, (float)(s * 0.5)).normalized;
        }

        // Rotation whose local x, y, z axes map onto the orthonormal r, u, f.
        private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            double m00 = r.x, m01 = u.x, m02 = f.x;
            double m10 = r.y, m11 = u.y, m12 = f.y;
            double m20 = r.z, m21 = u.z, m22 = f.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = System.Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw).normalized;
        }

        private static Vector3 ToEulerAngles(Quaternion q)
        {
            double n = System.Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1E-20) return Vector3.zero;
            double x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n;

            // Rotation matrix entries needed for R = Ry * Rx * Rz.
            double m00 = 1.0 - 2.0 * (y * y + z * z);
            double m02 = 2.0 * (x * z + w * y);
            double m10 = 2.0 * (x * y + w * z);
            double m11 = 1.0 - 2.0 * (x * x + z * z);
            double m12 = 2.0 * (y * z - w * x);
            double m20 = 2.0 * (x * z - w * y);
            double m22 = 1.0 - 2.0 * (x * x + y * y);

            // m10 = cos(x) sin(z), m11 = cos(x) cos(z), so their length is cos(x) >= 0.
            double cosX = System.Math.Sqrt(m10 * m10 + m11 * m11);
            double ex = System.Math.Atan2(-m12, cosX);
            // At (or extremely near) gimbal lock only y + z or y - z is defined: take z = 0.
            double ez = cosX > 1E-6 ? System.Math.Atan2(m10, m11) : 0.0;
            double ey;
            if (cosX > 0.1)
            {
                ey = System.Math.Atan2(m02, m22);
            }
            else
            {
                // m00 = cy*A + sy*B and -m20 = sy*A - cy*B with A = cos(z), B = sin(x) sin(z);
                // well conditioned here since A*A + B*B >= sin(x)^2.
                double A = System.Math.Cos(ez);
                double B = System.Math.Sin(ex) * System.Math.Sin(ez);
                ey = System.Math.Atan2(B * m00 - A * m20, A * m00 + B * m20);
            }
            const double toDeg = 180.0 / System.Math.PI;
            return new Vector3(WrapDegrees(ex * toDeg), WrapDegrees(ey * toDeg), WrapDegrees(ez * toDeg));
        }

        private static float WrapDegrees(double angle)
        {
            angle %= 360.0;
            if (angle < 0.0) angle += 360.0;
            float result = (float)angle;
            // Also turns -0 into +0.
            if (result >= 360f || result == 0f) result = 0f;
            return result;
        }
    }
}
