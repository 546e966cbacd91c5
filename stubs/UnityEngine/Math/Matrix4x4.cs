// Stand-in for the Unity engine's Matrix4x4 type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Matrix4x4
    {
        // mRC: row R, column C.
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        // Translation * Rotation * Scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 r0, r1, r2;
            q.ToMatrix(out r0, out r1, out r2);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = r0.x * s.x; m.m01 = r0.y * s.y; m.m02 = r0.z * s.z; m.m03 = pos.x;
            m.m10 = r1.x * s.x; m.m11 = r1.y * s.y; m.m12 = r1.z * s.z; m.m13 = pos.y;
            m.m20 = r2.x * s.x; m.m21 = r2.y * s.y; m.m22 = r2.z * s.z; m.m23 = pos.z;
            m.m30 = 0f; m.m31 = 0f; m.m32 = 0f; m.m33 = 1f;
            return m;
        }

        // Transforms a point, ignoring the projective bottom row.
        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23);
        }
    }
}
