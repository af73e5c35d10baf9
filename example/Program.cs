// The start: does Unity's player's part for the four scenes and turns typed commands into the
// buttons and mouse input a player gives, a line at a time, until the end of input.
using System;
using System.Linq;
using common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;

Scenes.Register();
Host.LoadScene(0);
Commands.Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!Commands.Run(line)) Console.WriteLine(Commands.Help);
    Commands.Show();
}

public static class Commands
{
    public const float FrameTime = 1f / 30;
    public const string Help =
        "commands: staffroll | start | scene NAME | skin A B | drag X1 Y1 X2 Y2 | peel X Y | wait SECONDS";

    /// <summary>
    /// Does what the line says, then runs two quiet frames so a scene it asked for is loaded and
    /// started; false when the line can't be read.
    /// </summary>
    public static bool Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var n = w.Skip(1).Select(s => int.TryParse(s, out var v) ? v : (int?)null).ToArray();
        bool numbers(int count) => n.Length == count && n.All(v => v.HasValue);
        var title = GameObject.Find("StaffRollManager")?.GetComponent<StaffRollManager>();
        switch (w.FirstOrDefault())
        {
            case "staffroll" when w.Length == 1 && title != null:
                title.OnClickButton();
                break;
            case "start" when w.Length == 1 && title != null:
                title.OnclickStart();
                SceneChanger.Instance.SceneChnage("SkinScene");
                break;
            case "scene" when w.Length == 2:
                SceneChanger.Instance.SceneChnage(w[1]);
                break;
            case "skin" when w.Length == 3 && Enum.TryParse(w[1], out Define.SkinType a) && Enum.TryParse(w[2], out Define.SkinType b):
                GameDate.Instance.SkinType1P = a;
                GameDate.Instance.SkinType2P = b;
                break;
            case "drag" when numbers(4):
                Frame(Cell(n[0].Value, n[1].Value), true, false);
                Frame(Cell(n[2].Value, n[3].Value), true, false);
                Frame(Cell(n[2].Value, n[3].Value), false, false);
                break;
            case "peel" when numbers(2):
                Frame(Cell(n[0].Value, n[1].Value), false, true);
                Frame(Cell(n[0].Value, n[1].Value), false, false);
                break;
            case "wait" when w.Length == 2 && float.TryParse(w[1], out var seconds):
                for (float t = 0; t < seconds; t += FrameTime) Frame(Input.mousePosition, false, false);
                break;
            default:
                return false;
        }

        Frame(Input.mousePosition, false, false);
        Frame(Input.mousePosition, false, false);
        return true;
    }

    /// <summary>
    /// The screen point of a cell's centre as the camera looking down on the board sees it.
    /// </summary>
    public static Vector3 Cell(int x, int y)
    {
        var world = GridPos.CellCenterToWorld(new Vector2Int(x, y), Scenes.FieldOrigin, Scenes.CellSize, 0);
        var eye = Scenes.CameraPosition;
        return new Vector3(world.x - eye.x, world.z - eye.z, eye.y - world.y);
    }

    static void Frame(Vector3 mouse, bool left, bool right)
    {
        Host.SetMouse(mouse, left, right);
        Host.Frame(FrameTime);
    }

    /// <summary>
    /// The credit text while shown. Game: the board, top row first (. empty, a/b tape, A/B
    /// territory of 1P/2P), the turn and the tape left. Result: each side's points, mark and skin.
    /// </summary>
    public static void Show()
    {
        var scene = SceneManager.GetActiveScene().name;
        Console.WriteLine("== " + scene);
        var credit = GameObject.Find("CreditText");
        if (credit != null) Console.WriteLine("shown: " + credit.GetComponent<Text>().text);
        if (scene == "Game")
        {
            var field = GameObject.Find("InputManager").GetComponent<InputManager>().field.FieldData;
            Console.WriteLine("   0123456789012");
            for (int y = field.GetLength(1) - 1; y >= 0; y--)
                Console.WriteLine($"{y}  " + string.Concat(Enumerable.Range(0, field.GetLength(0)).Select(x => ".abAB"[(int)field[x, y]])));
            var battle = GameObject.Find("BattleManager").GetComponent<BattleManager>();
            var point = GameObject.Find("PointNum(Clone)");
            if (point != null) Console.WriteLine("popup " + point.GetComponentInChildren<TMPro.TextMeshPro>().text);
            Console.WriteLine($"{battle.CurrentGameState}, tape left {battle.GetCurrentPlayerTape()}");
        }
        else if (scene == "Result")
        {
            foreach (var p in new[] { "1P", "2P" })
                Console.WriteLine($"{p}: {GameObject.Find("Pt" + p).GetComponent<Text>().text} " +
                    $"mark {GameObject.Find("Judge" + p).GetComponent<Image>().sprite?.name ?? "-"} " +
                    $"skin {GameObject.Find("Skin" + p).GetComponent<Image>().material?.name ?? "-"}");
        }
    }
}
