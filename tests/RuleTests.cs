/*
 * Checks the grid rules without any scene: drag snapping and cell listing in GridUtil, and
 * enclosure finding in EnclosureSolver on a hand-built 7 by 7 board.
 */
using UnityEngine;
using Xunit;
using static common.Define.FieldChipState;

public class RuleTests
{
    static Vector2Int V(int x, int y) => new Vector2Int(x, y);

    [Fact]
    public void GridUtilSnapsToTheLongerAxisAndListsEveryCell()
    {
        // On a tie (dx = dy = 2) the end snaps onto the start's row; otherwise the longer axis
        // wins, as dy = 3 beats dx = 1 below.
        Assert.Equal(V(3, 1), GridUtil.SnapAxisAligned(V(1, 1), V(3, 3)));
        Assert.Equal(V(1, 4), GridUtil.SnapAxisAligned(V(1, 1), V(2, 4)));
        // Cells run from the first argument to the second, both included, even when that means
        // counting down.
        Assert.Equal(new[] { V(3, 1), V(2, 1), V(1, 1) }, GridUtil.GetCellsAxisAligned(V(3, 1), V(1, 1)));
        Assert.Equal(new[] { V(2, 2) }, GridUtil.GetCellsAxisAligned(V(2, 2), V(2, 2)));
    }

    [Fact]
    public void EnclosureSolverReturnsOnlyNewCellsWalledOffFromTheEdge()
    {
        // A ring of tape around cells (2..4, 2..4) of a 7 by 7 board, with tape at (3, 3).
        var field = new common.Define.FieldChipState[7, 7];
        for (int i = 1; i <= 5; i++) field[i, 1] = field[i, 5] = field[1, i] = field[5, i] = PastedPlayer1;
        field[3, 3] = PastedPlayer2;
        // The ring holds 9 inner cells; with ignorePasted the taped centre is left out, giving 8.
        Assert.Equal(8, EnclosureSolver.GetEnclosedCells(field, ignorePasted: true).Count);
        Assert.Contains(V(3, 3), EnclosureSolver.GetEnclosedCells(field, ignorePasted: false));
        field[2, 2] = FilledPlayer1;
        // A cell that is already filled is not returned again.
        Assert.DoesNotContain(V(2, 2), EnclosureSolver.GetEnclosedCells(field, ignorePasted: true));
        field[1, 3] = Idle;
        Assert.Empty(EnclosureSolver.GetEnclosedCells(field, ignorePasted: true));
    }
}
