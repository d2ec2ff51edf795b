/*
 * Returns the MovableUnit and parent Transform set in the Unity inspector for this object.
 */
using UnityEngine;

public class UnitColliderComponent : MonoBehaviour
{
    [SerializeField]
    private MovableUnit _unit;
    [SerializeField]
    private Transform _parent;

    public MovableUnit GetUnit()
    {
        return _unit;
    }

    public Transform GetParent()
    {
        return _parent;
    }
}
