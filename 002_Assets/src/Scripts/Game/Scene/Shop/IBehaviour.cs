// 상점 셀의 동작 (ShopBehaviour 와 그 하위 클래스들).
public interface IBehaviour
{
    void Initialize(ShopCellBase shopCell);
    void Refresh();
    void OnClickButton();
}
