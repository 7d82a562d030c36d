/*
 * Keeps a fixed grid of cells, width columns by height rows. The column index must be in range,
 * but the row index wraps around the height, so any integer y reaches a row. ConfigSize has to run
 * before any other call, since it creates the row arrays and sets the height that the wrap divides
 * by.
 */
using System.Collections.Generic;
using SolneDex;
using UnityEngine;

/// <summary>
/// 二维列表
/// </summary>
public class GridList2<TCell>
{
    /// <summary>
    /// Indexed [y][x]: one array of width cells per row.
    /// </summary>
    public TCell[][] m_cellArray;

    private LinkedList<TCell[]> m_cellLinkedList;
    private LinkedList<TCell[]> m_cellPoolLinkedList;

    public int m_height { get; private set; }
    public int m_width { get; private set; }


    /// <summary>
    /// Replaces every row array, so any cells already stored are dropped.
    /// </summary>
    public void ConfigSize(int width, int height) {
        m_cellArray = new TCell[height][];
        for(int i = 0; i < height; ++i) {
            m_cellArray[i] = new TCell[width];
        }
        m_width = width;
        m_height = height;
    }

    /// <summary>
    /// Maps any y into 0..m_height-1. With a height of 5, y = 12 gives 2, and y = -7 gives ((-7 %
    /// 5) + 5) % 5 = 3, because C# % keeps the sign of the dividend.
    /// </summary>
    public int WrayHeight(int y)
    {
        if (y >= 0) {
            y = y % m_height;
        } else {
            y = ((y % m_height) + m_height) % m_height;
        }
        return y;
    }

    public bool SetCell(int x, int y, TCell cell) {
        if (x < 0 || x >= m_width) {
            return false;
        }

        y = WrayHeight(y);
        TCell existCell = m_cellArray[y][x];
        // A non-null occupant blocks the write, so a cell has to be removed before its slot can be
        // reused.
        if(existCell != null) {
            return false;
        }
        m_cellArray[y][x] = cell;
        return true;
    }

    public bool RemoveCell(int x, int y) {
        if(x < 0 || x >= m_width) {
            return false;
        }

        y = WrayHeight(y);
        // Clearing an already empty slot still reports success; only an x outside the width
        // returns false.
        m_cellArray[y][x] = default(TCell);
        return true;
    }

    public TCell GetCell(int x, int y) {
        if (x < 0 || x >= m_width) {
            return default(TCell);
        }
        y = WrayHeight(y);
        return m_cellArray[y][x];
    }

    /// <summary>
    /// 返回一行的数据
    /// </summary>
    /// <param name="y"></param>
    /// <returns></returns>
    public TCell[] GetCellRow(int y) {
        y = WrayHeight(y);
        // The row array itself is returned, so writes into it change the grid.
        return m_cellArray[y];
    }

    private LinkedListNode<TCell[]> AppendLast(int y) {
        var node = m_cellPoolLinkedList.First;
        m_cellPoolLinkedList.RemoveFirst();
        if (node.List != null) {
            Debug.LogError("error");
            return null;
        }
        // The pooled node is pointed at the wrapped row's array and added at the tail; AppendFirst
        // does the same at the head.
        node.Value = m_cellArray[WrayHeight(y)];
        m_cellLinkedList.AddLast(node);
        return node;
    }

    private LinkedListNode<TCell[]> AppendFirst(int y) {

        var node = m_cellPoolLinkedList.First;
        m_cellPoolLinkedList.RemoveFirst();
        if (node.List != null) {
            Debug.LogError("error");
            return null;
        }
        node.Value = m_cellArray[WrayHeight(y)];
        m_cellLinkedList.AddFirst(node);
        return node;
    }
}
