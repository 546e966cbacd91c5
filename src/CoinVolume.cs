/*
 * Lays out coins and at most one special item inside a box volume, either as an evenly spaced line
 * along the volume's forward axis or around a jump arc that JumpCurve produces. GenerateObjects
 * builds the arc from the scene's run speed, jump height and coin interval, rolls the special
 * chance, and fills a caller-owned list with CollectableData positions relative to a root object.
 * OnDrawGizmosSelected repeats the same layout in the editor, using the debug fields that
 * OnValidate copies into jumpCurve and coinInterval. Those two fields are shared, so whichever of
 * OnValidate or GenerateObjects ran last decides what the gizmos show.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.Utility;

public class CoinVolume : MonoBehaviour
{
    [Header("Volume Settings")]
    public AnimationCurve m_SpawnCurve;
    public bool m_SpawnCoins;
	[Range(0,100)]
    public float m_SpecialItemSpawnChance;
    public CoinVolume[] m_LinkedVolumes;
    [HideInInspector]
    public bool m_OverrideSpawnRate = false;
    [HideInInspector]
    public bool m_SpawnByLinkedParent = false;

    [Header("Jump Volume Settings")]
    public bool m_IsJumpVolume;
    /// <summary>
    /// When true, the arc starts near the back end of the volume and straight coins fill the front.
    /// When false, the arc is centred and the straight coins are split between both ends.
    /// </summary>
    public bool m_JumpCurveAhead;
    [Range(1, 2)]
    public float m_CoinMultiplier;



    /// <summary>
    /// Draws the volume box and, optionally, the jump arc and the predicted coin positions in the
    /// volume's local space. It follows the same arithmetic as GenerateObjects, but
    /// showDebugSpecials decides whether the middle slot holds a special.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (!showDebug)
            return;

        // This matrix keeps localScale, so m_Extends is drawn at the volume's scaled size. The
        // later matrices use unit scale, so lengths there are multiplied by localScale.z by hand.
        Gizmos.matrix = Matrix4x4.TRS(this.transform.position + Vector3.up * debugVerticalOffset, this.transform.rotation, this.transform.localScale);
        Gizmos.DrawWireCube(Vector3.zero, m_Extends);



        if (m_IsJumpVolume)
        {
            Gizmos.matrix = Matrix4x4.TRS(this.transform.position + Vector3.up * debugVerticalOffset, this.transform.rotation, Vector3.one);
            Gizmos.color = Color.green;
            float length = m_Extends.z * this.transform.localScale.z;
            float offset = jumpCurve.curveOffset;
            Vector3[] points = new Vector3[0];
            // Uses 0.5 and 1 instead of coinInterval and m_CoinMultiplier, so the drawn line does
            // not follow the coin settings.
            jumpCurve.GeneratePoints(0.5f, 1f, ref points);

            // Starts at the back end of the volume (-length/2), then moves forward by the arc's
            // curveOffset plus half a coin interval. The arc's points are shifted by this amount
            // when the arc sits ahead.
            Vector3 startPosition = -Vector3.forward * length / 2 + Vector3.forward * offset + Vector3.forward * coinInterval / 2;
            for (int i = 0; i < points.Length - 1; i++)
            {
                if (m_JumpCurveAhead)
                {
                    Gizmos.DrawLine(points[i] + startPosition, points[i + 1] + startPosition);
                }
                else
                {
                    Gizmos.DrawLine(points[i], points[i + 1]);
                }
            }
        }




        if (showDebugCoins)
        {
            Gizmos.matrix = Matrix4x4.TRS(this.transform.position + Vector3.up * debugVerticalOffset, this.transform.rotation, Vector3.one);
            Gizmos.color = Color.yellow;

            if (m_IsJumpVolume)
            {
                float length = m_Extends.z * this.transform.localScale.z;
                float offset = jumpCurve.curveOffset;

                int totalCoins = (int)(length / coinInterval);
                float coinStepSize = length / totalCoins;

                float straightLength = length - 2 * offset - coinStepSize * 0.5f;
                int straightCoins = (int)(straightLength / coinInterval);
                Vector3[] points = new Vector3[0];
                jumpCurve.GeneratePoints(coinInterval, m_CoinMultiplier, ref points);


                if (m_JumpCurveAhead)
                {
                    Vector3 startPosition = -Vector3.forward * length / 2 + Vector3.forward * offset + Vector3.forward * coinInterval / 2;

                    if (m_SpawnCoins)
                    {
                        // Draw Coins before curve
                        for (int i = 0; i < straightCoins; i++)
                        {
                            // Straight coins run from the front end backward, matching
                            // GenerateObjects.
                            Gizmos.DrawWireCube(Vector3.forward * length / 2 - (i + 0.5f) * Vector3.forward * coinStepSize, Vector3.one * 0.1f);
                        }

                        // Draw curve coins
                        for (int i = 0; i < points.Length; i++)
                        {
                            float coinPositionZ = points[i].z;

                            // The skip test reads the arc point's own z, before startPosition is
                            // added.
                            if (showDebugSpecials && Mathf.Abs(coinPositionZ) < coinStepSize)
                                continue;

                            Gizmos.DrawWireCube(points[i] + startPosition, Vector3.one * 0.1f);
                        }
                    }

                    // Draw specials
                    if (showDebugSpecials)
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawWireCube(points[points.Length / 2] + startPosition, Vector3.one * 0.25f);
                    }
                }
                else
                {
                    if (m_SpawnCoins)
                    {
                        // Draw Coins before and after
                        if (straightCoins > 0)
                        {
                            // Each pass places one coin at each end, working inward, so an odd
                            // straightCoins leaves one slot empty. For example, 5 gives 2 passes
                            // and 4 coins.
                            for (int i = 0; i < straightCoins / 2; i++)
                            {
                                float coinPositionZ = (i + 0.5f) * coinStepSize;

                                if (showDebugSpecials && Mathf.Abs(-length / 2 + coinPositionZ) < coinStepSize)
                                    continue;

                                Gizmos.DrawWireCube(-Vector3.forward * length / 2 + coinPositionZ * Vector3.forward, Vector3.one * 0.1f);
                                Gizmos.DrawWireCube(Vector3.forward * length / 2 - coinPositionZ * Vector3.forward, Vector3.one * 0.1f);
                            }
                        }

                        // Draw curve coins
                        for (int i = 0; i < points.Length; i++)
                        {
                            float coinPositionZ = points[i].z;

                            if (showDebugSpecials && Mathf.Abs(coinPositionZ) < coinStepSize)
                                continue;

                            Gizmos.DrawWireCube(points[i], Vector3.one * 0.1f);
                        }
                    }
                    // Draw specials
                    if (showDebugSpecials)
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawWireCube(points[points.Length / 2], Vector3.one * 0.25f);
                    }
                }
            }
            else
            {
                float length = m_Extends.z * this.transform.localScale.z;
                int totalCoins = (int)(length / coinInterval);
                float coinStepSize = length / totalCoins;
                for (int i = 0; i < totalCoins; i++)
                {
                    float coinPositionZ = (i + 0.5f) * coinStepSize;

                    if (showDebugSpecials && Mathf.Abs(-length / 2 + coinPositionZ) < coinStepSize)
                        continue;

                    Gizmos.DrawWireCube(-Vector3.forward * length / 2 + (i + 0.5f) * Vector3.forward * coinStepSize, Vector3.one * 0.1f);
                }
                if (showDebugSpecials)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 0.25f);
                }
            }
        }
    }

    /// <summary>
    /// Runs in the editor when inspector values change. It rebuilds the gizmo arc from debugSpeed
    /// and debugJumpHeight and takes debugCoinInterval as the spacing.
    /// </summary>
    public void OnValidate()
    {
        jumpCurve = new JumpCurve(debugSpeed,debugJumpHeight);
        coinInterval = debugCoinInterval;
    }



    /// <summary>
    /// Local size of the volume. Only z, scaled by localScale.z, sets the layout length; the whole
    /// vector sizes the gizmo box.
    /// </summary>
    public Vector3 m_Extends = new Vector3(1, 0, 1);


    [Header("Debug Settings")]
    public bool showDebug = true;
    public bool showDebugCoins = true;
    public float debugCoinInterval = 2f;

    [Range(5, 10)]
    public float debugSpeed = 5;
    [Range(1, 2)]
    public float debugJumpHeight = 2;
    public bool showDebugSpecials;

    /// <summary>
    /// Spacing shared by the gizmo and generation code, set by OnValidate or GenerateObjects.
    /// </summary>
    private float coinInterval;
    public float debugVerticalOffset;
    [SerializeField]
    JumpCurve jumpCurve;

    /// <summary>
    /// Passes with roughly the probability given by m_SpawnCurve at this distance. A curve value of
    /// 0.3 passes about 30% of calls, and a value of 1 or more passes every call.
    /// </summary>
    public bool AllowSpawning(float distanceToPlayer)
    {
        return Random.Range(0f, 1f) <= m_SpawnCurve.Evaluate(distanceToPlayer);
    }
    
    public enum ECollectableType
    {
        COIN = 0,
        SPECIAL
    }

    /// <summary>
    /// Position and kind of one collectable to place. Positions are world-oriented offsets from the
    /// root passed to GenerateObjects.
    /// </summary>
    public class CollectableData
    {
        public Vector3 position;
        public ECollectableType type;
        public CollectableData(Vector3 position, ECollectableType type)
        {
            this.position = position;
            this.type = type;
        }
    }


    /// <summary>
    /// Clears collectableData and refills it with this volume's coins, adding the special last if
    /// one is rolled. Positions are offsets from root's position, because translation subtracts
    /// root.transform.position and the volume's rotation is applied to each local offset.
    /// </summary>
    public void GenerateObjects(SceneElement section, GameObject root, ref List<CollectableData> collectableData)
    {
        // Builds the arc from the larger of the current run speed and the speed curve's starting
        // value, together with the character's jump height.
        jumpCurve = new JumpCurve(Mathf.Max(SceneManager.Instance.RunSpeed, SceneManager.Instance.Balancing.speedCurve.Evaluate(0)), SceneManager.Instance.playableCharacter.JumpHeight);

        coinInterval = SceneManager.Instance.Balancing.CoinInterval;
        collectableData.Clear();

        bool spawnSpecial = false;
		if(Random.Range(0f,1f) <= m_SpecialItemSpawnChance/100f)
            spawnSpecial = true;
		
        float length = m_Extends.z * this.transform.localScale.z;
        // The coin count is rounded down and the coins are then spread evenly. For example, length
        // 10 and coinInterval 3 give totalCoins 3 and coinStepSize 3.33, so coins sit at -3.33, 0
        // and 3.33 from the centre.
        int totalCoins = (int)(length / coinInterval);
        float coinStepSize = length / totalCoins;
        Vector3 translation = this.transform.position - root.transform.position;

        if (!m_IsJumpVolume)
        {
            if (m_SpawnCoins)
            {
                // If length is shorter than coinInterval, totalCoins is 0 and this loop adds
                // nothing.
                for (int i = 0; i < totalCoins; i++)
                {
                    float coinPositionZ = (i + 0.5f) * coinStepSize;

                    // With a special, any coin within one step of the centre is dropped. In the
                    // example above, the coin at 0 goes, while the coins at ±3.33 stay because the
                    // test is strict.
                    if (spawnSpecial && Mathf.Abs(-length / 2 + coinPositionZ) < coinStepSize)
                        continue;

                    collectableData.Add(new CollectableData(translation + -(this.transform.rotation * Vector3.forward * length / 2) + this.transform.rotation * Vector3.forward * coinPositionZ, ECollectableType.COIN));
                }
            }
            if (spawnSpecial)
            {
                // The special sits at the volume's centre.
                collectableData.Add(new CollectableData(translation, ECollectableType.SPECIAL));
            }
        }
        else
        {
            float offset = jumpCurve.curveOffset;
            // The straight part is what remains beside the arc. For example, length 20,
            // coinInterval 2 and curveOffset 4 give coinStepSize 2, straightLength 20 - 8 - 1 =
            // 11, and straightCoins 5.
            float straightLength = length - 2 * offset - coinStepSize * 0.5f;
            int straightCoins = (int)(straightLength / coinInterval);

            Vector3[] points = new Vector3[0];
            // JumpCurve fills points from the coin spacing and m_CoinMultiplier, and both the arc
            // coins and the special are taken from it.
            jumpCurve.GeneratePoints(coinInterval, m_CoinMultiplier, ref points);

            if (m_JumpCurveAhead)
            {
                if (m_SpawnCoins)
                {
                    for (int i = 0; i < straightCoins; i++)
                    {
                        // Straight coins start half a step behind the front end and step backward
                        // toward the arc.
                        collectableData.Add(new CollectableData(translation + this.transform.rotation * (Vector3.forward * length / 2) - this.transform.rotation * Vector3.forward * (i + 0.5f) * coinStepSize, ECollectableType.COIN));
                    }
                }

                // Arc origin in world orientation: the back end, plus curveOffset, plus half a
                // coin interval.
                Vector3 startPosition = -(this.transform.rotation * Vector3.forward * length / 2) + this.transform.rotation * Vector3.forward * offset + this.transform.rotation * Vector3.forward * coinInterval / 2;


                if (m_SpawnCoins)
                {
                    for (int i = 0; i < points.Length; i++)
                    {
                        float coinPositionZ = points[i].z;

                        // As in the gizmo code, this test uses the arc point's local z before
                        // startPosition is added.
                        if (spawnSpecial && Mathf.Abs(coinPositionZ) < coinStepSize)
                            continue;

                        collectableData.Add(new CollectableData(translation + this.transform.rotation * points[i] + startPosition, ECollectableType.COIN));
                    }
                }

                // Spawn specials
                if (spawnSpecial)
                {
                    // The special takes the arc's middle point, at index Length/2.
                    collectableData.Add(new CollectableData(translation + this.transform.rotation * points[points.Length / 2] + startPosition, ECollectableType.SPECIAL));
                }
            }
            else
            {

                if (m_SpawnCoins)
                {
                    // Spawn coins before and after
                    if (straightCoins > 0)
                    {
                        // Places pairs of coins mirrored from both ends, working inward, so
                        // straightCoins 5 places 4 coins.
                        for (int i = 0; i < straightCoins / 2; i++)
                        {
                            collectableData.Add(new CollectableData(translation + -(this.transform.rotation * Vector3.forward * length / 2) + this.transform.rotation * Vector3.forward * (i + 0.5f) * coinStepSize, ECollectableType.COIN));
                            collectableData.Add(new CollectableData(translation + this.transform.rotation * Vector3.forward * length / 2 - this.transform.rotation * Vector3.forward * (i + 0.5f) * coinStepSize, ECollectableType.COIN));
                        }
                    }

                    // Spawn curve coins
                    for (int i = 0; i < points.Length; i++)
                    {
                        float coinPositionZ = points[i].z;

                        if (spawnSpecial && Mathf.Abs(coinPositionZ) < coinStepSize)
                            continue;

                        // Arc points are used unshifted, so the arc is centred on the volume.
                        collectableData.Add(new CollectableData(translation + this.transform.rotation * points[i], ECollectableType.COIN));
                    }
                }

                // Spawn specials
                if (spawnSpecial)
                {
                    collectableData.Add(new CollectableData(translation + this.transform.rotation * points[points.Length / 2], ECollectableType.SPECIAL));
                }
            }
        }
    }

}
