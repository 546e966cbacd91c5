// Stand-in for the Unity engine's Matrix4x4 type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Matrix4x4
    {
        // Only handed to Gizmos.matrix, which nothing reads: the stand-in keeps no entries.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4();
        }
    }
}
