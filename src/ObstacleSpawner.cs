/*
 * Places one obstacle per call at the middle of a lane in a scene element, taking the instance
 * from the scene manager's object pool. The obstacle is rotated to face along the element's
 * forward axis, parented to obstaclesContainer and recorded in sceneObjects for later cleanup. It
 * is returned inactive, so the caller controls when it appears.
 */
using UnityEngine;
using Fabric.Crashlytics;

public class ObstacleSpawner : MonoBehaviour
{
		[Range(20.0f, 60.0f)]
		public float curveScale;
		public AnimationCurve globalObstacleRatio;

		[Range(0.0f, 1.0f)]
		public float spawnRatio;

		private SceneManager sceneManager;
		
		// Use this for initialization
		void Start ()
		{
				sceneManager = GetComponent<SceneManager> ();
		}

		public GameObject GenerateObjects (SceneElement element, int lane, GameObject obstaclePrefab)
		{
				Vector3 sceneDirection = element.transform.forward;
				Vector3 laneOffset = SceneManager.Instance.SceneDescription.GetLaneOffset (lane);
				// Element.Length is rounded and honours m_CustomLength, unlike the cell length the
				// coin spawner uses.
				float sceneLength = element.Length;

				GameObject spObstacle = GetPooledObstacle(obstaclePrefab);
				
				spObstacle.transform.parent = element.obstaclesContainer;
				
				Quaternion quaternion = Quaternion.LookRotation (sceneDirection);
				spObstacle.transform.localRotation = quaternion;

				spObstacle.transform.position = element.ElementStart + sceneDirection * 0.5f * sceneLength + laneOffset;
				// Left inactive on purpose; the caller must call SetActive(true) itself.
				spObstacle.gameObject.SetActive (false);
				element.sceneObjects.Add (spObstacle);
	
				return spObstacle;
		}
		
		private GameObject GetPooledObstacle(GameObject prefab)
		{   
			Crashlytics.Log("Attempting to instantiate: " + prefab.name);
			return sceneManager.objectPools.sceneObjects.Instantiate(prefab);
		}

}
