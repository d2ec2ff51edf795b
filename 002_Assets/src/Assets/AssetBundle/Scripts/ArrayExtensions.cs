/*
 * Calls the action with the walker's current index array, stepping until Step returns false; empty
 * arrays never call it.
 */
using System;

public static class ArrayExtensions
{
    public static void ForEach(this Array array, Action<Array, int[]> action)
    {
        if (array.LongLength == 0) return;
        ArrayTraverse walker = new ArrayTraverse(array);
        do action(array, walker.Position);
        while (walker.Step());
    }
}
