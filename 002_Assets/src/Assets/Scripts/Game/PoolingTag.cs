// 유닛이 어느 풀에서 나왔는지 (FollowCamera 의 풀 이름과 짝): NONE 은 풀에서 나오지 않은 유닛.
public enum PoolingTag
{
    NONE,
    MOVABLE,
    STORYMODE,
    TINY_STORYMODE,
}
