/*
 * Decides whether play is stuck: with the grid set by setupGrid, the game counts as complete only
 * when shapes are on offer and none fits anywhere.
 */
using UnityEngine;

public class CubeCubeSolver {
    private GameGrid gameGrid;

    public void setupGrid(GameGrid newGrid) {
        gameGrid = newGrid;
    }

    public bool checkGameComplete() {
        if (ShapeSpawnerView.instance.shapes.Count > 0) {
            foreach (GameShape shape in ShapeSpawnerView.instance.shapes) {
                if (gameGrid.canPlaceShapeAnywhere(shape))
                    return false;
            }
            return true;
        }
        return false;
    }
}
