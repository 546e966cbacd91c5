using UnityEngine;

[System.Serializable]
public class JumpCurve 
{
	/// <summary>
	/// The velocity along the z axis.
	/// </summary>
	private float velocity;

	/// <summary>
	/// The vertical velocity.
	/// </summary>
	private float v0;

	/// <summary>
	/// The jump point in time.
	/// </summary>
	private float t;

	/// <summary>
	/// The maximum reach along the z axis.
	/// </summary>
	private float sMax;

	/// <summary>
	/// Half of gravity.
	/// </summary>
	private float halfGravity;

	/// <summary>
	/// The curve length.
	/// </summary>
	public float curveLength;

	/// <summary>
	/// The curve offset, so that the jump point is exactly on the z=0 line.
	/// <para>e.g. if the point's z should correspond to the scene object's position.</para>
	/// <para>Example:</para>
	/// <para>Generate a jump to a segment's end, then calculate the jump's singlepoints.</para>
	/// <para>Any modifications of the singlepoint's positions have to be scaled along the negative z-axis, using this offset variable.</para>
	/// </summary>
	public float curveOffset;

	/// <summary>
	/// Initializes a new instance of the <see cref="JumpCurve"/> class.
	/// </summary>
	/// <param name="velocity">Velocity.</param>
	/// <param name="height">Height.</param>
	public JumpCurve(float velocity, float height)
	{
		this.velocity = velocity;
		// Launch speed from h = v0² / (2g); Gravity must be negative. E.g. height 2 and Gravity
		// -9.81 give v0 ≈ 6.26.
		this.v0 = Mathf.Sqrt(height*2*-SceneManager.Gravity);
		// Time to land back at take-off height, ≈ 1.28 s for the example.
		this.t = 2*v0/-SceneManager.Gravity;
		// Horizontal reach at constant speed: velocity 10 gives ≈ 12.8.
		this.sMax = velocity*t;
		this.halfGravity = SceneManager.Gravity/2.0f;
		// Half the reach, so the apex sits at z = 0.
		this.curveOffset = sMax/2;
		this.curveLength = ApproxJumpCurveLength();
	}

	/// <summary>
	/// Sums the distances between vectors in a dynamic list.
	/// </summary>
	/// <returns>The jump curve length.</returns>
	private float ApproxJumpCurveLength()
	{
		Vector3[] positions = new Vector3[0];
		float length = 0;
		// About 20 chords: sMax / 20 with multiplier 1 gives 20 steps and 21 points.
		GeneratePoints((this.sMax / 20), 1, ref positions);
		for (int i = 0; i < positions.Length - 1; i++)
		{
			length += Vector3.Distance(positions[i], positions[i + 1]);
		}
		return length;
	}

	/// <summary>
	/// Generates the points.
	/// </summary>
	/// <param name="interval">Interval.</param>
	public void GeneratePoints(float interval, float coinMultiplier, ref Vector3[] outPositions)
	{		
		// Too small an interval leaves outPositions as it was.
		if (interval < Mathf.Epsilon) return;

		// Rounds the step count to nearest, then scales it by coinMultiplier and truncates.
		int numberOfPoints = (int)((sMax/interval + 0.5f) * coinMultiplier);
		if (numberOfPoints < 0) return;
		// An even count puts the middle point exactly at half the flight time, on the apex.
		if (numberOfPoints % 2 == 1) numberOfPoints += 1;
		outPositions = new Vector3[numberOfPoints+1];

		float t = 0;
		float height = v0*t + halfGravity*t*t;
		// The arc runs from z = -sMax/2 to +sMax/2, with heights relative to take-off.
		Vector3 point = -Vector3.forward * sMax / 2 + Vector3.forward*velocity*t + Vector3.up * height;
		outPositions[0] = point;
		float nextT = 0f;
		float nextH = 0f;
		Vector3 nextPoint = Vector3.zero;
		for (int i = 0; i < numberOfPoints; i++)
		{
			// Even time steps from 0 to the full flight time; the local t shadows the field.
			nextT = ((i + 1) * this.t / numberOfPoints);
			nextH = v0 * nextT + halfGravity * nextT * nextT;
			nextPoint = -Vector3.forward * sMax / 2
				+ Vector3.forward * velocity * nextT
				+ Vector3.up * nextH;
			outPositions[i+1] = nextPoint;

			t = nextT;
			height = nextH;
			point = nextPoint;

		}
	}


}
