/*
 * Visits every index tuple of an array of any rank like an odometer, with the first index changing
 * fastest. Position starts at all zeros and each Step advances it once. For a 2×3 array the order
 * is (0,0), (1,0), (0,1), (1,1) and so on.
 */
using System;

// 다차원 배열의 모든 인덱스를 차례로 돈다 (마지막 차원부터 증가).
public class ArrayTraverse
{
    public int[] Position;
    private readonly int[] _maxLengths;

    public ArrayTraverse(Array array)
    {
        _maxLengths = new int[array.Rank];
        for (int i = 0; i < array.Rank; ++i)
        {
            _maxLengths[i] = array.GetLength(i) - 1;
        }
        Position = new int[array.Rank];
    }

    /// <summary>
    /// Returns false once Position holds the last index in every dimension, and leaves Position
    /// unchanged.
    /// </summary>
    public bool Step()
    {
        for (int i = 0; i < Position.Length; ++i)
        {
            if (Position[i] < _maxLengths[i])
            {
                Position[i]++;
                for (int j = 0; j < i; j++)
                {
                    Position[j] = 0;
                }
                return true;
            }
        }
        return false;
    }
}
