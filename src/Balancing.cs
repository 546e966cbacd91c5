using UnityEngine;

/// <summary>
/// Tuning values for the run. Range attributes limit only Inspector input, not values assigned from
/// code.
/// </summary>
[CreateAssetMenu(fileName="Balancing File")]
public class Balancing : ScriptableObject
{
	[Tooltip ("x = Time in Seconds, y = speed")]
	public AnimationCurve speedCurve;

	/// <summary>
	/// The coin interval.
	/// </summary>
	[SerializeField]
	private float m_CoinInterval = 1.0f;

	/// <summary>
	/// Gets the coin interval.
	/// </summary>
	/// <returns>The coin interval.</returns>
	public float CoinInterval { get { return m_CoinInterval; } }

	/// <summary>
	/// The m_ points per meter.
	/// </summary>
    public int m_PointsPerMeter = 10;

    /// <summary>
    /// The m_ points per coin.
    /// </summary>
    public int m_PointsPerCoin = 100;

	/// <summary>
	/// The m_ points per resource.
	/// </summary>
    public int m_PointsPerResource = 10;

	/// <summary>
	/// The m_ no content after collision.
	/// </summary>
    [Tooltip("Skip content generation after a collision for x meters.")]
	[Range(10, 100)]
	public int m_NoContentAfterCollision = 50;

	/// <summary>
	/// The m_ no content after start.
	/// </summary>
	[Range(10, 50)]
	[Tooltip("Skip content generation at start for x meters.")]
	public int m_NoContentAfterStart = 20;

	/// <summary>
	/// The m_ no content after tutorial.
	/// </summary>
	[Range(10,50)]
	[Tooltip("Skip content generation after tutorial for x meters.")]
	public int m_NoContentAfterTutorial = 20;
	/// <summary>
	/// Slows down slightly when falling below extra life
	/// </summary>
	public bool slowDownOnExtraLife;
	public enum StumbleType
	{
		once,
		multiple
	}
	/// <summary>
	/// This tooltip applies to stumbleType; the blank line does not detach the attribute.
	/// </summary>
	[Tooltip("Type of stumbling mechanic.")]

	public StumbleType stumbleType;
	/// <summary>
	/// The acceleration in m/s per second.
	/// </summary>
	[Tooltip("Acceleration of the Character per second.")] [Range(0,10)]
	public float acceleration = 5.0f;


	/// <summary>
	/// No Range here, so any value can be set in the Inspector.
	/// </summary>
	public float stumbleSlowDownMultiplier;
	// developer and debug options
	[Header("Debug Options")]
	public bool enableCollisions;
	[Range(0,5000)]
	public int initialDistance = 0;

	[Tooltip("Pitching relative to players maxSpeed. x = speed, y = pitch")]
	public AnimationCurve pitchCurve;
	public float runFinishedWaitTime;
}
