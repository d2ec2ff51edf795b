// 상점: 다른 화면에서 상점의 어느 자리로 바로 갈지 (AwesomeSceneManager.LoadShop 의 하위 탭)
public static class Shop
{
    public enum ItemType
    {
        Special = 0,
    }
}
