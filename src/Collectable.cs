/*
 * Handles a pickup that something touches. It awards points and resources to the game stats, plays
 * a cycling collect sound, then shrinks and deactivates itself. Start creates an optional collect
 * effect as a child and caches a FollowTarget. OnTriggerEnter does the scoring and starts the
 * StartRemove coroutine, whose isCollecting flag blocks repeat triggers until OnEnable clears it.
 * OnEnable restores the inherited initial scale and re-activates the highlight and effect objects,
 * so a deactivated pickup returns to its starting state when enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;


public class Collectable : SceneObject {

    public EItemType type;

    public AnimationCurve scaleOnRemove;
    public Transform scaleTarget;

    public float removeDuration = 0.5f;

    public Transform m_HighlightTransform;
    public GameObject m_collectEffectPrefab;

    private Transform m_collectEffectTransform;

    public AudioClip[] m_SfxOnCollect;

	public float m_PitchValue = 0.025f;
	public AnimationCurve m_PitchCurve;
    private bool isCollecting;
    private FollowTarget followTarget;
    /// <summary>
    /// Shared by all collectables: the last clip index played for each item type, so consecutive
    /// pickups of one type step through the clips.
    /// </summary>
    private static Dictionary<EItemType, int> lastSfxIndex = new Dictionary<EItemType, int>();
	private static float pitch = 1;
	private static float timeLastCoinCollected = float.MaxValue;

    public enum EItemType
    {
        COIN,
        TOOL,
        SUPPLY,
        DECORATION
    }

    void Start()
    {
        if (scaleTarget == null)
            scaleTarget = this.transform;
		if (m_collectEffectPrefab != null) {
			// The effect is parented to this pickup, so it moves with it.
			m_collectEffectTransform = (Instantiate (m_collectEffectPrefab, transform.position, transform.rotation) as GameObject).transform;
			m_collectEffectTransform.parent = transform;
		}
        followTarget = GetComponent<FollowTarget>();
    }

    void OnEnable()
    {
        // Runs again on each re-enable, undoing StartRemove's shrink and deactivations.
        if (scaleTarget != null)
            scaleTarget.localScale = m_InitialScale;
        isCollecting = false;
        if(m_HighlightTransform != null)
            m_HighlightTransform.gameObject.SetActive(true);
        if (m_collectEffectTransform != null)
            m_collectEffectTransform.gameObject.SetActive(true);
    }

    void Update()
    {
        // The collider follows the balancing switch every frame, so collisions can be toggled
        // while running.
        GetComponent<Collider>().enabled = SceneManager.Instance.Balancing.enableCollisions;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (isCollecting) return;

        if (followTarget != null)
        {
            // The pickup's FollowTarget, if it has one, is pointed at whatever entered the
            // trigger, and StartRemove then enables it.
            followTarget.target = collider.transform;
        }
        
        if (type == EItemType.COIN)
        {
            // Coin points are m_PointsPerCoin scaled by one plus the Coin bonus, so a bonus of 1
            // doubles them.
            GameManager.Instance.gameStatsVO.AddPoints(SceneManager.Instance.Balancing.m_PointsPerCoin * (1+ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Coin)),true);
            GameManager.Instance.gameStatsVO.coins++;
        }
        else if (type == EItemType.TOOL || type == EItemType.SUPPLY || type == EItemType.DECORATION)
        {
            GameManager.Instance.gameStatsVO.AddPoints(SceneManager.Instance.Balancing.m_PointsPerResource * (1+ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Material)),true);

            // After the tutorial, each resource pickup adds one plus the Material bonus. Before
            // it, each pickup adds the full cost of the first project definition in that resource.
            if (GameManager.Instance.tutorialHasBeenCompleted)
            {
                if (type == EItemType.TOOL)
                {
                    GameManager.Instance.gameStatsVO.tools += 1 + ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Material);
                }
                else if (type == EItemType.SUPPLY)
                {
                    GameManager.Instance.gameStatsVO.supplies += 1 + ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Material);
                }
                else if (type == EItemType.DECORATION)
                {
                    GameManager.Instance.gameStatsVO.decorations += 1 + ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Material);
                }
            }
            else
            {
                if (type == EItemType.TOOL)
                {
                    GameManager.Instance.gameStatsVO.tools += ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions[0].Cost.tools;
                }
                else if (type == EItemType.SUPPLY)
                {
                    GameManager.Instance.gameStatsVO.supplies += ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions[0].Cost.supplies;
                }
                else if (type == EItemType.DECORATION)
                {
                    GameManager.Instance.gameStatsVO.decorations += ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions[0].Cost.decorations;
                }
            }
        }

        if (m_SfxOnCollect.Length > 0)
        {
            if (lastSfxIndex.ContainsKey(type))
            {
                // The index wraps by this pickup's clip count, so with 3 clips, successive pickups
                // of a type play clips 0, 1, 2, 0.
                lastSfxIndex[type] = (lastSfxIndex[type] + 1) % m_SfxOnCollect.Length;
            }
            else
            {
                lastSfxIndex[type] = 0;
            }
			AudioSource source = SoundManager.Instance.PlaySound(m_SfxOnCollect[lastSfxIndex[type]]);
			if (source != null && type == Collectable.EItemType.COIN) {
				// Coin sounds are played at a quarter of full volume.
				source.volume = 0.25f;
			}

        }

        if (!isCollecting)
        {
            StartCoroutine(StartRemove());
        }
    }

    /// <summary>
    /// Animates the pickup away over removeDuration, then clears its helpers and deactivates the
    /// GameObject.
    /// </summary>
    private IEnumerator StartRemove()
    {
        isCollecting = true;
        
        if (followTarget != null)
        {
            followTarget.enabled = true;
        }

        if(m_HighlightTransform != null)
            m_HighlightTransform.gameObject.SetActive(true);

		if (m_collectEffectTransform != null) {
			SceneManager.Instance.playableCharacter.ActivateCollectableParticle();
		}

        // A curve with one key or none means no animation. The pickup vanishes at once and the
        // coroutine just waits out removeDuration.
        if (scaleOnRemove.length > 1)
        {
            this.scaleTarget.gameObject.SetActive(true);
            float startRemove = Time.time;
            float scaleValue = 1;
            while(Time.time < startRemove + removeDuration)
            {
                // Normalised time from 0 to 1 picks the scale factor. At half of removeDuration,
                // the curve is read at 0.5.
                scaleValue = scaleOnRemove.Evaluate((Time.time - startRemove) / removeDuration);
                scaleTarget.localScale = m_InitialScale * scaleValue;
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            scaleTarget.localScale = Vector3.zero;

            yield return new WaitForSeconds(removeDuration);
        }

        if (m_HighlightTransform != null)
            m_HighlightTransform.gameObject.SetActive(false);
        
        if (m_collectEffectTransform != null)
        {
            m_collectEffectTransform.gameObject.SetActive(false);
        }

        if (followTarget != null)
        {
            // FollowTarget is detached and disabled so it stops tracking the collector once the
            // pickup is gone.
            followTarget.target = null;
            followTarget.enabled = false;
        }
        
        this.gameObject.SetActive(false);
    }




}
