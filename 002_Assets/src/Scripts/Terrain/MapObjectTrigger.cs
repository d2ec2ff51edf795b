/*
 * Carries one map data object on a scene object for code that finds this component.
 */
using UnityEngine;

public class MapObjectTrigger : MonoBehaviour
{
    public MapData.MapObject mObject;
}
