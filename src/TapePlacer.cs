/*
 * Runs the two-player tape board on a 13 by 9 cell grid. A left-button drag lays a strip from the
 * pressed cell to a snapped end cell, a right click peels the newest strip on a cell, and each
 * completed placement is checked for enclosures before the turn passes. A local State grid is kept
 * in step with input.field.FieldData and its per-cell history, so a change to one must update the
 * other. A placement goes through the tape budget check, grid marking, segment spawn, UseTape,
 * OnPasteCall, the game-over check and enclosure handling, then ends in game over or a turn
 * switch.
 */
using System.Collections.Generic;
using System.Linq;
using common;
using TMPro;
using UnityEngine;

public class TapePlacer : MonoBehaviour
{
    public enum State
    {
        Empty,
        Tape,
        Filled
    }

    /// <summary>
    /// World size of one cell. Cell (x, y) is centred at fieldOrigin + ((x + 0.5) * cellSize, 0, (y
    /// + 0.5) * cellSize), so with size 3, cell (2, 1) sits at offset (7.5, 0, 4.5).
    /// </summary>
    [SerializeField] float cellSize = 3f;
    /// <summary>
    /// Not serialized, so the board is 13 by 9 whatever the Inspector shows; the arrays in Awake
    /// and InBounds both size from it.
    /// </summary>
    Vector2Int gridSize = new Vector2Int(13, 9);
    [SerializeField] float tapeY = 0.05f;
    [SerializeField] float thicknessScale = 0.25f;

    [Header("Refs")] [SerializeField] InputManager input;

    [SerializeField] TapeSegmentView tapePrefab;
    [SerializeField] Transform tapeRoot;
    [SerializeField] Transform territoryRoot;
    [SerializeField] GameObject territoryPrefab;
    [Header("Materials")]
    [SerializeField] SkinContainer skinContainer;
    [SerializeField] Material previewMat;
    /// <summary>
    /// Filled in Awake from player 1's skin. In the same step, the Inspector value of confirmedMat2
    /// is replaced by player 2's skin.
    /// </summary>
    Material confirmedMat;
    [SerializeField] Material confirmedMat2;
    [SerializeField] Material territoryMat1;
    [SerializeField] Material territoryMat2;
    
    [Header("Field")] [SerializeField] Vector3 fieldOrigin; // フィールド左下のワールド座標

    [SerializeField] BattleManager battleManager;

    /// <summary>
    /// Local z added to each new segment. It falls by one after each confirmed strip (0, -1, -2,
    /// ...), so each strip gets its own depth; the preview is offset by the current value.
    /// </summary>
    float tapeZ;
    private static float tapeZOffset = -1;
    /// <summary>
    /// True when the last placed strip's start and snapped end share a row; passed to OnPasteCall.
    /// </summary>
    bool isLongDirectionHorizontal = true;

    /// <summary>
    /// Cell under the cursor at the left press. It is null when no drag is in progress, which makes
    /// the hold and release blocks skip.
    /// </summary>
    Vector2Int? startCell;
    /// <summary>
    /// Single preview strip, created on a press that hits a cell when none exists, and destroyed on
    /// release.
    /// </summary>
    TapeSegmentView previewSegment;

    // 状態保持
    State[,] grid;
    /// <summary>
    /// One floor tile per cell, built in Start and given a player's territory material when its
    /// cell is enclosed.
    /// </summary>
    GameObject[,] territoryObjects;

    public CardBoardAnim cardBoardAnim;

    void Awake()
    {
        // grid holds Tape where FieldData has a pasted chip, Filled for enclosed cells and Empty
        // otherwise. Both arrays are indexed [x, y].
        grid = new State[gridSize.x, gridSize.y];
        territoryObjects = new GameObject[gridSize.x, gridSize.y];
        // GameDate.Instance must already hold both skin types when this Awake runs.
        confirmedMat = skinContainer.GetMaterial(GameDate.Instance.SkinType1P);
        confirmedMat2 = skinContainer.GetMaterial(GameDate.Instance.SkinType2P);
        
        //マスクマテリアル
        var materials1 = meter1PRenderer.materials;
        // Renderer.materials returns a copy, so slot 0 is replaced in the array and the array is
        // assigned back, giving each player's meter their skin material.
        materials1[0] = skinContainer.GetMaterial(GameDate.Instance.SkinType1P);
        meter1PRenderer.materials = materials1;
        
        var materials2 = meter2PRenderer.materials;
        materials2[0] = skinContainer.GetMaterial(GameDate.Instance.SkinType2P);
        meter2PRenderer.materials = materials2;
    }

