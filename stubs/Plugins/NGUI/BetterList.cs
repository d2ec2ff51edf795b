// Stands in for NGUI's BetterList<T> (NGUI by Tasharen Entertainment): not NGUI's code.
// A growable array whose buffer and size are public.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            Array.Resize(ref buffer, buffer == null ? 8 : buffer.Length * 2);
        }
        buffer[size++] = item;
    }
}
