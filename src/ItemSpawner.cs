/*
 * Places collectables (coins and randomly chosen special items) into a scene element. Each
 * instance is taken from the scene manager's object pool, parented under the element's
 * collectables container, positioned, activated and added to the element's sceneObjects list,
 * which SceneElement.Cleanup later walks. One overload fills a single lane: it either places one
 * special item, with a chance of specialRate percent, or optionally places a row of evenly spaced
 * coins. The other overload lets a CoinVolume decide the layout. Start must run before generation,
 * because the pool is reached through the SceneManager cached there.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric.Crashlytics;

public class ItemSpawner : MonoBehaviour
{

	public GameObject m_CoinPrefab;	
	public GameObject[] m_SpecialPrefabs;
	
	public float   m_VerticalOffset = 0.6f;
	
	/// <summary>
	/// Filled by CoinVolume.GenerateObjects and reused across calls instead of being allocated per
	/// call.
	/// </summary>
	private List<CoinVolume.CollectableData> collectableData = new List<CoinVolume.CollectableData>();
	private SceneManager sceneManager;
	private GameObject goReference;

// Use this for initialization
	void Start ()
	{
		sceneManager = GetComponent<SceneManager>();
	}

	public void GenerateObjects(SceneElement sceneElement, int lane, bool placeCoins, float specialRate)
	{
		// World forward rather than the element's own forward, so lane placement here ignores the
		// element's rotation.
		Vector3 sceneDirection = Vector3.forward;
		Vector3 laneOffset = SceneManager.Instance.SceneDescription.GetLaneOffset(lane);
		// Uses the shared cell length, not SceneElement.Length, so a custom element length has no
		// effect on coin spacing.
		float sceneLength = SceneManager.Instance.SceneDescription.m_CellLength;

		GameObject coin = null;

		// specialRate is a percentage: 25 becomes 0.25, so a draw of 0.25 or less takes the
		// special branch.
		if (Random.Range(0.0f, 1.0f) <= specialRate / 100)
		{
			// Generate Special Random
			coin = GetPooledCollectable(m_SpecialPrefabs[Random.Range(0, m_SpecialPrefabs.Length)]);

			if (coin != null) Crashlytics.Log("ItemSpawner.GenerateObjects: " + coin.name); 

			coin.transform.parent = sceneElement.collectablesContainer;
			// Centres the item in the cell: start plus half a cell along forward, lifted by
			// m_VerticalOffset and shifted sideways into the lane.
			coin.transform.position = sceneElement.ElementStart + sceneDirection * 0.5f * sceneLength + Vector3.up * m_VerticalOffset + laneOffset;
			coin.gameObject.SetActive(true);
			sceneElement.sceneObjects.Add(coin);

		}
		else
		{	
			if (placeCoins)
			{
				float coinInterval = SceneManager.Instance.Balancing.CoinInterval;
				// With a cell length of 10 and an interval of 3, this gives 3 coins spaced 10/3 ≈
				// 3.33 apart, so the row spans the whole cell. An interval longer than the cell
				// gives 0 coins and the loop places nothing.
				int coins = (int)((float)sceneLength / coinInterval);
				float coinIntervalUniform = (float)sceneLength / (float)coins;
				for (int i = 0; i < coins; i++)
				{
					coin = GetPooledCollectable(m_CoinPrefab);

					if (coin != null) Crashlytics.Log("ItemSpawner.GenerateObjects: " + coin.name); 

					// Only coins are reset through SceneObject.Reuse before placement; the special
					// branch skips this call.
					coin.GetComponent<SceneObject>().Reuse();
					coin.transform.parent = sceneElement.collectablesContainer;
					// The (i + 0.5) factor puts each coin in the middle of its slot; the example
					// above gives offsets 1.67, 5 and 8.33.
					coin.transform.position = sceneElement.ElementStart + sceneDirection * (i + 0.5f) * coinIntervalUniform + Vector3.up * m_VerticalOffset + laneOffset;
					coin.gameObject.SetActive(true);
					sceneElement.sceneObjects.Add(coin);
				}
			}
		}

		
	}

	public void GenerateObjects(SceneElement sceneElement, CoinVolume volume, GameObject root)
	{
		if (root != null) Crashlytics.Log("ItemSpawner.GenerateObjects for " + root.name);
		volume.GenerateObjects(sceneElement, root, ref collectableData);
		for (int i = 0; i < collectableData.Count; i++)
		{
			goReference = null;

			// Entries of any other type leave goReference null and are skipped below.
			if (collectableData[i].type == CoinVolume.ECollectableType.COIN)
			{
				goReference = GetPooledCollectable(m_CoinPrefab);
			}
			else if (collectableData[i].type == CoinVolume.ECollectableType.SPECIAL)
			{
				goReference = GetPooledCollectable(m_SpecialPrefabs[Random.Range(0, m_SpecialPrefabs.Length)]);
			}

			if (goReference != null)
			{
				Crashlytics.Log("ItemSpawner.GenerateObjects: " + goReference.name);
				goReference.transform.parent = sceneElement.collectablesContainer;
				// Entry positions are offsets from root's position, not from the element start,
				// and no lane offset is added.
				goReference.transform.position = root.transform.position + collectableData[i].position + Vector3.up * m_VerticalOffset;
				goReference.gameObject.SetActive(true);
				sceneElement.sceneObjects.Add(goReference);
			}
		}
	}
	
	private GameObject GetPooledCollectable(GameObject prefab)
	{
		Crashlytics.Log("Attempting to instantiate: " + prefab.name);
		return sceneManager.objectPools.sceneObjects.Instantiate(prefab);
	}

}
