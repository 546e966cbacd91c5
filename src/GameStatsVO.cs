using UnityEngine;

[System.Serializable]
public class GameStatsVO
{

    /// <summary>
    /// The _points.
    /// </summary>
    private System.Single points;

	/// <summary>
	/// The points base. Used for final calculatins.
	/// </summary>
    private System.Single pointsBase;

	/// <summary>
	/// Truncates toward zero; fractions from AddPoints keep adding up in the float, e.g. 0.4 added
	/// three times stores 1.2 and reads as 1.
	/// </summary>
	public int Points
    {
		get
		{ 
			return (int)points; 
		}
        set
        {
            this.points = value;
        }
    }
	/// <summary>
	/// Gets or sets the points base.
	/// </summary>
	/// <value>The points base.</value>
	public int PointsBase
	{
		get
		{ 
			return (int)pointsBase; 
		}
		set
		{
			this.pointsBase = value;
		}
	}

	/// <summary>
	/// The distance.
	/// </summary>
    public float distance;

	/// <summary>
	/// The coins.
	/// </summary>
    public float coins;

	/// <summary>
	/// The tools.
	/// </summary>
    public float tools;

	/// <summary>
	/// The supplies.
	/// </summary>
	public float supplies;

	/// <summary>
	/// The decorations.
	/// </summary>
	public float decorations;
		

	/// <summary>
	/// Reset this instance.
	/// </summary>
    public void Reset()
    {
        points = 0.0f;
		pointsBase = 0.0f;
        distance = 0.0f;
        coins = 0.0f;
        tools = 0.0f;
		supplies = 0.0f;
		decorations = 0.0f;
    }

	/// <summary>
	/// Adds the points.
	/// </summary>
	/// <param name="points">Points.</param>
	public void AddPoints(float points)
	{
		this.AddPoints(points, false);
	}
	/// <summary>
	/// Adds the points.
	/// </summary>
	/// <param name="points">Points.</param>
	/// <param name="totalOnly">If set to <c>true</c> total only.</param>
	public void AddPoints(float points, bool totalOnly)
	{
		// With totalOnly set, points grows but pointsBase does not, so pointsBase never exceeds
		// points while added values are non-negative.
		this.points += points;
		// add to our base, too. If we dont want things like powerups to influence
		// our total score.
		if (!totalOnly)
		{
			this.pointsBase += points;
		}
	}
}
