/*
 * Lets code that reaches this object get the ItemTileUnit set in the inspector.
 */
using UnityEngine;

public class ItemTileColliderComponent : MonoBehaviour
{
    [SerializeField]
    private ItemTileUnit _parent;

	public ItemTileUnit GetParent()
	{
		return _parent;
	}
}
