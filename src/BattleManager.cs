using common;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    public enum GameState
    {
        Wait,
        Player1pTurn,
        Player2pTurn
    }

    public GameState CurrentGameState { get; private set; } = GameState.Wait;

    [SerializeField] InputManager input;
    /// <summary>
    /// Both players start with this many cells of tape.
    /// </summary>
    [SerializeField] int tapeLength = 30;

    int tape1P;
    int tape2P;

    void Start()
    {
        tape1P = tapeLength;
        tape2P = tapeLength;
        SetGameState(GameState.Player1pTurn);
    }

    public void SetGameState(GameState state)
    {
        CurrentGameState = state;
    }

    /// <summary>
    /// What the player whose turn it is has left; none while waiting.
    /// </summary>
    public int GetCurrentPlayerTape()
    {
        if (CurrentGameState == GameState.Player1pTurn) return tape1P;
        if (CurrentGameState == GameState.Player2pTurn) return tape2P;
        return 0;
    }

    public void UseTape(int n)
    {
        if (CurrentGameState == GameState.Player1pTurn) tape1P -= n;
        else if (CurrentGameState == GameState.Player2pTurn) tape2P -= n;
    }

    /// <summary>
    /// A player with no tape left could never lay a strip, so the match ends then.
    /// </summary>
    public bool CheckGameOver()
    {
        return tape1P <= 0 || tape2P <= 0;
    }

    /// <summary>
    /// Each player's points are the cells of the field that are that player's territory.
    /// </summary>
    public void GameOver()
    {
        SetGameState(GameState.Wait);
        int point1P = 0;
        int point2P = 0;
        foreach (var state in input.field.FieldData)
        {
            if (state == Define.FieldChipState.FilledPlayer1) point1P++;
            else if (state == Define.FieldChipState.FilledPlayer2) point2P++;
        }

        ResultContainer.point1P = point1P;
        ResultContainer.point2P = point2P;
        SceneChanger.Instance.SceneChnage("Result");
    }
}
