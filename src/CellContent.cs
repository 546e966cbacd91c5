using UnityEngine;

/// <summary>
/// One cell holds nothing, a collectable or an obstacle. The constructor used fixes ContentType for
/// good, and the accessor for the other kind returns null.
/// </summary>
public class CellContent
{
	/// <summary>
	/// The type of this instance we need to know, because we only have
	/// one class (and not one class for Obstacles and one for Collectables).
	/// </summary>
	private ECellContentType contentType;
	/// <summary>
	/// The type of the cell content.
	/// </summary>
	public enum ECellContentType
	{
		EMPTY,
		COLLECTABLE,
		OBSTACLE
	}
	/// <summary>
	/// The collectable.
	/// </summary>
	private SegmentDefinition.CollectableData collectable;
	/// <summary>
	/// The obstacle.
	/// </summary>
	private SegmentDefinition.ObstacleData obstacle;


	/// <summary>
	/// Initializes a new instance of the <see cref="CellContent"/> class.
	/// </summary>
	public CellContent()
	{
		this.contentType = ECellContentType.EMPTY;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="CellContent"/> class.
	/// </summary>
	/// <param name="collectable">Collectable.</param>
	public CellContent(SegmentDefinition.CollectableData collectable)
	{
		// The type is set only in constructors; there is no setter.
		this.contentType = ECellContentType.COLLECTABLE;

		this.collectable = collectable;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="CellContent"/> class.
	/// </summary>
	/// <param name="obstacle">Obstacle.</param>
	public CellContent(SegmentDefinition.ObstacleData obstacle)
	{
		this.contentType = ECellContentType.OBSTACLE;

		this.obstacle = obstacle;
	}

	/// <summary>
	/// Gets the type of the content.
	/// </summary>
	/// <value>The type of the content.</value>
	public ECellContentType ContentType { get { return this.contentType; } }
	/// <summary>
	/// Gets the collectable.
	/// </summary>
	/// <value>The collectable.</value>
	public SegmentDefinition.CollectableData Collectable { get { return this.collectable; } }
	/// <summary>
	/// Gets the obstacle.
	/// </summary>
	/// <value>The obstacle.</value>
	public SegmentDefinition.ObstacleData Obstacle { get { return this.obstacle; } }
}
