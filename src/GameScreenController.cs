/*
 * Sizes the drag panel's grid cells once in Awake, forwards shape pickups and drops to the spawner
 * singleton, and saveGame stores the session as the active game before loading the summary scene.
 */
using UnityEngine;

using UnityEngine.UI;


public class GameScreenController : TimedGameController {
	// Class setup
	public GameSession game;
	public static GameScreenController instance;
	public int gridRows = 10;
	public int gridCols = 10;

	public Text scoreLabel;
	public GameObject textPanel;
	private Vector2 touchPos;

	public GameObject dropPanel;

	public GameObject dragPanel;
	public GridLayoutGroup dragLayout;

	private void Awake() {
		instance = this;
		prepareView();
	}

	private void prepareView() {
		RectTransform dragRt = (RectTransform)dragPanel.transform;
		// Panel width minus twice the spacing, split over the columns, floored and shrunk by 4:
		// width 500, spacing 10 and 10 columns give floor(480 / 10) - 4 = 44.
		float cellWidth = Mathf.Floor((dragRt.rect.width - (dragLayout.spacing.x * 2)) / gridCols) - 4;
		float cellHeight = Mathf.Floor((dragRt.rect.width - (dragLayout.spacing.y * 2)) / gridRows) - 4;
		dragLayout.cellSize = new Vector2(cellWidth, cellHeight);

		float blockWidth = cellWidth * 3.0f; // block size, 3x3
		// Uses the old spacing above before replacing it, to center a 3-cell block: 500 - 132 =
		// 368, halved to 184.
		float dragSpacing = (dragRt.rect.width - blockWidth) / 2.0f;
		dragLayout.spacing = new Vector2(dragSpacing, dragSpacing);
	}

	/// <summary>
	/// Always returns null, so callers get no parent transform from it.
	/// </summary>
	public Transform pickupItem(DraggableShape shape) {
		ShapeSpawnerView.instance.pickupShape(shape);

		return null;
	}

	public Transform dropItem(DraggableShape shape) {
		ShapeSpawnerView.instance.dropShape(shape);

		return null;
	}

	private void saveGame() {
		GameSession.ActiveGame = game;
		TransitionView.LoadScene(true, "summaryScene", Colors.black());
	}
}
