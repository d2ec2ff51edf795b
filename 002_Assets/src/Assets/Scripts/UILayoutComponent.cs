using UnityEngine;

// 표(UITable)나 격자(UIGrid) 안의 한 칸: 켜지거나 꺼지면 표가 다시 놓이게 해서 빈자리가 남지 않는다.
public class UILayoutComponent : MonoBehaviour
{
    void OnEnable()
    {
        Relayout();
    }

    void OnDisable()
    {
        Relayout();
    }

    private void Relayout()
    {
        if (transform.parent == null)
            return;
        UITable table = NGUITools.FindInParents<UITable>(transform.parent.gameObject);
        if (table != null)
            table.repositionNow = true;
        UIGrid grid = NGUITools.FindInParents<UIGrid>(transform.parent.gameObject);
        if (grid != null)
            grid.repositionNow = true;
    }
}
