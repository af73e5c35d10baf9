/*
 * Plays whole matches through text commands and checks the board, turn state, scene objects and
 * the lines the game logs. Commands.Run performs each command and Host.Said collects what was
 * logged, so SaidBy can return just the lines one step produced. Scene loads and the result points
 * live in static state shared by every test, so tests run one at a time and each one starts by
 * reloading the title scene. In these traces player 1 moves first and starts with 30 cells of
 * tape.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static BattleManager.GameState;
using static common.Define.FieldChipState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played from the title scene with the example's scenes and commands.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test and each one begins
    /// in the title scene (build index 0).
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
        Host.LoadScene(0);
    }

    /// <summary>
    /// Commands run in order; one that returns false fails the test with its own text as the
    /// message.
    /// </summary>
    static void Play(params string[] lines) => Array.ForEach(lines, l => Assert.True(Commands.Run(l), l));
    static string[] SaidBy(params string[] lines)
    {
        // Counts the lines logged so far, so only lines logged during these commands are returned.
        int mark = Host.Said.Count;
        Play(lines);
        return Host.Said.Skip(mark).ToArray();
    }
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static Field Board => Find<InputManager>("InputManager").field;
    static BattleManager Battle => Find<BattleManager>("BattleManager");
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void SceneChnageLoadsByBuildIndexAndKeepsTheFirstSceneChanger()
    {
        var first = SceneChanger.Instance;
        // Each pair is a scene name asked for and the scene expected afterwards; the unknown name
        // Other is expected to end on TitleScene.
        foreach (var (name, loaded) in new[] { ("SkinScene", "SkinScene"), ("Game", "Game"), ("Result", "Result"), ("TitleScene", "TitleScene"), ("Other", "TitleScene") })
        {
            Play("scene " + name);
            Assert.Equal(loaded, Scene);
        }
        // The instance taken in the title scene must still convert to true and be the same object
        // after all five loads.
        Assert.True(first && first == SceneChanger.Instance);
    }

    [Fact]
    public void StaffRollShowsTheCreditsAndDressesTheNotebooksOnce()
    {
        Play("staffroll");
        Assert.NotNull(GameObject.Find("CreditText"));
        Play("start");
        Assert.Null(GameObject.Find("CreditText"));
        // Entering Game after a staff roll gives both notebooks the staff materials, and the flag
        // then reads false, so the dressing happens only once.
        Play("scene Game");
        Assert.Equal("staffL", Find<MeshRenderer>("noteBookL").material.name);
        Assert.Equal("staffR", Find<MeshRenderer>("noteBookR").material.name);
        Assert.False(SceneChanger.Instance.GetIsStaffRoll());
    }

    [Fact]
    public void DragLaysTheStripAndPassesTheTurn()
    {
        // The first skin named goes to player 1, which is why player 1's strip below is expected
        // to use skinGreen.
        Play("skin Green Yellow", "scene Game");
        var said = SaidBy("drag 1 3 4 3");
        // Dragging from (1,3) to (4,3) pastes x = 1..4 for player 1 while x = 0 and 5 stay Idle,
        // so both ends are included and nothing spills past them.
        Assert.Equal(new[] { Idle, PastedPlayer1, PastedPlayer1, PastedPlayer1, PastedPlayer1, Idle },
            Enumerable.Range(0, 6).Select(x => Board.FieldData[x, 3]));
        Assert.Equal(new[] { Idle, PastedPlayer1 }, Board.FieldDataHistory[new Vector2Int(4, 3)]);
        var strip = GameObject.Find("TapeRoot").transform.Cast<Transform>().Single();
        Assert.Equal("skinGreen", strip.GetComponent<MeshRenderer>().material.name);
        Assert.Equal(Player2pTurn, Battle.CurrentGameState);
        Assert.Contains("[trigger] CardBoard: changeTurn", said);
        // Player 2 lays a single cell and hands the turn back, so the tape read is player 1's: 30
        // - 4 = 26.
        Play("drag 0 8 0 8");
        Assert.Equal(26, Battle.GetCurrentPlayerTape());
    }

    [Fact]
    public void PeelRestoresTheCellsOnlyOnceATurn()
    {
        Play("scene Game", "drag 0 0 3 0", "drag 0 0 0 3", "peel 0 2");
        // The whole second strip is peeled, not just (0,2): (0,1) and (0,3) go back to Idle, while
        // (0,0) returns to player 1's paste from its history rather than to Idle.
        Assert.Equal(new[] { PastedPlayer1, Idle, Idle }, new[] { Board.FieldData[0, 0], Board.FieldData[0, 1], Board.FieldData[0, 3] });
        Assert.Null(GameObject.Find("Peel1P-1"));
        // A second peel changes nothing and leaves the next peel marker in place.
        Play("peel 2 0");
        Assert.Equal(PastedPlayer1, Board.FieldData[2, 0]);
        Assert.NotNull(GameObject.Find("Peel1P-2"));
    }

    [Fact]
    public void ClosedWallsScoreForTheCloserOnce()
    {
        Play("scene Game", "drag 0 0 3 0", "drag 0 2 3 2", "drag 0 1 0 1");
        // Player 2's single cell at (3,1) closes the pocket at (1,1) and (2,1), so both cells go
        // to player 2, whoever's tape forms the walls.
        Assert.Contains("[sound] getGrid", SaidBy("drag 3 1 3 1"));
        Assert.Equal(new[] { FilledPlayer2, FilledPlayer2 }, new[] { Board.FieldData[1, 1], Board.FieldData[2, 1] });
        // Territory tiles are matched by the x and z of the cell's world centre, so the height
        // passed here does not matter.
        var centre = GridPos.CellCenterToWorld(new Vector2Int(2, 1), Scenes.FieldOrigin, Scenes.CellSize, 0);
        var cell = GameObject.Find("TerritoryRoot").transform.Cast<Transform>().Single(t => t.position.x == centre.x && t.position.z == centre.z);
        Assert.Equal("territory2P", cell.GetComponent<MeshRenderer>().material.name);
        Assert.Equal("+2", Find<TextMeshPro>("PointNum(Clone)").text);
        // The next drag closes nothing new, so the pocket is not scored a second time.
        Assert.DoesNotContain("[sound] getGrid", SaidBy("drag 6 6 8 6"));
    }

    [Fact]
    public void RunningOutOfTapeEndsTheMatchWithTheTerritoryCountedUp()
    {
        // Player 1 spends 13 cells on row 0 and 13 on row 4 (30 down to 4); player 2 spends 13 on
        // row 2 and 5 on column 12.
        Play("skin Green Yellow", "scene Game", "drag 0 0 12 0", "drag 0 2 12 2", "drag 0 4 12 4", "drag 12 0 12 4");
        // Player 1's last 4 cells wall off rows 1 and 3 from x = 1 to 11, which is 2 × 11 = 22
        // cells; the empty tape then ends the match and leads to Result.
        var said = SaidBy("drag 0 0 0 3", "wait 3");
        Assert.Equal((22, 0), (ResultContainer.point1P, ResultContainer.point2P));
        Assert.Equal("Result", Scene);
        // For each player the expected values are points, judge sprite and skin material, in that
        // order.
        Assert.Equal(new[] { "22pt", "winner", "skinGreen", "0pt", "lose", "skinYellow" }, new[] { "1P", "2P" }.SelectMany(p => new[]
            { Find<Text>("Pt" + p).text, Find<Image>("Judge" + p).sprite.name, Find<Image>("Skin" + p).material.name }));
        Assert.Contains("[sound] judge", said);
    }

    [Fact]
    public void EqualPointsGiveBothTheWinnerMarkAndTheDrawSound()
    {
        // The shared static points are set directly, so Result shows a 5 to 5 tie without a match
        // being played.
        ResultContainer.point1P = ResultContainer.point2P = 5;
        var said = SaidBy("scene Result", "wait 3");
        Assert.Equal(new[] { "winner", "winner" }, new[] { "1P", "2P" }.Select(p => Find<Image>("Judge" + p).sprite.name));
        Assert.Contains("[sound] draw", said);
        Assert.DoesNotContain("[sound] judge", said);
    }

    [Fact]
    public void OffBoardPressesAndTooLongStripsLayNothing()
    {
        // A drag that starts at x = -1 is off the board: nothing is pasted, the turn stays with
        // player 1 and the tape stays at 30.
        Play("scene Game", "drag -1 4 3 4");
        Assert.Equal((Idle, Player1pTurn, 30), (Board.FieldData[0, 4], Battle.CurrentGameState, Battle.GetCurrentPlayerTape()));
        // Player 1 has 4 cells left and asks for 13 on row 8, so nothing is laid and the turn does
        // not pass.
        Play("drag 0 0 12 0", "drag 0 2 12 2", "drag 0 4 12 4", "drag 0 6 0 6", "drag 0 8 12 8");
        Assert.Equal((Idle, Player1pTurn, 4), (Board.FieldData[0, 8], Battle.CurrentGameState, Battle.GetCurrentPlayerTape()));
    }
}
