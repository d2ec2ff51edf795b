using System.Collections.Generic;

// 최대 limit 개까지 담는 리스트. 넘치면 가장 오래된 것부터 버린다.
public class FixedSizeList<T> : List<T>
{
    public int limit;

    public FixedSizeList(int limit)
    {
        this.limit = limit;
    }

    public new void Add(T item)
    {
        base.Add(item);
        while (Count > limit)
        {
            RemoveAt(0);
        }
    }
}