    void Start()
    {
        for (int x = 0; x < gridSize.x; x++)
        {
            for (int y = 0; y < gridSize.y; y++)
            {
                //board状のCubeを生成
                GameObject obj = Instantiate(territoryPrefab, territoryRoot);
                // Each tile is centred in its cell and flattened to a tenth of its height; 117
                // tiles are made in all.
                obj.transform.position = fieldOrigin + new Vector3((x + 0.5f) * cellSize, 0, (y + 0.5f) * cellSize);
                obj.transform.localScale = new Vector3(1, 0.1f, 1);
                territoryObjects[x, y] = obj;
            }
        }
    }

    void Update()
    {
        // Only Wait is handled. No input is read before the battle starts, and every other state
        // falls through to the input code.
        switch (battleManager.CurrentGameState)
        {
            case BattleManager.GameState.Wait:
                // バトルが始まるまで処理しない
                return;
        }

        /* ① ピール */
        if (Input.GetMouseButtonDown(1) && IsPeelAllowed(battleManager.CurrentGameState))
        {
            // Peeling needs a tape cell inside the board and a turn that allows a peel;
            // IsPeelAllowed decides the latter.
            if (TryGetCell(out var p) && InBounds(p) && grid[p.x, p.y] == State.Tape)
            {
                // The newest strip whose covered cells include the clicked cell is removed, as the
                // history below undoes the newest entry; the drag preview is not a strip.
                foreach (Transform child in tapeRoot.Cast<Transform>().Reverse())
                {
                    var seg = child.GetComponent<TapeSegmentView>();
                    if (seg != null && seg != previewSegment && seg.CoveredCells != null && seg.CoveredCells.Contains(p))
                    {
                        // Each covered cell steps its FieldData history back one entry and derives
                        // its grid state again.
                        foreach (var cell in seg.CoveredCells)
                        {
                            if (!InBounds(cell)) continue;

                            /* -------- FieldData を 1 ステップ戻す -------- */
                            var history = input.field.FieldDataHistory[cell];
                            var curState = input.field.FieldData[cell.x, cell.y];

                            // 現在の Chip が履歴末尾と同じなら、その 1 件を削除
                            if (history.Count > 0 && history[history.Count - 1] == curState &&
                                history[history.Count - 1] != Define.FieldChipState.Idle)
                            {
                                // Example: history [Idle, PastedPlayer1, PastedPlayer2] with
                                // current PastedPlayer2 drops the last entry. FieldData then
                                // becomes PastedPlayer1 and the grid cell becomes Tape. An Idle
                                // entry at the end is never removed.
                                history.RemoveAt(history.Count - 1);
                            }

                            // 取り除いた後の末尾に基づいて FieldData を復元
                            if (history.Count > 0)
                            {
                                var prev = history[history.Count - 1];
                                input.field.FieldData[cell.x, cell.y] = prev;
                                // Only the two pasted states count as Tape, so a cell marked
                                // Filled is reset to Empty unless its restored state is pasted.
                                grid[cell.x, cell.y] =
                                    prev == Define.FieldChipState.PastedPlayer1 ||
                                    prev == Define.FieldChipState.PastedPlayer2
                                        ? State.Tape
                                        : State.Empty;
                            }
                            else
                            {
                                // 完全にクリアしたい場合
                                input.field.FieldData[cell.x, cell.y] = Define.FieldChipState.Idle;
                                // A later peel of this cell finds Idle at the end, keeps it and
                                // restores Idle again instead of emptying the list.
                                history.Add(Define.FieldChipState.Idle); // 空の上書だけしたい時
                                grid[cell.x, cell.y] = State.Empty;
                            }
                        }

                        Destroy(child.gameObject);
                        // 各ターン、設置の回数を決める
                        if (battleManager.CurrentGameState == BattleManager.GameState.Player1pTurn)
                        {
                            // The count also serves as the index of the next peel icon to hide, so
                            // each list needs an entry for every peel up to that player's limit.
                            peelUIObjects1[player1PeelCount].SetActive(false);
                            player1PeelCount = player1PeelCount + 1;
                        }
                        else if (battleManager.CurrentGameState == BattleManager.GameState.Player2pTurn)
                        {
                            peelUIObjects2[player2PeelCount].SetActive(false);
                            player2PeelCount = player2PeelCount + 1;
                        }

                        // Blocks a second peel until a strip is placed, and the break stops after
                        // one strip is removed.
                        peeledThisTurn = true;
                        break;
                    }
                }
            }
        }

        /* ② ドラッグ設置 */
        if (Input.GetMouseButtonDown(0))
        {
            // Plays on every left press, including one off the board.
            AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.tape_pull);

            if (TryGetCell(out var c))
            {
                startCell = c;
                if (previewSegment == null)
                {
                    // Reused by later drags until a release destroys it.
                    previewSegment = Instantiate(tapePrefab, tapeRoot);
                    previewSegment.SetMaterial(previewMat);
                    previewSegment.transform.localPosition += new Vector3(0, 0, tapeZ);
                }
            }
        }

