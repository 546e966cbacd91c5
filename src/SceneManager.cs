/*
 * Builds an endless track ahead of the runner and removes it behind, frame by frame. Update
 * advances speed, distance and points while the game runs. Then, on every frame, UpdateSegments
 * plans segments past the generated length and places pooled track elements end to end while their
 * far end is within visibilityRange, and UpdateEnvironment does the same for scenery. When an
 * element is added past distance 50, all active pieces and the character move back by the gap
 * between the new and previous last element. A coroutine fills each new element with obstacles and
 * collectables, one coin volume or lane per frame; Rebuild clears the track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VacuumShaders.CurvedWorld;
using Fabric.Crashlytics;

[RequireComponent(typeof(ItemSpawner))]
[RequireComponent(typeof(ObstacleSpawner))]
public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Segments are planned this far past the generated length, scenery pieces are spaced this far
    /// apart along +z, and a new scenery piece is added while the point this far past the last one
    /// is in range.
    /// </summary>
    const int LOOK_AHEAD_DISTANCE = 50;

    [System.Serializable]
    public class Pools
    {
        public ObjectPool exteriors;
        public ObjectPool environments;
        public ObjectPool sceneElements;
        public ObjectPool sceneObjects;
    }

    [System.Serializable]
    public class SceneSegment
    {
        public SegmentDefinition segmentDefinition;
        public int segmentStartDistance;

        public SceneSegment(SegmentDefinition definition, int distance)
        {
            this.segmentDefinition = definition;
            this.segmentStartDistance = distance;
        }
    }

    public Transform activeEnvironments;
    public Transform activeSceneElements;
    public RunnerController playableCharacter;
    /// <summary>
    /// Refreshed every Update from the character, after any world shift.
    /// </summary>
    public SceneElement m_CurrentSceneElement;
    /// <summary>
    /// Summed Length of placed elements, excluding the tutorial element; it becomes each new
    /// element's Progress. Elements dropped behind the runner leave it unchanged, and only Rebuild
    /// subtracts.
    /// </summary>
    public int m_TotalSceneLength;
    public List<SceneElement> sceneElements = new List<SceneElement>();
    /// <summary>
    /// Obstacles accepted by AddObstacle. New candidates are rejected if they intersect one,
    /// GenerateCellContent skips lanes whose center lies in one, and OnRemoveSceneObject drops
    /// entries.
    /// </summary>
    private List<SceneObject> sceneObjects = new List<SceneObject>();
    public float m_RunSpeed = 5f;
    /// <summary>
    /// Radius around the character plus visibilityOffset: track elements and scenery are added
    /// while their far end is inside it and removed once outside.
    /// </summary>
    [Range(20f, 150f)]
    public float visibilityRange;
    public Vector3 visibilityOffset;
    public Pools objectPools;
    [SerializeField]
    private Balancing balancing;
    [SerializeField]
    private SceneDescription sceneDescription;
    /// <summary>
    /// Grows only through AddSceneSegment in this class; segment lookups walk it from the first
    /// entry, summing lengths.
    /// </summary>
    public List<SceneSegment> activeSceneSegments = new List<SceneSegment>();
    /// <summary>
    /// When set, the next element placed is the tutorial prefab; UpdateSegments clears it after one
    /// use.
    /// </summary>
    public bool displayTutorial;
    public GameObject m_TutorialSegment;
    public GameObject m_DefaultSegment;

    public float RunSpeed
    {
        get { return m_RunSpeed; }
    }

    public Balancing Balancing
    {
        get { return balancing; }
    }

    public SceneDescription SceneDescription
    {
        get { return sceneDescription; }
    }

    ItemSpawner itemSpawner;
    public ItemSpawner ItemSpawner
    {
        get { return itemSpawner; }
    }
    ObstacleSpawner obstacleSpawner;
    public ObstacleSpawner ObstacleSpawner
    {
        get { return obstacleSpawner; }
    }
    /// <summary>
    /// Vertical component of the physics gravity vector, negative under Unity's default setting.
    /// </summary>
    public static float Gravity
    {
        get { return Physics.gravity.y; }
    }

    static SceneManager _sInstance;
    /// <summary>
    /// Assigned in both OnEnable and Start, so it stays null until this component has been enabled.
    /// </summary>
    public static SceneManager Instance
    {
        get { return _sInstance; }
    }

    void OnDrawGizmos()
    {
        if (playableCharacter != null)
        {
            Gizmos.DrawWireSphere(playableCharacter.transform.position + visibilityOffset, visibilityRange);
        }
    }

    void Start()
    {
        _sInstance = this;
        // Start runs after OnEnable; it seeds the run distance from balancing and holds content
        // back for m_NoContentAfterStart past the run distance.
        GameManager.Instance.gameStatsVO.distance = balancing.initialDistance;

        noContentDistanceAfterRebuild = Balancing.m_NoContentAfterStart;
    }

    /// <summary>
    /// Curved-world controller whose vertical bend Update rewrites every frame.
    /// </summary>
    CurvedWorld_Controller cwController;

    void OnEnable()
    {
        _sInstance = this;
        // Every enable clears the splines and the rebuild flag, and caches the spawners and
        // controller used each frame.
        GetComponent<SplineController>().ClearSplines();
        itemSpawner = GetComponent<ItemSpawner>();
        obstacleSpawner = GetComponent<ObstacleSpawner>();
        cwController = GetComponent<CurvedWorld_Controller>();
        rebuildContent = false;
    }

    /// <summary>
    /// Removes all scene elements back to front and subtracts the lengths that were counted (not
    /// the tutorial element's), then marks the next Update as a rebuild; content is held back for
    /// noContentDistance past the current distance.
    /// </summary>
    public void Rebuild(float noContentDistance)
    {
        // Destroy current scene elements
        for (int j = sceneElements.Count - 1; j >= 0; j--)
        {
            SceneElement sElement = sceneElements[j];
            sElement.Cleanup(this);
            // The tutorial element's length was never added, so taking it off would leave the
            // total short.
            if (sElement != uncountedElement)
                m_TotalSceneLength -= sElement.Length;
            OnRemoveSceneElement(sElement.gameObject);
            sceneElements.RemoveAt(j);
        }
        // Example: at distance 120 with noContentDistance 30, rebuilt elements whose Progress is
        // below 150 get no content. rebuildContent also stops the next Update from shifting the
        // world.
        noContentDistanceAfterRebuild = noContentDistance;
        this.rebuildContent = true;
    }

    void Update()
    {
        if (GameManager.Instance.gameState == GameManager.GameState.running)
        {
            // The speed curve is read at level time scaled by the acceleration bonus: 60 s with a
            // 0.25 bonus reads it at 75.
            float desiredSpeed = balancing.speedCurve.Evaluate(GameManager.Instance.LevelTime * (1 + ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Acceleration)));
            // SmoothStep clamps its third argument to 0..1 and eases it. At 60 fps with
            // acceleration 3, t is 0.05, eased to about 0.007 of the gap per frame, and a frame
            // long enough to reach t 1 jumps straight to the target.
            m_RunSpeed = Mathf.SmoothStep(m_RunSpeed, desiredSpeed, Time.deltaTime * balancing.acceleration);

            // Update distance state
            GameManager.Instance.gameStatsVO.distance += m_RunSpeed * Time.deltaTime;

            // Music pitch follows a curve of run speed; the pitch is not set when there is no
            // background source.
            float pitch = balancing.pitchCurve.Evaluate(m_RunSpeed);
            AudioSource bgAudio = SoundManager.Instance.BackgroundAudioSource;
            if (bgAudio != null)
            {
                bgAudio.pitch = pitch;
            }

            // Points grow with the meters run times m_PointsPerMeter.
            GameManager.Instance.gameStatsVO.AddPoints(m_RunSpeed * Time.deltaTime * Balancing.m_PointsPerMeter, false);
        }

        // Runs on every frame past distance 50, whether or not the game is running.
        if (GameManager.Instance.gameStatsVO.distance > 50)
            GameManager.Instance.HideNorrinoEntrance();

        // Captured before UpdateSegments so the shift below is measured against the element that
        // was last before this frame's additions.
        SceneElement last = (sceneElements.Count > 0) ? sceneElements[sceneElements.Count - 1] : null;

        bool addedNewSection = UpdateSegments();
        UpdateEnvironment();

        if (GameManager.Instance.gameStatsVO.distance > 50 && addedNewSection && last != null && !this.rebuildContent)
        {
            // Moving everything by the negative gap puts the new last element where the previous
            // last one stood. This is skipped up to distance 50 and on the frame after Rebuild.
            Vector3 moveShift = sceneElements[sceneElements.Count - 1].transform.position - last.transform.position;

            foreach (Transform child in activeEnvironments)
            {
                child.Translate(-moveShift);
            }

            foreach (Transform child in activeSceneElements)
            {
                child.Translate(-moveShift);
            }
            playableCharacter.transform.Translate(-moveShift);
        }

        m_CurrentSceneElement = playableCharacter.GetCurrentSceneElement();

        Vector3 bend = this.cwController.GetBend();
        // The vertical bend swings between -1.5 and 1.5 with a period of 48π, about 151 s of level
        // time.
        bend.y = Mathf.Sin(GameManager.Instance.LevelTime / 24 ) * 1.5f;
        cwController.SetBend(bend);

        // The rebuild flag lasts exactly one Update.
        rebuildContent = false;
    }

    bool CheckSceneVisibilityBounds(Vector3 sceneEnd)
    {
        // Measured from the character plus visibilityOffset, the same point the gizmo sphere is
        // drawn around; a point exactly at the range counts as out of range.
        float distance = Vector3.Distance(playableCharacter.transform.position + visibilityOffset, sceneEnd);
        if (distance < visibilityRange)
        {
            return true;
        }
        return false;
    }

    void UpdateEnvironment()
    {
        // From Update this always takes the last planned segment, since UpdateSegments has already
        // listed at least one; the distance lookup only serves an empty list.
        SegmentDefinition segmentDefinition = SceneDescription.SegmentDefinitionFor(m_TotalSceneLength);

        if (activeSceneSegments.Count > 0)
        {
            segmentDefinition = activeSceneSegments[activeSceneSegments.Count - 1].segmentDefinition;
        }

        GameObject lastEnvironment = (activeEnvironments.childCount > 0) ? (activeEnvironments.GetChild(activeEnvironments.childCount - 1).gameObject) : null;
        // Adds pieces until one exists and the spot 50 past the last piece is out of range. Each
        // piece sits 50 ahead of the previous last piece, and the first sits at the origin.
        while (activeEnvironments.childCount == 0 ||
               CheckSceneVisibilityBounds(activeEnvironments.GetChild(activeEnvironments.childCount - 1).position + Vector3.forward * LOOK_AHEAD_DISTANCE))
        {
            lastEnvironment = (activeEnvironments.childCount > 0) ? (activeEnvironments.GetChild(activeEnvironments.childCount - 1).gameObject) : null;

            if (segmentDefinition.m_Environments.Length > 0)
            {
                Crashlytics.Log("Attempting to instantiate: " + segmentDefinition.m_Environments[Random.Range(0, segmentDefinition.m_Environments.Length)].name);
                GameObject environmentGO = objectPools.exteriors.Instantiate(segmentDefinition.m_Environments[Random.Range(0, segmentDefinition.m_Environments.Length)]);
                if (environmentGO != null)
                {
                    environmentGO.SetActive(true);

                    Bounds environmentBound = environmentGO.GetComponent<BoundsMeasure>().bounds;

                    environmentGO.transform.parent = activeEnvironments;
                    environmentGO.transform.localScale = Vector3.one;
                    if (lastEnvironment == null)
                    {
                        environmentGO.transform.position = Vector3.zero;
                    }
                    else
                    {
                        environmentGO.transform.position = lastEnvironment.transform.position + Vector3.forward * LOOK_AHEAD_DISTANCE;
                    }

                    EnvironmentController envController = environmentGO.GetComponent<EnvironmentController>();
                    if (envController != null)
                    {
                        // Content distance is the run distance plus the straight-line gap to the
                        // new piece: 300 run with the piece 40 away gives 340.
                        float distance = Vector3.Distance(environmentGO.transform.position, playableCharacter.transform.position);
                        float currentDistance = GameManager.Instance.gameStatsVO.distance + distance;
                        envController.GenerateContent(this, currentDistance);
                    }
                }
                else
                {
                    Crashlytics.Log("Instantiation failed");
                    // The pool gave nothing; trying again this frame would give nothing either.
                    break;
                }
            }
            else
            {
                // No env! Don't keep trying...
                break;
            }
        }

        bool envIsActive = false;
        for (int i = 0; i < activeEnvironments.childCount; i++)
        {
            Transform env = activeEnvironments.GetChild(i);
            envIsActive = false;

            Bounds bounds = env.GetComponent<BoundsMeasure>().bounds;
            // Pieces with zero-size bounds are never removed here.
            if (bounds.extents.magnitude < Mathf.Epsilon)
            {
                continue;
            }
            float boundClipMin = Vector3.Distance(playableCharacter.transform.position + visibilityOffset, env.position + bounds.min);
            float boundClipMax = Vector3.Distance(playableCharacter.transform.position + visibilityOffset, env.position + bounds.max);
            // A piece stays while either bounds corner is within range; it is removed only when
            // both corners are outside.
            if (boundClipMin < visibilityRange ||
                boundClipMax < visibilityRange)
            {
                envIsActive = true;
            }

            if (!envIsActive)
            {
                EnvironmentController envController = env.GetComponent<EnvironmentController>();
                if (envController != null)
                {
                    envController.Cleanup(this);
                }
                Crashlytics.Log("Attempting to remove object from pool: " + env.gameObject.name);
                objectPools.exteriors.Destroy(env.gameObject);
                env.gameObject.SetActive(false);
                // Re-reading index i assumes the pool's Destroy took the piece out of
                // activeEnvironments, so the next child has moved into this slot.
                i--;
            }
        }
    }

    void AddSceneSegment(int lookAheadDistance)
    {
        // The definition is chosen for the generated length plus the look-ahead, and the start is
        // the end of the last listed segment: lengths 200 and 150 give a start of 350.
        activeSceneSegments.Add(new SceneSegment(SceneDescription.SegmentDefinitionFor(m_TotalSceneLength + lookAheadDistance), GetTotalSegmentLength()));
    }

    int GetTotalSegmentLength()
    {
        int length = 0;

        for (int i = 0; i < activeSceneSegments.Count; i++)
        {
            length += activeSceneSegments[i].segmentDefinition.Length;
        }

        return length;
    }

    SceneSegment GetSceneSegmentForDistance(int distance)
    {
        // Walks cumulative ends from zero and ignores segmentStartDistance. With lengths 200 and
        // 150, distance 199 maps to the first segment and 200 to the second; 350 or more logs an
        // exception and returns null.
        int tempDistance = 0;
        for (int i = 0; i < activeSceneSegments.Count; i++)
        {
            tempDistance += activeSceneSegments[i].segmentDefinition.Length;
            if (distance < tempDistance)
            {
                return activeSceneSegments[i];
            }
        }

        Debug.LogException(new System.InvalidOperationException("NO ACTIVE SEGMENT FOUND FOR DISTANCE "+distance));
        return null;
    }

    bool UpdateSegments()
    {
        // Keeps the planned total nonzero and at least the generated length plus 50: at length 330
        // with 350 planned, segments are added until the total reaches 380.
        while (GetTotalSegmentLength() == 0 ||
               GetTotalSegmentLength() < m_TotalSceneLength + LOOK_AHEAD_DISTANCE)
        {
            AddSceneSegment(LOOK_AHEAD_DISTANCE);
        }

        SceneElement last = (sceneElements.Count > 0) ? sceneElements[sceneElements.Count - 1] : null;

        bool addedLength = false;
        // Places elements while none exists or the spot one cell length past the last element's
        // position is in range.
        while (sceneElements.Count == 0 ||
               CheckSceneVisibilityBounds(sceneElements[sceneElements.Count - 1].transform.position + Vector3.forward * SceneDescription.m_CellLength))
        {
            last = (sceneElements.Count > 0) ? sceneElements[sceneElements.Count - 1] : null;
            GameObject scenePrefab;
            bool addLength = true;
            if (displayTutorial)
            {
                scenePrefab = GetTutorialSceneElement();
                displayTutorial = false;
                // The tutorial element's length is not counted and it is remembered as
                // uncountedElement; content is held back by m_NoContentAfterTutorial instead.
                addLength = false;
                this.noContentDistanceAfterRebuild = Balancing.m_NoContentAfterTutorial;
            }
            else
            {
                scenePrefab = GetNextSceneElement();
            }

            if (scenePrefab != null)
            {
                SceneElement sceneElement = scenePrefab.GetComponent<SceneElement>();
                SceneGeneratorInfo generatorInfo = new SceneGeneratorInfo(last, sceneElement);
                AddSegmentToScene(ref generatorInfo, addLength);
                addedLength = true;
            }
            else
            {
                // The pool gave nothing; trying again this frame would give nothing either.
                break;
            }
        }

        // Drops elements whose position is out of range, but never the last one. After each
        // removal i becomes -1, so the scan restarts from the front. Removed lengths stay in
        // m_TotalSceneLength.
        for (int i = 0; i < sceneElements.Count - 1; i++)
        {
            SceneElement sectionInfo = sceneElements[i];
            float distance = Vector3.Distance(playableCharacter.transform.position + visibilityOffset, sectionInfo.transform.position);
            if (distance >= visibilityRange)
            {
                sectionInfo.OnSectionRemoved(this, true);
                sceneElements.RemoveAt(i);
                i = -1;
            }
        }

        // True when any element was placed, which lets Update shift the world.
        return addedLength;
    }

    public class SceneGeneratorInfo
    {
        public SceneElement previousSceneElement;
        public SceneElement sceneElement;

        public SceneGeneratorInfo(SceneElement previousSceneElement, SceneElement sceneElement)
        {
            this.previousSceneElement = previousSceneElement;
            this.sceneElement = sceneElement;
        }
    }

    void AddSegmentToScene(ref SceneGeneratorInfo generatorInfo, bool addLength)
    {
        Transform sceneElementTransform = generatorInfo.sceneElement.transform;
        // The element sits at the origin while OnSectionAdded runs and is positioned only
        // afterwards.
        sceneElementTransform.position = Vector3.zero;
        generatorInfo.sceneElement.OnSectionAdded(this);

        if (generatorInfo.previousSceneElement != null)
        {
            // The center goes half the element's length past the previous ElementEnd: an end at z
            // 100 and a length of 30 put it at z 115.
            sceneElementTransform.position = generatorInfo.previousSceneElement.ElementEnd + (Vector3.forward * (float)generatorInfo.sceneElement.Length / 2);
        }
        else
        {
            sceneElementTransform.position = (Vector3.forward * (float)generatorInfo.sceneElement.Length / 2);
        }
        // Progress is the generated length before this element's own length is added, which is
        // where it starts along the track: at 280 with length 30 it gets 280, and the total
        // becomes 310.
        generatorInfo.sceneElement.Progress = m_TotalSceneLength;

        sceneElementTransform.parent = activeSceneElements;
        // Flattens the local height under activeSceneElements to zero, keeping x and z.
        sceneElementTransform.localPosition = Vector3.Scale(generatorInfo.sceneElement.transform.localPosition, new Vector3(1f, 0f, 1f));
        generatorInfo.sceneElement.transform.position = sceneElementTransform.position;

        // Content is generated only at or beyond the run distance plus the no-content distance,
        // both truncated to whole units.
        if ((int)generatorInfo.sceneElement.Progress >= (int)(GameManager.Instance.gameStatsVO.distance + this.noContentDistanceAfterRebuild))
        {
            StartCoroutine(GenerateSectionContent(generatorInfo.sceneElement));
        }
        sceneElements.Add(generatorInfo.sceneElement);

        if (addLength)
        {
            m_TotalSceneLength += generatorInfo.sceneElement.Length;
        }
        else
        {
            uncountedElement = generatorInfo.sceneElement;
        }
    }

    public void AddObstacle(SceneElement sceneElement, int lane, SceneSegment sceneSegment, float density)
    {
        SceneObject newObject = null;
        bool noDensityFound = false;
        int distanceFromSegmentStart = (int)sceneElement.Progress;
        // The obstacle window ends at the segment end, less half a connector's custom length.
        // Start 200, length 150 and connector 20 give 340; from Progress 310 with cells of 10,
        // that leaves 3 look-ahead cells.
        int sectionStart = sceneSegment.segmentStartDistance + sceneSegment.segmentDefinition.Length;
        if (sceneSegment.segmentDefinition.m_Connector != null)
        {
            sectionStart -= (int)(sceneSegment.segmentDefinition.m_Connector.m_CustomLength / 2);
        }

        int obstacleLookAheadCellCount = (int)((sectionStart - (float)distanceFromSegmentStart) / SceneDescription.m_CellLength);
        float densityEvaluatorMultiplier = 1f;
        // Each pass asks the element for an obstacle cell, spawns a candidate and tests it. The
        // loop stops on an accepted candidate, no look-ahead cells, an empty cell, or a failed
        // density roll.
        do
        {
            if (obstacleLookAheadCellCount < 1)
            {
                break;
            }
            CellContent cell = sceneElement.GetObstacleCellContent(sceneSegment, sceneElement.Progress, obstacleLookAheadCellCount);
            if (cell.ContentType == CellContent.ECellContentType.EMPTY)
            {
                break;
            }

            GameObject candidate = obstacleSpawner.GenerateObjects(sceneElement, lane, cell.Obstacle.m_ObstaclePrefab.gameObject);
            SceneObject candidateSceneObject = candidate.GetComponent<SceneObject>();

            // isOverlapped stays true only when the candidate passes every check below; any
            // failure removes it from the element's list and returns it to the pool.
            bool isOverlapped = true;
            // Evaluate new obstacle for overlap
            if (candidateSceneObject.m_Extends.y > obstacleLookAheadCellCount)
            {
                isOverlapped = false;
                sceneElement.sceneObjects.Remove(candidate);
                OnRemoveSceneObject(candidateSceneObject.gameObject);
            }
            else
            {
                int xOffsetToLane = lane + candidateSceneObject.m_Offset.x;
                // Checks every lane the candidate covers, from lane plus its x offset across its x
                // extent; any lane outside 0..m_LaneCount-1, or one already holding content,
                // rejects it.
                for (int j = xOffsetToLane + (candidateSceneObject.m_Extends.x - 1); j >= xOffsetToLane; j--)
                {
                    if (j < 0 || j >= SceneDescription.m_LaneCount)
                    {
                        isOverlapped = false;
                        sceneElement.sceneObjects.Remove(candidate);
                        OnRemoveSceneObject(candidateSceneObject.gameObject);
                        break;
                    }
                    if (sceneElement.LaneHasContent(j))
                    {
                        isOverlapped = false;
                        sceneElement.sceneObjects.Remove(candidate);
                        OnRemoveSceneObject(candidateSceneObject.gameObject);
                        break;
                    }
                }
                if (isOverlapped)
                {
                    foreach (SceneObject existObject in sceneObjects)
                    {
                        if (candidateSceneObject.Intersects(existObject))
                        {
                            isOverlapped = false;
                            sceneElement.sceneObjects.Remove(candidate);
                            OnRemoveSceneObject(candidateSceneObject.gameObject);
                            break;
                        }
                    }
                }
                if (isOverlapped)
                {
                    newObject = candidateSceneObject;
                }
            }
            // The roll is scaled by a multiplier that doubles each pass: with density 0.6, the
            // loop stops after the first pass with chance 0.4, then 0.7, then 0.85.
            if (Random.Range(0f, 1f) * densityEvaluatorMultiplier > density)
            {
                noDensityFound = true;
            }
            densityEvaluatorMultiplier *= 2f;
        }
        while (newObject == null && !noDensityFound);

        if (newObject != null)
        {
            if (newObject.name != null)
            {
                Crashlytics.Log("AddObstacle: " + newObject.name);
            }
            if (newObject.gameObject != null)
            {
                newObject.gameObject.SetActive(true);

                // First pass: a volume with linked volumes decides once, at the element's
                // Progress, whether to spawn and forces that answer onto each linked volume.
                foreach (CoinVolume vol in newObject.CoinVolumes)
                {
                    if (vol.m_LinkedVolumes.Length > 0)
                    {
                        bool linkedParentsSpawn = vol.AllowSpawning(sceneElement.Progress);

                        // Link the volume to the linked volumes
                        foreach (CoinVolume linkedVolume in vol.m_LinkedVolumes)
                        {
                            linkedVolume.m_OverrideSpawnRate = true;
                            linkedVolume.m_SpawnByLinkedParent = linkedParentsSpawn;
                        }
                    }
                }

                // Second pass, after all links are set: overridden volumes spawn only if their
                // parent allowed it, and the others roll against their spawn curve at Progress.
                foreach (CoinVolume vol in newObject.CoinVolumes)
                {
                    if (vol.m_OverrideSpawnRate)
                    {
                        if (vol.m_SpawnByLinkedParent)
                            itemSpawner.GenerateObjects(sceneElement, vol, newObject.gameObject);
                    }
                    else
                    {
                        if (UnityEngine.Random.Range(0f, 1f) <= vol.m_SpawnCurve.Evaluate(sceneElement.Progress))
                        {
                            itemSpawner.GenerateObjects(sceneElement, vol, newObject.gameObject);
                        }
                    }
                }

                // Successfully created this scene item
                sceneObjects.Add(newObject);
            }
        }
    }

    public void AddCollectable(SceneElement sceneElement, int lane, SceneSegment sceneSegment)
    {
        // Fills the lane with the collectable's coins and special-item chance, then marks the lane
        // so later content checks skip it.
        CellContent cell = sceneElement.GetCollectableCellContent(sceneSegment.segmentDefinition, sceneElement.Progress);
        itemSpawner.GenerateObjects(sceneElement, lane, cell.Collectable.m_SpawnCoins, cell.Collectable.m_SpecialItemSpawnChance);
        sceneElement.AddContentForLane(lane);
    }

    /// <summary>
    /// Coroutine started by AddSegmentToScene that spreads work over frames: one coin volume per
    /// frame, then one lane per frame. Each lane gets content with a chance equal to the section
    /// density at Progress.
    /// </summary>
    IEnumerator GenerateSectionContent(SceneElement sceneElement)
    {
        Crashlytics.Log("GenerateSectionContent at " + sceneElement.Progress.ToString() + "m");
        SegmentDefinition sectionDefinition = SceneDescription.SegmentDefinitionFor(sceneElement.Progress);
        float density = sectionDefinition.m_Density.Evaluate(sceneElement.Progress);

        for (int i = 0; i < sceneElement.CoinVolumes.Length;)
        {
            this.coinVolumeReference = sceneElement.CoinVolumes[i];

            // Overridden volumes whose linked parent allowed spawning are filled without the roll.
            if (UnityEngine.Random.Range(0f, 1f) <= coinVolumeReference.m_SpawnCurve.Evaluate(sceneElement.Progress) ||
                ( this.coinVolumeReference.m_OverrideSpawnRate && this.coinVolumeReference.m_SpawnByLinkedParent ))
            {
                itemSpawner.GenerateObjects(sceneElement, coinVolumeReference, sceneElement.collectablesContainer.gameObject);
            }
            yield return null;
            i++;
        }

        for (int l = 0; l < SceneDescription.m_LaneCount;)
        {
            if (UnityEngine.Random.Range(0f, 1f) < density)
            {
                GenerateCellContent(sceneElement, l, density);
            }
            yield return null;
            l++;
        }

        yield return null;
    }

    /// <summary>
    /// Coin volume the running coroutine is handling; it is set and read within the same iteration,
    /// before the coroutine yields.
    /// </summary>
    CoinVolume coinVolumeReference;

    void GenerateCellContent(SceneElement sceneElement, int lane, float density)
    {
        // Skips elements with custom content, lanes already filled, and lanes whose center lies
        // inside an accepted obstacle.
        if (sceneElement.m_CustomContent)
            return;
        if (sceneElement.LaneHasContent(lane))
            return;
        foreach (SceneObject so in sceneObjects)
        {
            if (so.Contains( sceneElement.GetLaneCenter(lane)))
                return;
        }

        Crashlytics.Log("GenerateCellContent at " + sceneElement.Progress.ToString() + "m");

        SceneSegment sceneSegment = GetSceneSegmentForDistance((int)sceneElement.Progress);

        int distanceFromSegmentStart = (int)sceneElement.Progress;
        int sectionStart = sceneSegment.segmentStartDistance + sceneSegment.segmentDefinition.Length;
        if (sceneSegment.segmentDefinition.m_Connector != null)
        {
            sectionStart -= (int)(sceneSegment.segmentDefinition.m_Connector.m_CustomLength / 2);
        }

        // Same window as in AddObstacle: the cells left between Progress and the segment end, less
        // half the connector.
        int collectableLookAheadCells = (int)((sectionStart - (float)distanceFromSegmentStart) / SceneDescription.m_CellLength);
        CellContent.ECellContentType contentType = sceneElement.EvaluateCellContentType(sceneSegment.segmentDefinition, sceneElement.Progress, collectableLookAheadCells);

        if (contentType == CellContent.ECellContentType.COLLECTABLE)
        {
            AddCollectable(sceneElement, lane, sceneSegment);
        }
        else if (contentType == CellContent.ECellContentType.OBSTACLE)
        {
            AddObstacle(sceneElement, lane, sceneSegment, density);
        }
    }

    GameObject GetNextSceneElement()
    {
        SceneSegment sceneSegment = GetSceneSegmentForDistance(m_TotalSceneLength);

        if (sceneSegment != null)
        {
            if (sceneSegment.segmentDefinition.m_Connector != null)
            {
                int connectorDistanceToCenter = (int)(sceneSegment.segmentDefinition.m_Connector.m_CustomLength / 2);

                // A connector is used only when the generated length lands exactly on the segment
                // end minus half the connector's custom length, which is 340 in the 200/150/20
                // example; other totals fall through to the default element.
                if (m_TotalSceneLength == sceneSegment.segmentStartDistance + sceneSegment.segmentDefinition.Length - connectorDistanceToCenter)
                {
                    SegmentDefinition nextSection = SceneDescription.SegmentDefinitionFor(sceneSegment.segmentStartDistance + sceneSegment.segmentDefinition.Length + connectorDistanceToCenter);
                    // A non-null sceneSegment means activeSceneSegments is non-empty, so the last
                    // planned segment's definition always replaces the distance lookup.
                    if (activeSceneSegments.Count > 0)
                    {
                        nextSection = activeSceneSegments[activeSceneSegments.Count - 1].segmentDefinition;
                    }

                    if (nextSection != null && nextSection.m_Connector != null)
                    {
                        Crashlytics.Log("Attempting to instantiate: " + nextSection.m_Connector.gameObject.name);
                        return objectPools.sceneElements.Instantiate(nextSection.m_Connector.gameObject);
                    }
                }
            }
        }

        // Default element whenever no connector applies.
        Crashlytics.Log("Attempting to instantiate: " + this.m_DefaultSegment.gameObject.name);
        return objectPools.sceneElements.Instantiate(this.m_DefaultSegment);
    }

    GameObject GetTutorialSceneElement()
    {
        // The tutorial element is a fresh copy, not taken from a pool.
        return Instantiate(m_TutorialSegment);
    }

    public void OnRemoveEnvironment(GameObject gameObject)
    {
        Crashlytics.Log("Attempting to remove, object from pool: " + gameObject.name);
        // If the pool's Destroy returns false, the object is only deactivated.
        if (!objectPools.environments.Destroy(gameObject))
        {
            Crashlytics.Log(gameObject.name + "not removed");
            gameObject.SetActive(false);
        }
    }

    public void OnRemoveSceneObject(GameObject gameObject)
    {
        Crashlytics.Log("Attempting to remove, object from pool: " + gameObject.name);
        objectPools.sceneObjects.Destroy(gameObject);
        // Also dropped from sceneObjects so it no longer blocks overlap and lane-center checks.
        sceneObjects.Remove(gameObject.GetComponent<SceneObject>());
    }

    public void OnRemoveSceneElement(GameObject gameObject)
    {
        Crashlytics.Log("Attempting to remove, object from pool: " + gameObject.name);
        // Same fallback as OnRemoveEnvironment: the object is deactivated when the pool's Destroy
        // returns false.
        if (!objectPools.sceneElements.Destroy(gameObject))
        {
            Crashlytics.Log(gameObject.name + "not removed");
            gameObject.SetActive(false);
        }
    }

    public void CharacterSlowdown()
    {
        if (Balancing.slowDownOnExtraLife)
        {
            // Cuts speed at once: 12 with a 0.5 multiplier becomes 6, and Update then eases it
            // back toward the speed curve.
            m_RunSpeed = m_RunSpeed * Balancing.stumbleSlowDownMultiplier;
        }
    }

    /// <summary>
    /// Set by Rebuild, read by Update's shift test, and cleared at the end of that Update.
    /// </summary>
    private bool rebuildContent;
    /// <summary>
    /// Extra distance past the current run distance within which new elements get no content; it is
    /// set in Start, in Rebuild and when the tutorial is placed.
    /// </summary>
    private float noContentDistanceAfterRebuild = 0f;
    // The element placed without adding its length (the tutorial), so a rebuild does not take it off.
    private SceneElement uncountedElement;
}
