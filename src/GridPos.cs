/*
 * Gives the world point at a board cell's centre, at height y.
 */
using UnityEngine;

public static class GridPos
{
    public static Vector3 CellCenterToWorld(Vector2Int cell, Vector3 fieldOrigin, float cellSize, float y)
    {
        return fieldOrigin + new Vector3((cell.x + 0.5f) * cellSize, y, (cell.y + 0.5f) * cellSize);
    }
}
