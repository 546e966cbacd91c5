/*
 * Marker attribute with no members, applied to fields such as projectID.
 */
using UnityEngine;

public class ShowOnlyAttribute : PropertyAttribute 
{

}
