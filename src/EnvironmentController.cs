/*
 * Replaces the environment pieces around a section. GenerateContent first empties the container
 * through Cleanup, then takes two randomly chosen prefabs from the scene manager's environment
 * pool. It places one at +m_Offset and the other at -m_Offset on the container's local x axis.
 * Each attempt, and any failed pool instantiation, is written to the Crashlytics log.
 */
using UnityEngine;
using Fabric.Crashlytics;

/// <summary>
/// Ensures seamless environment replacement
/// </summary>
public class EnvironmentController : MonoBehaviour 
{
    public GameObject[] m_EnvironmentPrefabs;
    public Transform m_EnvironmentContainer;
    public float m_Offset;

    public void GenerateContent(SceneManager sceneMgr, float distance)
    {
        Cleanup(sceneMgr);
        if (m_EnvironmentPrefabs.Length > 0)
        {
			Crashlytics.Log("Attempting to instantiate: " + m_EnvironmentPrefabs[UnityEngine.Random.Range(0, m_EnvironmentPrefabs.Length)].name);
            // Each side's prefab is picked independently, so both sides can get the same one.
            GameObject env = sceneMgr.objectPools.environments.Instantiate(m_EnvironmentPrefabs[UnityEngine.Random.Range(0, m_EnvironmentPrefabs.Length)]);
			if (env != null) {
				env.SetActive (true);
				env.transform.parent = m_EnvironmentContainer;
				env.transform.localScale = Vector3.one;
				env.transform.localPosition = new Vector3 (m_Offset, 0, 0);
			} else {
				Crashlytics.Log ("Instantiation failed");
			}
            
            
			Crashlytics.Log("Attempting to instantiate: " + m_EnvironmentPrefabs[UnityEngine.Random.Range(0, m_EnvironmentPrefabs.Length)].name);
            env = sceneMgr.objectPools.environments.Instantiate(m_EnvironmentPrefabs[UnityEngine.Random.Range(0, m_EnvironmentPrefabs.Length)]);
			if (env != null) {
				env.SetActive (true);
				env.transform.parent = m_EnvironmentContainer;
				env.transform.localScale = Vector3.one;
				env.transform.localPosition = new Vector3 (-m_Offset, 0, 0);
			} else {
				Crashlytics.Log ("Instantiation failed");
			}
        }

    }

    public void Cleanup(SceneManager sceneMgr)
    {
        // Removes children starting from the last one. Deactivating a child leaves childCount
        // unchanged, so the loop ends only if sceneMgr.OnRemoveEnvironment takes each child out of
        // m_EnvironmentContainer.
        while (m_EnvironmentContainer.childCount > 0)
        {
            Transform go = m_EnvironmentContainer.GetChild(m_EnvironmentContainer.childCount - 1);
            go.gameObject.SetActive(false);
            sceneMgr.OnRemoveEnvironment(go.gameObject);
        }
    }
}
