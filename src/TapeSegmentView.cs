using System.Collections.Generic;
using UnityEngine;

public class TapeSegmentView : MonoBehaviour
{
    [SerializeField] private MeshRenderer meshRenderer;

    /// <summary>
    /// This holds the scale set by the last Setup call. It stays zero until Setup runs.
    /// </summary>
    private Vector3 initialScale;
    public Vector3 InitialScale => initialScale;
    /// <summary>
    /// This is null until Setup has been called.
    /// </summary>
    public List<Vector2Int> CoveredCells { get; private set; }

    public void SetMaterial(Material mat)
    {
        meshRenderer.material = mat;
    }

    public void Setup(
        Vector2Int a,
        Vector2Int b,
        Vector3 fieldOrigin,
        float cellSize,
        float y,
        float thicknessScale = 1f)
    {
        // Equal rows count as horizontal, so a single-cell segment (a == b) takes the horizontal
        // branch. Any pair that differs in row is sized by its row span.
        bool horizontal = a.y == b.y; // grid基準での向き。trueなら横に広がる

        // 中点を通常座標で計算
        Vector3 startPos = GridPos.CellCenterToWorld(a, fieldOrigin, cellSize, y);
        Vector3 endPos = GridPos.CellCenterToWorld(b, fieldOrigin, cellSize, y);
        // The segment is centred between the two end cells, so its mesh stretches symmetrically
        // toward both ends.
        Vector3 worldPos = (startPos + endPos) * 0.5f;

        // 位置
        transform.position = worldPos;

        // 距離 = マス数(絶対値) × cellSize
        float distance = (horizontal ? Mathf.Abs(b.x - a.x) + 1 :
                                       Mathf.Abs(b.y - a.y) + 1) * cellSize;

        // 90度回転させて平面状態にする
        transform.rotation = horizontal ? Quaternion.Euler(90f, 0f, 0f) :
                                          Quaternion.Euler(90f, 0f, 90f);

        // 厚み方向は実寸
        float lengthWorld = cellSize * thicknessScale;

        // The length counts both end cells inclusively. For a=(2,5), b=(6,5) and cellSize 1,
        // distance is 5 and the x scale is 5/3.
        transform.localScale = new Vector3(
            distance / 3f,
            1f,
            lengthWorld / 3f
        );

        // 初期scaleを記憶
        initialScale = transform.localScale;

        // 包含セル配列として状態保持
        CoveredCells = GridUtil.GetCellsAxisAligned(a, b);
    }
}
