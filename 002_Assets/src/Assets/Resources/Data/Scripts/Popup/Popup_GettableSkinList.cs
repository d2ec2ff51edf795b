/*
 * Lists the skins a given lab level can produce. Initialize filters all items down to types 100
 * and 101 within the lab's skin level range, then sorts them. It fills the layout with a line for
 * the next level first, then a header line per skin level followed by that level's cells.
 * OnClickProbDetail opens the lab probability popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Popup_GettableSkinList : PopupBase
{
	[SerializeField]
	private Text _title;

	[SerializeField]
	private LabSkinCell _labSkinCellPrefab;

	[SerializeField]
	private LabSkinLevelLine _labSkinLevelLinePrefab;

	[SerializeField]
	private FreeWidthGridLayout _layout;

	public void Initialize(int labLevel)
	{
		ResourceLab labByLevel = ResourceManager.Get().GetLabByLevel(labLevel);
		// An unknown lab level leaves the popup untouched.
		if (labByLevel == null)
		{
			return;
		}
		_title.text = Utility.NickColorUGUI(string.Format(LocalizerUtility.Localized("LabGettableSkinList_New"), labLevel), -1);
		List<ResourceItem> list = new List<ResourceItem>(ResourceManager.Get().items.Values);
		// Iterating backwards lets RemoveAt drop items without skipping the one after each
		// removal.
		for (int num = list.Count - 1; num >= 0; num--)
		{
			ResourceItem resourceItem = list[num];
			if ((int)resourceItem.type != 100 && (int)resourceItem.type != 101)
			{
				list.RemoveAt(num);
			}
		}
		int skinLevelFrom = labByLevel.skinLevelFrom;
		int skinLevelTo = labByLevel.skinLevelTo;
		for (int num2 = list.Count - 1; num2 >= 0; num2--)
		{
			ResourceItem resourceItem = list[num2];
			if (resourceItem.labLevel < skinLevelFrom || resourceItem.labLevel > skinLevelTo)
			{
				list.RemoveAt(num2);
			}
		}
		// Sorts by labLevel descending, then by labPrice descending, so higher-level,
		// higher-priced skins come first. For example, level 5 sorts before level 3, and at equal
		// level a price of 200 sorts before 100.
		list.Sort((ResourceItem a, ResourceItem b) => (a.labLevel >= b.labLevel) ? ((a.labLevel <= b.labLevel) ? ((a.labPrice < b.labPrice) ? 1 : ((a.labPrice <= b.labPrice) ? 0 : (-1))) : (-2)) : 2);
		if (labByLevel.skinLevelTo == 10)
		{
			LabSkinLevelLine labSkinLevelLine = _layout.AddFromPrefab<LabSkinLevelLine>(_labSkinLevelLinePrefab.rectTransform);
			if (labSkinLevelLine != null)
			{
				labSkinLevelLine.InitMaxLevel();
			}
		}
		else
		{
			// If the next lab level shares this level's skinLevelTo, one more level is skipped.
			// For example, from lab 3 with skinLevelTo 5, where lab 4 is also at 5, the line shows
			// lab 5's range.
			int level = labLevel + 1;
			ResourceLab labByLevel2 = ResourceManager.Get().GetLabByLevel(level);
			if (labByLevel2.skinLevelTo == labByLevel.skinLevelTo)
			{
				level++;
				labByLevel2 = ResourceManager.Get().GetLabByLevel(level);
			}
			LabSkinLevelLine labSkinLevelLine2 = _layout.AddFromPrefab<LabSkinLevelLine>(_labSkinLevelLinePrefab.rectTransform);
			if (labSkinLevelLine2 != null)
			{
				labSkinLevelLine2.Init(labByLevel2.skinLevelTo, level, false);
			}
		}
		// Starting the tracker at -1 makes the first item open a header. Because the list is
		// sorted by labLevel, each level gets exactly one header.
		int labLevel2 = -1;
		for (int num3 = 0; num3 < list.Count; num3++)
		{
			ResourceItem resourceItem2 = list[num3];
			if (labLevel2 != resourceItem2.labLevel)
			{
				labLevel2 = resourceItem2.labLevel;
				LabSkinLevelLine labSkinLevelLine3 = _layout.AddFromPrefab<LabSkinLevelLine>(_labSkinLevelLinePrefab.rectTransform);
				if (labSkinLevelLine3 != null)
				{
					labSkinLevelLine3.Init(resourceItem2.labLevel, -1, true);
				}
			}
			LabSkinCell labSkinCell = _layout.AddFromPrefab<LabSkinCell>(_labSkinCellPrefab.rectTransform);
			if (labSkinCell != null)
			{
				labSkinCell.Init(resourceItem2);
			}
		}
	}

	public void OnClickProbDetail()
	{
		Popup_Prob.Show(Popup_Prob.ProbType.Lab);
	}
}
