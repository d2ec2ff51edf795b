/*
 * Fills the grid with one cell for each item tile marked visible at drawing. This happens on the
 * first initialize only, and later calls reuse the same cells. A click marks the chosen cell,
 * passes the tile ID to the callback as its result, and then hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

// 블럭 생성 스킬로 놓을 블럭(아이템 타일)을 고르는 창. 고른 타일 ID 가 callback 의 result 로 간다.
public class Panel_SelectBlock_Alert : Panel_Alert
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public Cell_SelectBlock cellPrefab;

	private List<Cell_SelectBlock> _cells = new List<Cell_SelectBlock>();

	public override void initialize(string message, ButtonType buttonType = ButtonType.OKAY, Callback callback = null, string okLabel = null, string noLabel = null)
	{
		base.initialize(message, buttonType, callback, okLabel, noLabel);

		// The template cell is hidden so that only its clones show in the grid.
		Utility.SetActive(cellPrefab, false);
		// The cells are built once per panel instance, so item tiles added to ResourceManager
		// afterwards will not appear.
		if (_cells.Count == 0)
		{
			foreach (ResourceItemTile itemTile in ResourceManager.Get().itemTiles.Values)
			{
				if (!itemTile.visibleAtDrawing)
				{
					continue;
				}

				GameObject go = NGUITools.AddChild(grid.gameObject, cellPrefab.gameObject);
				go.SetActive(true);
				Cell_SelectBlock cell = go.GetComponent<Cell_SelectBlock>();
				cell.Initialize(this, scrollView, itemTile, false);
				_cells.Add(cell);
			}
			grid.Reposition();
		}
	}

	public void select(int itemTileID)
	{
		for (int i = 0; i < _cells.Count; i++)
		{
			// Exactly the cells with a matching ID become selected; an ID with no cell clears
			// every selection.
			_cells[i].selected = _cells[i].itemTile.id == itemTileID;
		}
	}

	public void onClickCell(Cell_SelectBlock cell, ResourceItemTile itemTile)
	{
		select(itemTile.id);

		// The callback runs before hide, while the panel is still shown.
		if (callback != null)
		{
			callback(this, itemTile.id);
		}

		hide();
	}
}
