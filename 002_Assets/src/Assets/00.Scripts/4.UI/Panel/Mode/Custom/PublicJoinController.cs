/*
 * Picks one cell from a serialized array by index, hides every cell, initializes the chosen cell
 * with the panel and then shows only that cell.
 */
using UnityEngine;

public class PublicJoinController : MonoBehaviour
{
    [SerializeField]
    PublicJoinCell[] cells;

    public PublicJoinCell nowCell;

    int cellType;

    public class CellType
    {
        public static int COMMON;
        public static int RECENT = 1;
        public static int RANDOM = 2;
        public static int TOP = 3;
        public static int STORY_EP = 4;
    }

	// Use this for initialization
    public void Init(PublicJoinPanel panel, int cellType)
    {
        this.cellType = cellType;
        
        // cellType is used directly as an array index, so it must be less than the length of
        // cells.
        nowCell = cells[this.cellType];

        HandleDeactive();
        nowCell.Init(panel);
        HandleActive();
    }

    void HandleDeactive()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            Utility.SetActive(cells[i], false);
        }
    }

    public void HandleActive()
    {
        Utility.SetActive(nowCell, true);
    }
}
