/*
 * Groups three caller-supplied lists of item IDs, day counts and tiers, stored by reference; tiers
 * is null when omitted.
 */
using System.Collections.Generic;

public class GainedItems
{
    public List<int> itemIDs { get; private set; }
    public List<int> dayCounts { get; private set; }
    public List<int> tiers { get; private set; }

    public GainedItems(List<int> itemIDs, List<int> dayCounts, List<int> tiers = null)
    {
        this.itemIDs = itemIDs;
        this.dayCounts = dayCounts;
        this.tiers = tiers;
    }
}
