/*
 * Moves a door between closed and opened by evaluating m_MovementCurve against elapsed time. Open
 * and Close record the wanted state and start a move only when the door is resting in the opposite
 * state. Update drives the move, and when the curve reaches 1 it settles the new resting position
 * and state, then starts the opposite move if the wanted state changed in the meantime.
 */
using UnityEngine;

public class Door : MonoBehaviour {

    public AudioClip m_DoorSoundOpen;
    public AudioClip m_DoorSoundClose;

    private enum EDoorState
    {
        CLOSED = 0,
        OPENED,
        OPENING,
        CLOSING
    }
    public enum EDoorMode
    {
        SLIDE = 0,
        SWING
    }

    public EDoorMode m_DoorMode;
    public float m_SlideDistance;
    public float m_SwingAngleY;
    public float m_DoorSpeed = 1;
    public AnimationCurve m_MovementCurve;


    private EDoorState m_DoorState;
    private Vector3 initialPosition;
    private bool doorIsMoving;
    private bool m_WantOpen;
    private float doorChangeStarted;
	// Use this for initialization
	void Start () {
        initialPosition = this.transform.position;
        doorIsMoving = false;
	}
	
	// Update is called once per frame
	void Update () {

        if (doorIsMoving)
        {
            // Speed scales curve time, so with m_DoorSpeed 2 the curve time reaches 1 after half a
            // second.
            float curveTime = (Time.time - doorChangeStarted) * m_DoorSpeed;
            float curveValue = m_MovementCurve.Evaluate(curveTime);
            if (m_DoorMode == EDoorMode.SLIDE)
            {
                // Only SLIDE mode changes the position, along world right. The offset is positive
                // while opening and negative while closing, measured from the position at the
                // start of the move.
                this.transform.position = initialPosition + Vector3.right * m_SlideDistance * curveValue * (m_DoorState == EDoorState.OPENING ? 1 : -1);
            }
            // The move ends only when the curve evaluates to at least 1, so a curve whose values
            // stay below 1 keeps the door moving.
            if (curveValue >= 1)
            {
                doorIsMoving = false;
                // The reached position becomes the base for the next move, so closing slides back
                // by m_SlideDistance from the opened spot.
                initialPosition = this.transform.position;
                m_DoorState = m_DoorState == EDoorState.OPENING ? EDoorState.OPENED : EDoorState.CLOSED;
                // A request made while the door was moving the other way is carried out now.
                if (m_DoorState == EDoorState.OPENED && !m_WantOpen)
                    Close();
                else if (m_DoorState == EDoorState.CLOSED && m_WantOpen)
                    Open();
            }
        }


	}

    public void Open()
    {
        // The wish is kept even while the door is moving, and Update acts on it when the current
        // move ends.
        m_WantOpen = true;
        if (m_DoorState == EDoorState.CLOSED)
        {
            if (m_DoorSoundOpen != null)
                SoundManager.Instance.PlaySound(m_DoorSoundOpen);
            m_DoorState = EDoorState.OPENING;
            doorChangeStarted = Time.time;
            doorIsMoving = true;
        }
    }

    public void Close()
    {
        m_WantOpen = false;
        if (m_DoorState == EDoorState.OPENED)
        {
            if (m_DoorSoundClose != null)
                SoundManager.Instance.PlaySound(m_DoorSoundClose);
            m_DoorState = EDoorState.CLOSING;
            doorChangeStarted = Time.time;
            doorIsMoving = true;
        }
    }
}
