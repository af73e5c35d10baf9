using System;
using System.Collections.Generic;
using common;
using UnityEngine;

/// <summary>
/// The board's state, 13 by 9 as TapePlacer's grid. Each cell's history starts with Idle and gets
/// every state the cell takes, newest last, so a peel can restore the one before.
/// </summary>
public class Field
{
    public Define.FieldChipState[,] FieldData { get; } = new Define.FieldChipState[13, 9];
    public Dictionary<Vector2Int, List<Define.FieldChipState>> FieldDataHistory { get; } =
        new Dictionary<Vector2Int, List<Define.FieldChipState>>();

    public Field()
    {
        for (int x = 0; x < FieldData.GetLength(0); x++)
        {
            for (int y = 0; y < FieldData.GetLength(1); y++)
            {
                FieldDataHistory[new Vector2Int(x, y)] = new List<Define.FieldChipState> { Define.FieldChipState.Idle };
            }
        }
    }

    /// <summary>
    /// Lays the strip from start along start's row to end.x when horizontal, else along start's
    /// column to end.y, as the tape of gm's player.
    /// </summary>
    public void OnPasteCall(Vector2Int start, Vector2Int end, BattleManager.GameState gm, bool isLongDirectionHorizontal)
    {
        var to = isLongDirectionHorizontal ? new Vector2Int(end.x, start.y) : new Vector2Int(start.x, end.y);
        var state = gm == BattleManager.GameState.Player1pTurn
            ? Define.FieldChipState.PastedPlayer1
            : Define.FieldChipState.PastedPlayer2;
        foreach (var cell in GridUtil.GetCellsAxisAligned(start, to))
        {
            SetState(cell, state);
        }
    }

    /// <summary>
    /// Makes the cells gm's player's territory, then calls onEnclosed at once.
    /// </summary>
    public void OnEncloseCall(List<Vector2Int> cells, BattleManager.GameState gm, Action onEnclosed)
    {
        var state = gm == BattleManager.GameState.Player1pTurn
            ? Define.FieldChipState.FilledPlayer1
            : Define.FieldChipState.FilledPlayer2;
        foreach (var cell in cells)
        {
            SetState(cell, state);
        }

        onEnclosed();
    }

    void SetState(Vector2Int cell, Define.FieldChipState state)
    {
        if (!FieldDataHistory.TryGetValue(cell, out var history)) return; // 盤外

        FieldData[cell.x, cell.y] = state;
        history.Add(state);
    }
}
