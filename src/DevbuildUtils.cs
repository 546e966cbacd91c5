/*
 * Hides the debug menu container at start in any build that is not a development build.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DevbuildUtils : MonoBehaviour {

    public GameObject m_debugMenuContainer;

    void Start() {

        if (!Debug.isDebugBuild) {
            m_debugMenuContainer.SetActive(false);
        }
    }
}
