/*
 * Base for objects placed on a grid of lanes and cells. Each object has a footprint of m_Extends
 * cells, shifted by m_Offset cells from its own position. Awake caches any child CoinVolume
 * components and deactivates the object, and OnEnable resets its scale. GetBounds turns the
 * footprint into world bounds, which Contains and Intersects use.
 */
using UnityEngine;

public abstract class SceneObject : MonoBehaviour
{
    public Vector3 m_InitialScale = Vector3.one;
    public IntVector2 m_Extends = new IntVector2(1, 1);
    public IntVector2 m_Offset = new IntVector2(0, 0);
    
    [Header("Debug Settings")]
    public bool m_ShowDebug;
    public float m_DebugCellWidth = 2.2f;
    public float m_DebugCellLength = 10f;
    private CoinVolume[] _coinVolumes;

    public CoinVolume[] CoinVolumes
    {
        get { return _coinVolumes; }
    }

    void Awake()
    {
        _coinVolumes = this.GetComponentsInChildren<CoinVolume>();
        gameObject.SetActive(false);
    }
    
    void OnEnable()
    {
        Reuse();
    }

    void Start()
    {
        if (_coinVolumes == null)
        {
            _coinVolumes = this.GetComponentsInChildren<CoinVolume>();
        }
    }


    void OnDrawGizmosSelected()
    {
        if (!m_ShowDebug)
            return;

        Gizmos.color = Color.red;
        Gizmos.matrix = Matrix4x4.TRS(this.transform.position, Quaternion.identity, Vector3.one);
        // With m_Extends.x 3, m_Offset.x 0 and a cell width of 2.2, the centre lies at 2.2, so the
        // object's own cell is the first of three.
        Vector3 extendsCenter = new Vector3(m_DebugCellWidth / 2 * (m_Extends.x-1) + m_Offset.x*m_DebugCellWidth,
                                            0,
                                            m_DebugCellLength / 2 * (m_Extends.y-1) + m_Offset.y*m_DebugCellLength);
        Gizmos.DrawWireCube(extendsCenter, new Vector3(m_Extends.x*m_DebugCellWidth, 0, m_Extends.y*m_DebugCellLength));
    }

    void OnValidate()
    {
        // Keeps footprints at least one cell wide and one cell long.
        if (m_Extends.x < 1)
        {
            m_Extends = new IntVector2(1, m_Extends.y);
        }
        if (m_Extends.y < 1)
        {
            m_Extends = new IntVector2(m_Extends.x, 1);
        }
    }

    public void Reuse()
    {
        this.transform.localScale = this.m_InitialScale;
    }

    private Bounds GetBounds()
    {
        float unitWidth = SceneManager.Instance.SceneDescription.m_LineWidth;
        float unitLength = SceneManager.Instance.SceneDescription.m_CellLength;
        Vector3 extendsCenter = new Vector3(unitWidth / 2 * (m_Extends.x - 1) + m_Offset.x * unitWidth,
                                            0,
                                            unitLength / 2 * (m_Extends.y - 1) + m_Offset.y * unitLength);
        // The box is shrunk to 90% of the footprint and is 1 unit tall, so footprints that only
        // touch at a cell edge do not count as intersecting.
        return new Bounds(this.transform.position + extendsCenter, new Vector3(m_Extends.x * unitWidth*0.9f , 1, m_Extends.y *unitLength*0.9f));
    }

    public bool Contains(Vector3 position)
    {
        Bounds bounds = GetBounds();
        // The point's y is zeroed while the box is 1 tall around the object's own y, so a point
        // counts only when that y lies within 0.5 of zero.
        Vector3 xzPosition =Vector3.Scale( position, new Vector3(1, 0, 1));
        return bounds.Contains(xzPosition);
    }

    public bool Intersects(SceneObject other)
    {
        return GetBounds().Intersects(other.GetBounds());
    }

}
