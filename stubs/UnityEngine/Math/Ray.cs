// Stand-in for the Unity engine's Ray type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Ray
    {
        // Public fields (properties in Unity); only the constructor normalises direction.
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public override string ToString()
        {
            return "Origin: " + origin.ToString() + ", Dir: " + direction.ToString();
        }
    }
}
