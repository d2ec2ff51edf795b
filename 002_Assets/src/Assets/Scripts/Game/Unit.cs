// 유닛 (TUnit.type 을 int 로 비교할 때 쓰는 값: UnitType 과 같다)
public static class Unit
{
    public static class Type
    {
        public const int PLAYER = (int)UnitType.PLAYER;
    }
}
