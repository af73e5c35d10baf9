using System.Collections.Generic;
using UnityEngine;

public static class GridUtil
{
    /// <summary>
    /// Keeps the longer axis of the drag; a tie keeps the row.
    /// </summary>
    public static Vector2Int SnapAxisAligned(Vector2Int start, Vector2Int cur)
    {
        if (Mathf.Abs(cur.x - start.x) >= Mathf.Abs(cur.y - start.y))
        {
            return new Vector2Int(cur.x, start.y);
        }

        return new Vector2Int(start.x, cur.y);
    }

    /// <summary>
    /// Every cell from a to b inclusive, a first; a and b must share a row or column.
    /// </summary>
    public static List<Vector2Int> GetCellsAxisAligned(Vector2Int a, Vector2Int b)
    {
        var cells = new List<Vector2Int>();
        int dx = System.Math.Sign(b.x - a.x);
        int dy = System.Math.Sign(b.y - a.y);
        int steps = Mathf.Max(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
        for (int i = 0; i <= steps; i++)
        {
            cells.Add(new Vector2Int(a.x + dx * i, a.y + dy * i));
        }

        return cells;
    }
}
