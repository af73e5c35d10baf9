using System.Collections.Generic;
using common;
using UnityEngine;

public static class EnclosureSolver
{
    /// <summary>
    /// Tape cells are the walls; the board's edge is not. A cell that a path of cells without tape
    /// joins to the edge is open; every other cell without tape is enclosed, except cells already
    /// territory, so an enclosure scores once. With ignorePasted false, tape cells with no side on
    /// the edge or on an open cell are returned too.
    /// </summary>
    public static List<Vector2Int> GetEnclosedCells(Define.FieldChipState[,] fieldData, bool ignorePasted)
    {
        int width = fieldData.GetLength(0);
        int height = fieldData.GetLength(1);
        var open = new bool[width, height];
        var queue = new Queue<Vector2Int>();
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (IsEdge(x, y, width, height) && !IsTape(fieldData[x, y]))
                {
                    open[x, y] = true;
                    queue.Enqueue(new Vector2Int(x, y));
                }
            }
        }

        while (queue.Count > 0)
        {
            var cell = queue.Dequeue();
            foreach (var next in Neighbours(cell))
            {
                if (InBounds(next, width, height) && !open[next.x, next.y] && !IsTape(fieldData[next.x, next.y]))
                {
                    open[next.x, next.y] = true;
                    queue.Enqueue(next);
                }
            }
        }

        var enclosed = new List<Vector2Int>();
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                var state = fieldData[x, y];
                if (IsTape(state))
                {
                    if (!ignorePasted && !IsEdge(x, y, width, height) && !TouchesOpen(new Vector2Int(x, y), open))
                    {
                        enclosed.Add(new Vector2Int(x, y));
                    }
                }
                else if (!open[x, y] && state != Define.FieldChipState.FilledPlayer1 &&
                         state != Define.FieldChipState.FilledPlayer2)
                {
                    enclosed.Add(new Vector2Int(x, y));
                }
            }
        }

        return enclosed;
    }

    static bool IsTape(Define.FieldChipState state) =>
        state == Define.FieldChipState.PastedPlayer1 || state == Define.FieldChipState.PastedPlayer2;

    static bool IsEdge(int x, int y, int width, int height) => x == 0 || y == 0 || x == width - 1 || y == height - 1;

    static bool InBounds(Vector2Int c, int width, int height) => c.x >= 0 && c.y >= 0 && c.x < width && c.y < height;

    static bool TouchesOpen(Vector2Int cell, bool[,] open)
    {
        foreach (var next in Neighbours(cell))
        {
            if (open[next.x, next.y]) return true;
        }

        return false;
    }

    static IEnumerable<Vector2Int> Neighbours(Vector2Int c)
    {
        yield return new Vector2Int(c.x + 1, c.y);
        yield return new Vector2Int(c.x - 1, c.y);
        yield return new Vector2Int(c.x, c.y + 1);
        yield return new Vector2Int(c.x, c.y - 1);
    }
}
