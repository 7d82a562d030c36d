/*
 * Fixed-width row buffer sized to GameLevel.COLUMN_COUNT that reads out-of-range indexes as
 * default and keeps a count of occupied slots.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using SolneDex.Bubble.Play;

public class LevelRowData<T>
{
    private T[] _data;


    int maxSize;
    int usedSize;

    public LevelRowData()
    {
        maxSize = GameLevel.COLUMN_COUNT;
        _data = new T[maxSize];
        clearData();
    }

    public T this[int i]
    {
        get
        {
            if (i >= maxSize || _data == null || i < 0)
                return default;

            return _data[i];
        }
        set
        {
            DebugUtils.assert(i < maxSize, string.Empty);
            var old = _data[i];
            // Count changes only when a slot goes between null and non-null, so overwriting one
            // item with another leaves it unchanged.
            if (old != null && value == null) usedSize--;

            if (old == null && value != null) usedSize++;

            _data[i] = value;
        }
    }

    public void clearData()
    {
        usedSize = 0;
        Array.Clear(_data, 0, maxSize);
    }

    public int Count => usedSize;

    public int getMaxSize()
    {
        return maxSize;
    }
}
