// Stand-in for the Unity engine's Plane type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Plane
    {
        // Public fields (properties in Unity) so that field-based copying and serialisation see them.
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public float GetDistanceToPoint(Vector3 point)
        {
            return Vector3.Dot(normal, point) + distance;
        }

        public bool SameSide(Vector3 inPt0, Vector3 inPt1)
        {
            float d0 = GetDistanceToPoint(inPt0);
            float d1 = GetDistanceToPoint(inPt1);
            return (d0 > 0f && d1 > 0f) || (d0 <= 0f && d1 <= 0f);
        }

        // False when the ray is parallel (enter = 0) or points away (enter is then negative).
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            float toPlane = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }

        public override string ToString()
        {
            System.IFormatProvider c = System.Globalization.CultureInfo.InvariantCulture;
            return "(normal:" + normal.ToString() + ", distance:" + distance.ToString("F2", c) + ")";
        }
    }
}
