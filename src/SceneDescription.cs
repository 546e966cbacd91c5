/*
 * Scene asset that holds the lane layout and a list of segments. GetLaneOffset centers the lanes
 * around zero, and SegmentDefinitionFor picks a random segment that is valid at a given distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu (fileName="Scene Description File")]
public class SceneDescription : ScriptableObject 
{
	
	public float m_LaneCount;

	public float m_LineWidth;

	public float m_CellLength;

	public Segment[] m_Segments;

	[Serializable]
	public class Segment
	{
		public SegmentDefinition definition;

		[Tooltip("Minimum Distance when this segment will be used.")]
		public int minDistance;
		[Tooltip("Maximum Distance until this segment will be used. 0 = Always possible to be used.")]
		public int maxDistance;
	}

	public Vector3 GetLaneOffset(int lane)
	{
		// Worked example with 3 lanes and width 2: lane 0 gives x = -2, lane 1 gives 0 and lane 2
		// gives +2.
		return Vector3.right*m_LineWidth*(lane - ((m_LaneCount/2.0f) - 0.5f));
	}

	List<Segment> possibleSegments = new List<Segment>();

	public SegmentDefinition SegmentDefinitionFor(float distanceToPlayer)
	{
		possibleSegments.Clear();
		for (int i = m_Segments.Length - 1; i >= 0; i--)
		{
			// A maxDistance of 0 means there is no upper bound; both bounds are inclusive.
			if (m_Segments[i].maxDistance > 0 && distanceToPlayer > m_Segments[i].maxDistance)
				continue;

			if (m_Segments[i].minDistance > distanceToPlayer)
				continue;

			possibleSegments.Add(m_Segments[i]);
		}
		// Picks uniformly among the matches, so at least one segment must match the distance,
		// because the list is indexed directly.
		return possibleSegments[UnityEngine.Random.Range(0, possibleSegments.Count)].definition;
	}
}
