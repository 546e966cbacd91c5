/*
 * A track section centred on its transform. It exposes its length and its start and end points
 * along its forward axis, tracks which lanes already hold content, and lists every pooled object
 * spawned into it. Spawners append to sceneObjects; OnSectionRemoved runs Cleanup, which
 * deactivates each object, reports it to SceneManager and clears both collections. Content is
 * picked by weighted random choice: each obstacle's spawn curve, evaluated at scene progress,
 * gives its weight, and obstacles whose prefab extent y exceeds maxLength are left out.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneElement : MonoBehaviour
{
		public Transform obstaclesContainer;
		public Transform collectablesContainer;
	
		public bool     m_CustomContent = false;
		public float    m_CustomLength = 0f;
	
		[HideInInspector]
		public List<GameObject> sceneObjects = new List<GameObject> ();

		/// <summary>
		/// Lets placement code check whether a lane is already taken before adding more; only
		/// Cleanup empties it.
		/// </summary>
		private HashSet<int> lanesWithContent = new HashSet<int>();

		private float			_progress;

		private CoinVolume[] _coinVolumes;

		public Vector3 ElementStart
	{
			get {
					// The transform sits at the centre, so with Length 10 the start lies 5 units
					// back along forward.
					return transform.position - transform.forward * (float)Length / 2;
			}
	}
	

		public Vector3 ElementEnd
	{
			get {
					return transform.position + transform.forward * (float)Length / 2;
			}
	}

		public int Length
		{
			get {
				// Rounds to the nearest integer: a custom length of 7.6 gives 8, and 0 means "use
				// the shared cell length".
				return (int)((m_CustomLength != 0f ? m_CustomLength : SceneManager.Instance.SceneDescription.m_CellLength) + 0.5f);
			}
		}

		public float Progress
		{
			get {
				return _progress;
			}
			set {
				_progress = value;	
			}
		}

		public CoinVolume[] CoinVolumes
		{
			get {
				return _coinVolumes;
			}
		}

		public bool LaneHasContent(int lane)
		{
			return lanesWithContent.Contains(lane);
		}

		public void AddContentForLane(int lane)
		{
			lanesWithContent.Add(lane);
		}
		
		public Vector3 GetLaneCenter(int lane)
		{
			return this.transform.position + SceneManager.Instance.SceneDescription.GetLaneOffset(lane);
		}

		void Awake()
		{
			// Cached once in Awake; Start fills it again only if it is still null.
			_coinVolumes = GetComponentsInChildren<CoinVolume>();
		}

		void Start ()
		{
			if (_coinVolumes == null)
			{
				_coinVolumes = GetComponentsInChildren<CoinVolume>();
			}
		}

		//------Scene Coins/Obstacles Generation
		
		public CellContent.ECellContentType EvaluateCellContentType (SegmentDefinition segmentDef, float sceneProgress, float maxLength)
		{
				float sum = 0.0f;	

				if (segmentDef == null) return CellContent.ECellContentType.EMPTY;

				for (int i = 0; i < segmentDef.m_ObstacleDatas.Length; i++) {

						if(segmentDef.m_ObstacleDatas[i] == null || segmentDef.m_ObstacleDatas[i].m_ObstaclePrefab == null) {
						continue;
						}
					
						if(segmentDef.m_ObstacleDatas[i].m_ObstaclePrefab.m_Extends.y <= maxLength) {
						sum += segmentDef.m_ObstacleDatas[i].m_SpawnCurve.Evaluate(sceneProgress);
						}
					
				}

				// The collectable weight is added last, so its band sits above all obstacle bands.
				sum += segmentDef.m_CollectableData.m_SpawnCurve.Evaluate(sceneProgress);
		
				// Example: eligible obstacle weights 1 and 2 and a collectable weight of 1 give a
				// sum of 4. A draw below 1 or below 3 returns OBSTACLE, a draw below 4 returns
				// COLLECTABLE, and a draw of exactly 4 falls through to EMPTY. All-zero weights
				// give a sum of 0, and the result is EMPTY.
				float random = Random.Range(0.0f, sum);
				
				float curSum = 0.0f;
				for (int i = 0; i < segmentDef.m_ObstacleDatas.Length; i++)
				{
						// Repeats the first loop's filters so the running sum matches the bands
						// that made up the total.
						if (segmentDef.m_ObstacleDatas [i] == null || segmentDef.m_ObstacleDatas [i].m_ObstaclePrefab == null
							|| segmentDef.m_ObstacleDatas [i].m_ObstaclePrefab.m_Extends.y > maxLength) {
								continue;
						}
						curSum += segmentDef.m_ObstacleDatas [i].m_SpawnCurve.Evaluate (sceneProgress);
						if (random < curSum) {								
								return CellContent.ECellContentType.OBSTACLE;
						}
				}
				curSum += segmentDef.m_CollectableData.m_SpawnCurve.Evaluate(sceneProgress);
				if (random < curSum) {								
						return CellContent.ECellContentType.COLLECTABLE;
				}
				
				return CellContent.ECellContentType.EMPTY;
		}
		
		public CellContent GetCollectableCellContent(SegmentDefinition segmentDef, float sceneProgress)
		{
				return new CellContent(segmentDef.m_CollectableData);
		}
		
		public CellContent GetObstacleCellContent(SceneManager.SceneSegment sceneSegment, float sceneProgress, float maxLength)
		{
				float sum=0.0f;
				SegmentDefinition segmentDef = sceneSegment.segmentDefinition;
				for (int i = 0; i < segmentDef.m_ObstacleDatas.Length; i++) {
		
					if(segmentDef.m_ObstacleDatas[i] == null || segmentDef.m_ObstacleDatas[i].m_ObstaclePrefab == null) {
					continue;
					}
					
					if(segmentDef.m_ObstacleDatas[i].m_ObstaclePrefab.m_Extends.y <= maxLength) {
						sum += segmentDef.m_ObstacleDatas[i].m_SpawnCurve.Evaluate(sceneProgress);
					}
				}
				
				// Only obstacles fitting within maxLength count toward the total; the collectable
				// weight is not part of this pick.
				float random = Random.Range(0.0f, sum);
			
				float curSum = 0.0f;
				for (int i = 0; i < segmentDef.m_ObstacleDatas.Length; i++) {
						if (segmentDef.m_ObstacleDatas [i] == null || segmentDef.m_ObstacleDatas [i].m_ObstaclePrefab == null) {
								continue;
						}
			
						if (segmentDef.m_ObstacleDatas [i].m_ObstaclePrefab.m_Extends.y <= maxLength) {
								curSum += segmentDef.m_ObstacleDatas [i].m_SpawnCurve.Evaluate (sceneProgress);
							
								// Uses <= here, unlike the strict < above, so a draw equal to the
								// total still selects the last eligible obstacle. With a total of
								// 0, the first eligible obstacle is returned even though its
								// weight is 0.
								if (random <= curSum) {
										return new CellContent (segmentDef.m_ObstacleDatas [i]);
								}
						}
				}
				
				// Reached only when no obstacle passes the filters; yields a default CellContent.
				return new CellContent();
		}

		public void Cleanup(SceneManager levelGenerator)
		{

				for(int i = 0; i < sceneObjects.Count; i++) {
						if(sceneObjects[i] == null) {
						Debug.Break();
						}
						// Each object is deactivated before SceneManager is told about it; both
						// lists are then cleared so the element can be filled again.
						sceneObjects[i].SetActive(false);
						levelGenerator.OnRemoveSceneObject(sceneObjects[i]);
				}
				
				sceneObjects.Clear();
				lanesWithContent.Clear();
		}
		
		public void OnSectionAdded(SceneManager sceneManager)
		{
				// Only sceneObjects is cleared here; lanesWithContent is left as Cleanup left it.
				sceneObjects.Clear();
				
				this.gameObject.SetActive(true);
				

		}
		
		public void OnSectionRemoved(SceneManager levelGenerator, bool reuse)
		{
	    
				// Releases the spawned objects before the element itself is handed back to
				// SceneManager.
				Cleanup(levelGenerator);

				levelGenerator.OnRemoveSceneElement(this.gameObject);
		}
}
