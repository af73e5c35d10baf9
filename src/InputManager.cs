using UnityEngine;

public class InputManager : MonoBehaviour
{
    public Field field = new Field();

    [SerializeField] Vector3 fieldOrigin; // フィールド左下のワールド座標
    [SerializeField] float cellSize = 3f;

    /// <summary>
    /// Takes the screen point onto the board through the main camera; false when it lies off the
    /// board.
    /// </summary>
    public bool TryScreenToCell(Vector3 screenPos, out int x, out int y)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(screenPos);
        x = Mathf.FloorToInt((world.x - fieldOrigin.x) / cellSize);
        y = Mathf.FloorToInt((world.z - fieldOrigin.z) / cellSize);
        return x >= 0 && y >= 0 && x < field.FieldData.GetLength(0) && y < field.FieldData.GetLength(1);
    }
}
