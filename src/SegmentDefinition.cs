using UnityEngine;
using System;

/// <summary>
/// One track segment; SceneDescription picks these by distance to the player.
/// </summary>
[CreateAssetMenu (fileName="Segment Definition File")]
public class SegmentDefinition : ScriptableObject 
{

	[Tooltip("Length of this segment")]
	public int Length;

	public GameObject[] m_Environments;

	[Serializable]
	public class CollectableData
	{
		public AnimationCurve m_SpawnCurve;

		public bool m_SpawnCoins;

		[Range(0, 100)]
		public float m_SpecialItemSpawnChance;
	}

	public CollectableData m_CollectableData;

	[Serializable]
	public class ObstacleData
	{
		public AnimationCurve m_SpawnCurve;
		public SceneObject m_ObstaclePrefab;
	}
	/// <summary>
	/// Each entry pairs a spawn curve with the obstacle prefab it places.
	/// </summary>
	public ObstacleData[] m_ObstacleDatas;

	/// <summary>
	/// This prefab is dynamically added to the end of the segment.
	/// It's used to connect an other segment to this defintion.
	/// </summary>
	public SceneElement m_Connector;


    public AnimationCurve m_Density;

	[Serializable]
	public class ContentData 
	{
		public AnimationCurve m_SpawnCurve;
		public ObstacleData[] contentObstacles; 
		public CollectableData contentCollectable;
	}
}
