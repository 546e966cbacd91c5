/*
 * Holds a project's id, bought flag and active flag, and turns them to and from JSON with Unity's
 * JsonUtility. The fields are public because JsonUtility serializes public fields rather than
 * properties, so the JSON keys are the field names, for example
 * {"m_projectId":"a","m_isBought":true,"m_isActive":false}. The properties are plain pass-throughs
 * to the same fields, and ToJson also logs the JSON it produces.
 */
using System;
using UnityEngine;

[Serializable]
public class ProjectPreferenceSerializer
{
    public string m_projectId;
    public bool m_isBought;
    public bool m_isActive;
	public ProjectPreferenceSerializer(string id,bool isBought,bool isActive)
    {
        m_projectId = id;
        m_isBought = isBought;
        m_isActive = isActive;
    }

	public static ProjectPreferenceSerializer FromJson(string json)
    {

        // Keys absent from the JSON leave their fields at the default values.
        ProjectPreferenceSerializer obj = JsonUtility.FromJson<ProjectPreferenceSerializer>(json);

        return obj;
    }
    public string ToJson()
    {
        string result = JsonUtility.ToJson(this);
        Debug.Log("To Json: " + result);
        return result;
    }

    public string ProjectId
    {
        get
        {
            return m_projectId;
        }
        set
        {
            m_projectId = value;
        }
    }

    public bool IsBought
    {
        get
        {
            return m_isBought;
        }
        set
        {
            m_isBought = value;
        }
    }

    public bool IsActive
    {
        get
        {
            return m_isActive;
        }
        set
        {
            m_isActive = value;
        }
    }
}
