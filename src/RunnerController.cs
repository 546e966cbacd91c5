using System.Collections;
using UnityEngine;

/// <summary>
/// The runner: moves forward at the scene's run speed, changes lanes, jumps, and decides what a hit
/// on an obstacle costs. Lanes are numbered from the left, lane 0 at the smallest x.
/// </summary>
public class RunnerController : MonoBehaviour
{
    [SerializeField]
    private float m_JumpHeight = 1.5f;
    /// <summary>
    /// Sideways speed in units per second while changing lanes.
    /// </summary>
    [SerializeField]
    private float m_LaneChangeSpeed = 12f;
    [SerializeField]
    private ParticleSystem m_CollectParticle;
    [SerializeField]
    private RunnerCameraFollow m_CameraFollow;

    /// <summary>
    /// Requests consumed by the next Update, set by the swipe handlers.
    /// </summary>
    public bool doJump;
    public bool doLaneChange;
    public bool doMoveLeft;
    public bool doMoveRight;

    private Animator m_Animator;
    private int m_CurrentLane;

    private bool m_IsJumping;
    private float m_VerticalVelocity;
    private float m_GroundHeight;

    private int m_StumbleBonus;
    private int m_StockBonus;
    private int m_StumbleCount;

    public float JumpHeight
    {
        get { return m_JumpHeight; }
    }

    public RunnerCameraFollow CameraFollow
    {
        get { return m_CameraFollow; }
    }

    /// <summary>
    /// Project bonuses plus, with the multiple stumble type, one free stumble; each hit survived
    /// uses one up.
    /// </summary>
    private int ExtraLives
    {
        get
        {
            int lives = m_StumbleBonus + m_StockBonus;
            if (SceneManager.Instance.Balancing.stumbleType == Balancing.StumbleType.multiple)
            {
                lives++;
            }
            return lives - m_StumbleCount;
        }
    }

    //=============================================================================
    #region UNITY FUNCTIONS

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        InputController.onSwipeEvent += SwipeInput;
    }

    void OnDisable()
    {
        InputController.onSwipeEvent -= SwipeInput;
    }

    void Start()
    {
        m_CurrentLane = (LaneCount - 1) / 2;
    }

    void Update()
    {
        if (doLaneChange)
        {
            if (doMoveLeft)
            {
                ChangeLane(-1);
            }
            else if (doMoveRight)
            {
                ChangeLane(1);
            }
        }

        if (doJump && !m_IsJumping)
        {
            StartJump();
        }

        doJump = false;
        doLaneChange = false;
        doMoveLeft = false;
        doMoveRight = false;

        Vector3 position = transform.position;
        GameManager.GameState state = GameManager.Instance.gameState;
        if (state == GameManager.GameState.intro || state == GameManager.GameState.tutorial || state == GameManager.GameState.running)
        {
            position.z += SceneManager.Instance.RunSpeed * Time.deltaTime;
            float laneX = SceneManager.Instance.SceneDescription.GetLaneOffset(m_CurrentLane).x;
            position.x = Mathf.MoveTowards(position.x, laneX, m_LaneChangeSpeed * Time.deltaTime);
        }

        if (m_IsJumping)
        {
            // Exact for constant gravity, so the apex is JumpHeight and the arc matches the coin
            // arcs of JumpCurve.
            float dt = Time.deltaTime;
            position.y += m_VerticalVelocity * dt + 0.5f * SceneManager.Gravity * dt * dt;
            m_VerticalVelocity += SceneManager.Gravity * dt;

            if (m_VerticalVelocity < 0f && position.y <= m_GroundHeight)
            {
                position.y = m_GroundHeight;
                m_IsJumping = false;
                m_Animator.CrossFade("Grounded", 0.1f);
            }
        }

        transform.position = position;
    }

    void OnTriggerEnter(Collider other)
    {
        if (GameManager.Instance.gameState == GameManager.GameState.finished)
        {
            return;
        }

        if (other.GetComponentInParent<Obstacle>() == null)
        {
            return;
        }

        GameManager.Instance.m_CollisionUIReference.StartFlash();

        if (ExtraLives > 0)
        {
            Stumble();
        }
        else
        {
            GameManager.Instance.gameState = GameManager.GameState.finished;
            StartCoroutine(FinishRun());
        }
    }

    #endregion

    //=============================================================================
    #region PUBLIC FUNCTIONS

    public void addStumbleBonus(int bonus)
    {
        m_StumbleBonus += bonus;
    }

    public void addStockBonus(int bonus)
    {
        m_StockBonus += bonus;
    }

    /// <summary>
    /// The element whose z range holds the runner; null between or beyond the built elements.
    /// </summary>
    public SceneElement GetCurrentSceneElement()
    {
        float z = transform.position.z;
        foreach (SceneElement element in SceneManager.Instance.sceneElements)
        {
            if (element.ElementStart.z <= z && z < element.ElementEnd.z)
            {
                return element;
            }
        }
        return null;
    }

    public void ActivateCollectableParticle()
    {
        m_CollectParticle.Play();
    }

    #endregion

    private int LaneCount
    {
        get { return (int)SceneManager.Instance.SceneDescription.m_LaneCount; }
    }

    /// <summary>
    /// In the tutorial GameManager sets the requests itself, only for the expected swipe, so swipes
    /// count here only while running.
    /// </summary>
    private void SwipeInput(InputController.SwipeDirection direction)
    {
        if (GameManager.Instance.gameState != GameManager.GameState.running)
        {
            return;
        }

        if (direction == InputController.SwipeDirection.left)
        {
            doLaneChange = true;
            doMoveLeft = true;
        }
        else if (direction == InputController.SwipeDirection.right)
        {
            doLaneChange = true;
            doMoveRight = true;
        }
        else if (direction == InputController.SwipeDirection.up)
        {
            doJump = true;
        }
    }

    private void ChangeLane(int step)
    {
        m_CurrentLane = Mathf.Clamp(m_CurrentLane + step, 0, LaneCount - 1);
    }

    private void StartJump()
    {
        m_IsJumping = true;
        m_GroundHeight = transform.position.y;
        m_VerticalVelocity = Mathf.Sqrt(2 * JumpHeight * -SceneManager.Gravity);
        m_Animator.CrossFade("Jump", 0.1f);
    }

    private void Stumble()
    {
        m_StumbleCount++;
        m_Animator.CrossFade("Stumble", 0.1f);
        SceneManager.Instance.CharacterSlowdown();
        SceneManager.Instance.Rebuild(SceneManager.Instance.Balancing.m_NoContentAfterCollision);
    }

    private IEnumerator FinishRun()
    {
        yield return new WaitForSeconds(SceneManager.Instance.Balancing.runFinishedWaitTime);
        GameManager.Instance.EndGame();
    }
}