        if (startCell.HasValue && Input.GetMouseButton(0))
        {
            if (TryGetCell(out var cur))
            {
                var start = startCell.Value;

                var end = GridUtil.SnapAxisAligned(start, cur);

                // The preview is rebuilt every frame of the hold, from the start to the snapped
                // cursor cell.
                previewSegment.Setup(start, end, fieldOrigin, cellSize, tapeY, thicknessScale);
                previewSegment.transform.localPosition += new Vector3(0, 0, tapeZ);
                previewSegment.SetMaterial(previewMat);
            }
        }

        // Captured before any turn switch and passed to OnPasteCall and OnEncloseCall as the
        // placing turn.
        var gm = battleManager.CurrentGameState;
        if (startCell.HasValue && Input.GetMouseButtonUp(0))
        {
            // Both sounds play on any release during a drag, even when the placement is then
            // cancelled.
            AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.tape_rip);
            AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.tape_put);

            if (TryGetCell(out var end))
            {
                var start = startCell.Value;
                var snappedEnd = GridUtil.SnapAxisAligned(start, end);

                var cells = GridUtil.GetCellsAxisAligned(start, snappedEnd);
                // A strip longer than the current player's remaining tape is dropped. For example,
                // 5 cells with 4 left destroys the preview, places nothing and keeps the turn.
                if (cells.Count > battleManager.GetCurrentPlayerTape())
                {
                    if (previewSegment != null) Destroy(previewSegment.gameObject);
                    startCell = null;
                    return;
                }

                // Out-of-bounds cells are skipped in the grid but still counted in cells.Count for
                // UseTape.
                foreach (var cell in cells)
                {
                    if (InBounds(cell))
                    {
                        grid[cell.x, cell.y] = State.Tape;
                    }
                }
                //投稿確定用
                var seg = Instantiate(tapePrefab, tapeRoot);
                seg.Setup(start, snappedEnd, fieldOrigin, cellSize, tapeY, thicknessScale);
                seg.transform.localPosition += new Vector3(0, 0, tapeZ);
                // Moves the depth for the next strip.
                tapeZ += tapeZOffset;

                if (battleManager.CurrentGameState == BattleManager.GameState.Player1pTurn)
                {
                    // Confirmed strips take the placing player's skin material; any state other
                    // than Player1pTurn uses player 2's.
                    seg.SetMaterial(confirmedMat);
                }
                else
                {
                    seg.SetMaterial(confirmedMat2);
                }

                isLongDirectionHorizontal = start.y == snappedEnd.y;
                battleManager.UseTape(cells.Count);
                if (previewSegment != null) Destroy(previewSegment.gameObject);
                // Clears the one-peel lock for the turn that follows.
                peeledThisTurn = false;
            }
            else
            {
                // Releasing off the board cancels without spending tape or passing the turn.
                if (previewSegment != null) Destroy(previewSegment.gameObject);
                startCell = null;
                return;
            }
            
            input.field.OnPasteCall(startCell.Value, end, gm, isLongDirectionHorizontal);
            startCell = null;

            // Checked right after the tape is used but acted on only after the enclosure handling
            // below, so the final strip's enclosure is still processed.
            GameOverCalled = battleManager.CheckGameOver();

            var enclosed = EnclosureSolver.GetEnclosedCells(input.field.FieldData, ignorePasted: true);
            foreach (var c in enclosed)
            {
                // Cells are marked Filled at once, while tile materials wait for the callback
                // passed to OnEncloseCall.
                grid[c.x, c.y] = State.Filled;
            }

            if (enclosed.Count > 0)
            {
                input.field.OnEncloseCall(enclosed, gm, () =>
                {
                    foreach (var cell in enclosed)
                    {
                        var ob = territoryObjects[cell.x, cell.y].GetComponent<MeshRenderer>();
                        if (battleManager.CurrentGameState == BattleManager.GameState.Player1pTurn)
                        {
                            ob.material = territoryMat1;
                        }
                        else
                        {
                            ob.material = territoryMat2;
                        }
                    }
                });
            }

            // Centre of the enclosed tiles, used for the popup: two cells at x 1.5 and 4.5 give
            // 3.0.
            Vector3 average = Vector3.zero;
            foreach (var cell in enclosed)
            {
                average += territoryObjects[cell.x, cell.y].transform.position;
            }

            if (enclosed.Count > 0)
            {
                average /= enclosed.Count;

                // The popup shows + and the number of enclosed cells. It and the particle object,
                // chosen by the state before the turn switch, are destroyed after one second.
                var pointNum = Instantiate(pointNumPrefab, average, Quaternion.identity);
                var getGaugeParticle = Instantiate(battleManager.CurrentGameState==BattleManager.GameState.Player1pTurn ? get1PlayerParticle: get2PlayerParticle, average, Quaternion.identity);
                pointNum.GetComponentInChildren<TextMeshPro>().text = "+" + enclosed.Count.ToString();
                Destroy(pointNum, 1f);
                Destroy(getGaugeParticle.gameObject, 1f);
                AudioManager.Instance.PlaySE(AudioClipContainer.AudioType.getGrid);
            }
            
            // Game over disables this component, so Update stops and the turn is not switched.
            if (GameOverCalled)
            {
                battleManager.GameOver();
                this.enabled = false;
                return;
            }

            // Passes the turn; the card board animation plays on both switches.
            if (battleManager.CurrentGameState == BattleManager.GameState.Player1pTurn)
            {
                cardBoardAnim.PlayCardBoardAnim();
                battleManager.SetGameState(BattleManager.GameState.Player2pTurn);
            }
            else if (battleManager.CurrentGameState == BattleManager.GameState.Player2pTurn)
            {
                battleManager.SetGameState(BattleManager.GameState.Player1pTurn);
                cardBoardAnim.PlayCardBoardAnim();
            }
        }
    }

    /// <summary>
    /// On failure the cell is (0, 0), so callers must check the result. The cell is not
    /// bounds-checked here.
    /// </summary>
    bool TryGetCell(out Vector2Int cell)
    {
        cell = default;
        if (!input.TryScreenToCell(Input.mousePosition, out var x, out var y))
            return false;
        cell = new Vector2Int(x, y);
        return true;
    }

    public GameObject pointNumPrefab; // セル数表示
    [SerializeField] ParticleSystem  get1PlayerParticle;
    [SerializeField] ParticleSystem get2PlayerParticle;

    [SerializeField] MeshRenderer meter1PRenderer;
    [SerializeField] MeshRenderer meter2PRenderer;
    
    private int player1PeelCount = 0; // Player1がテープを剥がした回数
    private int player2PeelCount = 0; // Player2がテープを剥がした回数
    /// <summary>
    /// By default player 1 may peel twice and player 2 once; the counters are only ever increased.
    /// </summary>
    [SerializeField] private int peelLimitForPlayer1 = 2;
    [SerializeField] private int peelLimitForPlayer2 = 1;
    /// <summary>
    /// Set from CheckGameOver after each confirmed placement.
    /// </summary>
    private bool GameOverCalled = false;

    /// <summary>
    /// Indexed by the player's peel count; each peel hides the next entry.
    /// </summary>
    [SerializeField] private List<GameObject> peelUIObjects1;
    [SerializeField] private List<GameObject> peelUIObjects2;

    private bool peeledThisTurn = false;

    /// <summary>
    /// Refuses once this turn has peeled, and in any state other than the two turn states.
    /// Otherwise it compares the player's count with their limit; for example, player 2 with one
    /// peel done and a limit of 1 is refused.
    /// </summary>
    private bool IsPeelAllowed(BattleManager.GameState player)
    {
        if (peeledThisTurn) return false; // もう剥がした
        if (player == BattleManager.GameState.Player1pTurn)
            return player1PeelCount < peelLimitForPlayer1;
        if (player == BattleManager.GameState.Player2pTurn)
            return player2PeelCount < peelLimitForPlayer2;

        return false;
    }


    /// <summary>
    /// Valid cells run from (0, 0) to (12, 8).
    /// </summary>
    bool InBounds(Vector2Int c) => c.x >= 0 && c.y >= 0 && c.x < gridSize.x && c.y < gridSize.y;
}
