/*
 * Shows one RoomCell variant chosen by index. Init hides every entry of cells, then activates
 * cells[cellType] as nowCell, which must be a valid index. Clicks are forwarded to that cell.
 */
using UnityEngine;

public class RoomCellController : MonoBehaviour
{
	public class CellType{
		public static int COMMON = 0;
		public static int FIXED = 1;
		public static int SECRET = 2;
	}

	[SerializeField] private RoomCell[] cells;
	public RoomCell nowCell;

	private int cellType;

	public void Init(int cellType){
		this.cellType = cellType;
		this.nowCell = cells [this.cellType];

		HandleDeactive ();
		HandleActive ();
	}

	private void HandleDeactive(){
		for (int i = 0; i < cells.Length; i++) {
			Utility.SetActive (cells [i], false);
		}
	}

	public void HandleActive(){
		Utility.SetActive (nowCell, true);
	}

	// Call by Listener
	public void OnClickCell(){  
		if(nowCell != null)
			nowCell.onClickCell ();
	}
}
