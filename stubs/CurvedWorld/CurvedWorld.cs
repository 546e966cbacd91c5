// Stand-in for VacuumShaders' Curved World (a renderer's part): the controller keeps the bend vector, the bounds
// corrector keeps its scale; nothing is bent or drawn.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        [SerializeField]
        Vector3 m_Bend = Vector3.zero;

        public Vector3 GetBend()
        {
            return m_Bend;
        }

        public void SetBend(Vector3 bend)
        {
            m_Bend = bend;
        }
    }

    public class CurvedWorld_MeshBoundsCorrector : MonoBehaviour
    {
        public float meshBoundsScale = 1f;
    }
}
