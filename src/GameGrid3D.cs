/*
 * Positions the slots created by the base setupGrid in row-major order, 50 units apart, starting
 * half the grid's width left of and half its height below the parent's origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameGrid3D : GameGrid
{
    public override void setupGrid(int cols, int rows, CubeCubeGameSession gameSession)
    {
        base.setupGrid(cols, rows, gameSession);

        float slotWidth = 50.0f;
        float slotHeight = 50.0f;

        int at = 0;
        float startX = slotWidth * -0.5f * cols;
        float startY = slotHeight * -0.5f * rows;
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                slots[at].transform.localPosition = new Vector3(startX + j * slotWidth, startY + i * slotHeight, 0.0f);
                at++;
            }
        }
    }
}
