/*
 * Pairs an instance ID and a count with an item resource. Update re-resolves the resource only
 * when there is none yet or the resource ID changes, so repeated updates for the same item skip
 * the lookup.
 */
using UnityEngine;

public class ItemUnit
{
    public long id;
    public int count;
    public ResourceItem resource;

    public ItemUnit(long id, int resourceID, int count)
    {
        Update(id, resourceID, count);
    }

    public void Update(long id, int resourceID, int count)
    {
        this.id = id;
        if (this.resource == null || this.resource.id != resourceID)
        {
            this.resource = ResourceManager.Get().getItemByID(resourceID);
        }
        this.count = count;
    }
}
