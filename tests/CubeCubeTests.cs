/*
 * Runs the block puzzle through the engine host. Job tests start the program with Load, move tray
 * shapes by real drags with Drop, and read labels, grid slots and PlayerPrefs, while rule tests
 * call the grid, solver, session and timer directly. Game, Tray and Grid read the live singletons
 * on each use, so they work only after Load has built the scene. Cells are (col, row) on a 10 × 10
 * board whose slot index is row × 10 + col, and a shape's mask rows run top first, going down from
 * the given row. Fill stamps cubes with the score put back, so a test can set up a position and
 * then score only the move it makes.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The block puzzle through play's scene builder, as the program runs it: one test per
/// job, then the rules the jobs rest on (grid, solver, session scoring, timer).
/// </summary>
public class CubeCubeTests : EngineTest
{
    private static CubeCubeGameController Game { get { return CubeCubeGameController.instance; } }
    private static ShapeSpawnerView Tray { get { return ShapeSpawnerView.instance; } }
    private static GameGrid Grid { get { return Game.gameGrid; } }

    /// <summary>
    /// Starts the program on the puzzle, in a tournament match with the given rules if any. Unless
    /// it is the first run, the help was seen before and the round begins after its 1 s lead-in.
    /// </summary>
    private static void Load(bool firstRun = false, string rules = null)
    {
        // A non-null rules string makes this a tournament start; the match command then sets the
        // rules, and the launch call starts the match before the scene loads.
        Play.Commands.Start(AppModel.GameConfig.CubeCube, rules != null);
        if (rules != null)
        {
            Play.Commands.Run("match " + rules, TextWriter.Null);
            SkillzCrossPlatform.LaunchSkillz(null);
        }
        if (!firstRun)
            PlayerPrefs.SetInt("FTUE_seen_cubecube", 1);
        SceneManager.LoadScene(AppModel.GameScene(AppModel.GameConfig.CubeCube));
        // Two seconds cover the scene start and the 1 s lead-in, so the round is playing when Load
        // returns.
        EngineHost.Run(2f);
    }

    private static string Text(string name)
    {
        // Only active objects count, and First throws when none has that name, so a missing label
        // fails the test at this call.
        return Play.Commands.Hierarchy().Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<Text>().text).First();
    }

    private static Vector2 Centre(Transform t)
    {
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so the mean of
        // corners 0 and 2 is the rect's centre in world space.
        Vector3[] corners = new Vector3[4];
        ((RectTransform)t).GetWorldCorners(corners);
        return (corners[0] + corners[2]) / 2f;
    }

    /// <summary>The tray shape on panel 0..2, first made of the given rows (top first, bit c = column c).</summary>
    private static DraggableShape Shape(int panel, params int[] masks)
    {
        // Giving masks reshapes the shape already dealt to that panel, so a test gets the shape it
        // needs; with no masks the dealt shape is returned as it is. Shape(0, 3) is two cubes side
        // by side, and masks 7, 7, 7 make a 3 × 3 block.
        DraggableShape shape = Tray.spawnPanels[panel].GetComponentInChildren<DraggableShape>();
        if (masks.Length > 0)
            shape.setShapeMasks(masks, Tray.cellSize, Tray.cellSpacing);
        return shape;
    }

    /// <summary>
    /// Drags the shape by its top-left cube so that cube lands on cell (col, row): a held shape
    /// follows the finger 1.2x across and 1.5x up, lifted 150; nudge moves the aim off the cell centre.
    /// </summary>
    private static void Drop(DraggableShape shape, int col, int row, float nudge = 0f)
    {
        Vector2 from = Centre(shape.transform);
        Vector2 cell = Centre(Grid.slots[row * 10 + col].transform) + Vector2.one * nudge;
        // The drag offset undoes the held shape's scaling: to move a cube 240 across and 450 up,
        // the finger moves 240 / 1.2 = 200 across and (450 − 150) / 1.5 = 200 up.
        Play.Commands.Drag(from, from + new Vector2((cell.x - from.x) / 1.2f, (cell.y - from.y - 150f) / 1.5f), 0.3f);
        // One second lets a snap, spring-back or line clear finish before the test reads the
        // board.
        EngineHost.Run(1f);
    }

    /// <summary>Puts cubes on the board as a placed shape (rows top first from cell col, row), score kept.</summary>
    private static void Fill(int col, int row, params int[] masks)
    {
        GameShape stamp = new GameObject("Stamp", typeof(RectTransform)).AddComponent<GameShape>();
        stamp.setShapeMasks(masks, Tray.cellSize, Tray.cellSpacing);
        // The score is saved before placing and restored by undoScore afterwards, so only the
        // moves a test drags later add points.
        float score = Game.game.score;
        Grid.placeShape(stamp, new Vector2(col, row), null);
        Game.game.undoScore(score);
        // Deactivating the stamp leaves just the placed cubes behind, which Cubes counts as slots
        // with a child.
        stamp.deactivate();
    }

    private static int Cubes()
    {
        // A slot holds a cube when it has a child, so this gives the number of filled cells; a
        // cleared line lowers it only once its clear has finished.
        return Grid.slots.Count(s => s.transform.childCount > 0);
    }

    // ---- jobs ----

    [Fact]
    public void FirstRunShowsHelpPagesToPageAndCloseThenTheRoundBegins()
    {
        Load(firstRun: true);
        InstructionsView help = Game.helpView;
        Assert.True(help.gameObject.activeInHierarchy);
        // While the help is up the timer is hidden, no shapes are dealt, and the second page's
        // items start transparent.
        Assert.Equal(0f, Game.timerView.GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Tray.shapes);
        Assert.Equal(0f, help.pages[1].revealItems[0].GetComponent<Text>().color.a);

        // A swipe from x = 900 to 300 pages forward to page 1, which fades that page's second item
        // in.
        Play.Commands.Drag(new Vector2(900f, 1060f), new Vector2(300f, 1060f), 0.3f);
        EngineHost.Run(1f);
        Assert.Equal(1, help.scrollView.pageControl.page);
        Assert.Equal(1f, help.pages[1].revealItems[1].GetComponent<Text>().color.a);
        Play.Commands.Click("Next");
        EngineHost.Run(1f);
        Assert.Equal(2, help.scrollView.pageControl.page);

        // Play closes the help, shows the timer, deals three shapes and opens input.
        Play.Commands.Click("Play");
        EngineHost.Run(1f);
        Assert.False(help.gameObject.activeInHierarchy);
        Assert.Equal(1f, Game.timerView.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(3, Tray.shapes.Count);
        Assert.True(Game.isInputActive());

        // Reloading the scene now skips the help, because finishing it once records it as seen.
        SceneManager.LoadScene(AppModel.GameScene(AppModel.GameConfig.CubeCube));
        EngineHost.Run(2f);
        Assert.False(Game.helpView.gameObject.activeInHierarchy);
        Assert.Equal(3, Tray.shapes.Count);
    }

    [Fact]
    public void DraggedShapePlacesWhereItFitsSpringsBackElseAndTheEmptyTrayRefills()
    {
        Load();
        // Mask 3 is two cubes side by side; aimed 15 off the cell centre, the shape still snaps
        // onto (0, 0) and scores 10 per cube.
        DraggableShape placed = Shape(0, 3);
        Drop(placed, 0, 0, 15f);
        Assert.Equal(Grid.getWorldPos(Vector2.zero), placed.transform.position);   // snapped onto the cell
        Assert.Equal(20f, Game.game.score);
        Assert.Equal(2, Cubes());

        // A single cube aimed at the taken cell (1, 0) goes back to its own panel and resting
        // place and scores nothing.
        DraggableShape single = Shape(1, 1);
        Vector3 rest = single.transform.position;
        Drop(single, 1, 0);
        Assert.Same(Tray.spawnPanels[1], single.transform.parent);
        Assert.Equal(rest, single.transform.position);
        Assert.Equal(20f, Game.game.score);

        // Two more singles empty the tray, which then refills to three: 20 + 10 + 10 = 40, and the
        // label shows the same.
        Drop(single, 5, 5);
        Drop(Shape(2, 1), 9, 9);
        Assert.Equal(40f, Game.game.score);
        Assert.Equal("40", Text("Score"));
        Assert.Equal(3, Tray.shapes.Count);
        Drop(Shape(0, 1), 2, 2);
        Assert.Equal(50f, Game.game.score);
    }

    [Fact]
    public void AHeldShapeMovesAlikeInAPanelWithPointAnchors()
    {
        Load();
        RectTransform panel = (RectTransform)Game.inPlayPanel;
        panel.anchorMin = panel.anchorMax = new Vector2(0.5f, 0.5f);
        panel.sizeDelta = new Vector2(Screen.width, Screen.height);
        Drop(Shape(0, 3), 0, 0);
        Assert.Equal(2, Cubes());
        Assert.Equal(20f, Game.game.score);
    }

    [Fact]
    public void FullLinesClearWithTheComboBonusAndConsecutiveClearsBuildAStreak()
    {
        Load();
        // Rows 1 and 0 are filled on columns 0 to 8, so a vertical pair dropped in column 9
        // completes both: 20 for two cubes plus 300 for two rows.
        Fill(0, 1, 511, 511);
        Drop(Shape(0, 1, 1), 9, 1);
        Assert.Equal(20f + 300f, Game.game.score);
        Assert.Contains("text Value: +300", Play.Commands.Screen());
        Assert.Equal(0, Cubes());

        // A clear right after a clear raises the streak to 2: 10 for the cube, 100 for the row and
        // a 250 streak bonus, reaching 680.
        Fill(0, 0, 511);
        Drop(Shape(1, 1), 9, 0);
        Assert.Equal(320f + 10f + 100f + 250f, Game.game.score);
        Assert.Equal(2, Game.game.streak);
        // The label is read only after 4 s, once it has caught up with the new total.
        EngineHost.Run(4f);
        Assert.Equal("680", Text("Score"));

        // A placement that clears nothing resets the streak to 0.
        Drop(Shape(2, 1), 0, 0);
        Assert.Equal(0, Game.game.streak);
    }

    [Fact]
    public void NoTrayShapeFittingEndsTheRoundOutOfMoves()
    {
        Load();
        // Two holes in every row and column: (c, c) and (c + 5, c).
        Fill(0, 9, Enumerable.Range(0, 10).Select(r => 1023 & ~(1 << (9 - r)) & ~(1 << ((14 - r) % 10))).ToArray());
        // Only the holes are empty and no 3 × 3 run of them exists, so these blocks fit nowhere.
        Shape(1, 7, 7, 7);
        Shape(2, 7, 7, 7);
        // The single cube fills hole (0, 0), leaving only the 3 × 3 blocks, so the round ends out
        // of moves and input stops.
        Drop(Shape(0, 1), 0, 0);
        Assert.Contains("text Out of Moves(Clone): Out of Moves", Play.Commands.Screen());
        Assert.False(Game.isInputActive());
        EngineHost.Run(1.5f);
        Assert.Equal("Out of Moves", Text("Title"));
    }

    [Fact]
    public void TheClockRunningOutEndsTheRoundSavesTheBestsAndTheSummaryButtonsWork()
    {
        Load();
        Drop(Shape(0, 1), 0, 0);
        // 180.5 s outlast the 180 s round, which ends with the one cube's 10 points.
        EngineHost.Run(180.5f);
        Assert.Contains("text Times Up(Clone): Time's Up", Play.Commands.Screen());
        EngineHost.Run(1.5f);
        Assert.Equal("10", Text("Final Score"));
        Assert.Equal("Time's Up", Game.scoreSummaryView.windowTitle.text);
        Assert.Equal(10, PlayerPrefs.GetInt("HIGHSCORE_cubecube"));
        Assert.Equal(10, PlayerPrefs.GetInt("CUBECUBE_TopScoreToday"));
        // Outside a match there is no Submit button.
        Assert.DoesNotContain("button Submit", Play.Commands.Screen());

        Play.Commands.Click("Restart");
        EngineHost.Run(1f);
        Assert.False(Game.scoreSummaryView.gameObject.activeSelf);
        Assert.Equal("0", Text("Score"));
        Assert.Equal(0, Cubes());
        Assert.Equal(3, Tray.shapes.Count);
        Assert.True(Game.isInputActive());

        // A home scene is registered so that Quit has somewhere to go.
        EngineHost.RegisterScene(AppModel.HomeScene, () => { });
        Play.Commands.Click("End");
        Play.Commands.Click("End Game");
        EngineHost.Run(1f);
        Play.Commands.Click("Quit");
        EngineHost.Run(1f);
        Assert.Equal(AppModel.HomeScene, EngineHost.ActiveScene);
    }

    [Fact]
    public void PausesSpendTimeoutsTheEndDialogAsksAndBackgroundingPauses()
    {
        Load(rules: "TimeoutMax=2");
        // Two seconds into the round the timeouts label shows both allowed timeouts.
        EngineHost.Run(2f);
        Assert.Equal("2", Text("Timeouts"));
        // Pausing spends one timeout and freezes the clock.
        Play.Commands.Click("Pause");
        Assert.Equal("You have 1 timeout remaining.", Text("Timeouts Left"));
        string time = Text("Time");
        EngineHost.Run(2f);
        Assert.Equal(time, Text("Time"));
        Play.Commands.Click("Resume");
        EngineHost.Run(1f);
        Assert.True(Game.isInputActive());

        // Going to the background and back spends the last timeout and leaves the game paused with
        // input off.
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        EngineHost.Run(2f);
        Assert.Equal("0", Text("Timeouts"));
        Assert.Equal("Zero timeouts remaining.\nThe clock will continue to run until the game ends.", Text("Timeouts Left"));
        Assert.False(Game.isInputActive());
        Play.Commands.Click("Resume");
        EngineHost.Run(1f);

        // With none left, Pause opens a dialog titled Game NOT Paused and the clock keeps running.
        Play.Commands.Click("Pause");
        Assert.Equal("Game NOT Paused", Text("Title"));
        time = Text("Time");
        EngineHost.Run(2f);
        Assert.NotEqual(time, Text("Time"));
        Play.Commands.Click("Resume");
        EngineHost.Run(1f);

        Play.Commands.Click("End");
        Assert.True(Game.endGameDialog.gameObject.activeSelf);
        // Cancel closes the end dialog and gives input back; End Game then ends the round as Game
        // Over.
        Play.Commands.Click("Cancel");
        EngineHost.Run(1f);
        Assert.False(Game.endGameDialog.gameObject.activeSelf);
        Assert.True(Game.isInputActive());
        Play.Commands.Click("End");
        Play.Commands.Click("End Game");
        EngineHost.Run(1f);
        Assert.Contains("text Title: Game Over", Play.Commands.Screen());
    }

    [Fact]
    public void MatchRulesApplyAndSaveReportsTheScore()
    {
        CubeCubeGameSession practice = new CubeCubeGameSession { multiplayer = false };
        GameSession.ActiveGame = practice;                      // left by a practice round, taken up again
        Load(rules: "RoundTime=20 ScorePlaceCube=5 ScoreClearRow=40 TimeoutMax=3");
        // The session left in ActiveGame is kept rather than replaced, and the match switches it
        // to multiplayer.
        Assert.Same(practice, Game.game);
        Assert.True(Game.game.multiplayer);
        Assert.Equal(":20", Text("Time"));
        Assert.Equal("3", Text("Timeouts"));
        Fill(0, 0, 511);
        Drop(Shape(0, 1, 1), 9, 1);
        // Two cubes at 5 each plus one row at 40 makes 50.
        Assert.Equal(2 * 5f + 40f, Game.game.score);

        // 22.5 s outlast the 20 s round; the match summary has Submit instead of Restart, and
        // Submit reports the 50.
        EngineHost.Run(22.5f);
        Assert.DoesNotContain("button Restart", Play.Commands.Screen());
        Play.Commands.Click("Submit");
        EngineHost.Run(1f);
        Assert.Equal(50f, SkillzSandbox.LastReportedScore);
    }

    // ---- rules ----

    [Theory]
    [InlineData(8, 9, true)]
    [InlineData(9, 9, false)]
    [InlineData(0, 0, false)]
    [InlineData(3, 5, false)]
    [InlineData(-1, -1, false)]
    public void AShapeFitsOnlyOnEmptyCellsOfTheBoard(int col, int row, bool fits)
    {
        Load();
        // One cube sits at (4, 4). A 2 × 2 block covers (col, row) to (col + 1, row − 1), so (8,
        // 9) fits, (9, 9) runs off the right edge, (0, 0) off the bottom, (3, 5) hits the cube,
        // and (-1, -1) is off the board.
        Fill(4, 4, 1);
        Assert.Equal(fits, Grid.canPlaceShape(Shape(0, 3, 3), new Vector2(col, row)));
    }

    [Fact]
    public void ARowAndAColumnClearTogetherSharingTheirCube()
    {
        Load();
        // A tray shape that is not on the board has grid position (-1, -1).
        Assert.Equal(new Vector2(-1f, -1f), Grid.getGridPos(Shape(0)));
        // Row 5 is filled except column 5 (1023 & ~32 = 991); then column 5 is filled from row 9
        // down with its gap at row 5, so the cube at (5, 5) completes both lines.
        Fill(0, 5, 1023 & ~(1 << 5));
        Fill(5, 9, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1);
        Grid.placeShape(Shape(0, 1), new Vector2(5f, 5f), null);
        // Both lines count, yet the streak rises by one only, and a second later both have
        // cleared.
        Assert.Equal(2, Grid.checkFills(0f));
        Assert.Equal(1, Game.game.streak);
        EngineHost.Run(1f);
        Assert.Equal(0, Cubes());
    }

    [Fact]
    public void TheSolverSeesNoMoveOnlyWhenNoTrayShapeFits()
    {
        Load();
        CubeCubeSolver solver = new CubeCubeSolver();
        // The solver is given the grid once and then sees the current board and tray on each
        // check.
        solver.setupGrid(Grid);
        // Mask 511 from column 1 fills columns 1 to 9 in every row, leaving only column 0 empty.
        Fill(1, 9, Enumerable.Repeat(511, 10).ToArray());
        Shape(0, 1, 1, 1, 1, 1);
        Shape(1, 3);
        Shape(2, 3);
        // The vertical five fits column 0, so the game is not over although both horizontal pairs
        // fit nowhere.
        Assert.False(solver.checkGameComplete());
        Shape(0, 3);
        // With that shape turned into a pair, no tray shape fits.
        Assert.True(solver.checkGameComplete());
        Tray.clearShapes();
        // An empty tray does not count as having no move.
        Assert.False(solver.checkGameComplete());
    }

    /// <summary>
    /// Row points grow faster than the row count, 100, 300 and 600 for 1, 2 and 3 rows, and any
    /// clear takes the streak from 0 to 1.
    /// </summary>
    [Theory]
    [InlineData(0, 0f, 0)]
    [InlineData(1, 100f, 1)]
    [InlineData(2, 300f, 1)]
    [InlineData(3, 600f, 1)]
    public void ClearedRowsScoreWithTheComboAndCountTowardsTheStreak(int rows, float points, int streak)
    {
        // A session built with its defaults needs no scene.
        CubeCubeGameSession game = new CubeCubeGameSession();
        game.setDefaultParams();
        Assert.Equal(points, game.scoreRowsClear(rows));
        Assert.Equal(streak, game.streak);
    }

    [Theory]
    [InlineData(0, 0f)]
    [InlineData(2, 250f)]
    [InlineData(3, 400f)]
    public void TheStreakBonusGrowsWithTheStreak(int streak, float bonus)
    {
        CubeCubeGameSession game = new CubeCubeGameSession();
        game.setDefaultParams();
        game.streak = streak;
        Assert.Equal(bonus, game.scoreStreak());
    }

    [Fact]
    public void MatchRulesOutOfRangeKeepTheDefaults()
    {
        CubeCubeGameSession game = new CubeCubeGameSession();
        game.setDefaultParams();
        // Zero or negative values leave the defaults: 180 s rounds and 10 per cube, so 30 for
        // three.
        game.addParams(0f, -1f, 0f, -1f, -1f, -1f, -1f, 0);
        Assert.Equal(180f, game.roundTime);
        Assert.Equal(30f, game.scorePlace(3));
        Assert.Equal(2 * 50f, game.scoreRowsClear(2));
        Assert.Equal(-1, game.timeoutMax);
    }

    [Theory]
    [InlineData(121f, 119f, "2 minutes left")]
    [InlineData(61f, 59f, "1 minute left")]
    [InlineData(31f, 30.5f, "30 seconds left")]
    [InlineData(11f, 10.5f, "10 seconds left")]
    [InlineData(45.5f, 44.5f, null)]
    public void TheTimerWarnsAtEachMinuteAndAtThirtyAndTenSeconds(float before, float now, string warning)
    {
        Load();
        // The first call sets the previous time, and the second, with its last argument true, is
        // the one whose crossing can raise a popup.
        Game.timerView.setTimer(before, 180f);
        Game.timerView.setTimer(now, 180f, true);
        // Warnings appear as active popups named Score Add(Clone); 45.5 → 44.5 crosses no minute,
        // 30 or 10 mark and shows none.
        string[] popups = Play.Commands.Hierarchy().Where(g => g.activeInHierarchy && g.name == "Score Add(Clone)").Select(g => g.GetComponent<Text>().text).ToArray();
        Assert.Equal(warning == null ? new string[0] : new[] { warning }, popups);
    }

    [Fact]
    public void TheClockHoldsForItsGraceThenCountsDownToTimesUp()
    {
        Load(rules: "RoundTime=5");
        // Load already ran 2 s, yet 0.9 s later the clock still reads :05, so it holds before it
        // starts counting.
        EngineHost.Run(0.9f);
        Assert.Equal(":05", Text("Time"));
        EngineHost.Run(1f);
        Assert.Equal(":04", Text("Time"));
        // 4.5 s later it reads :00, input has stopped and Time's Up shows.
        EngineHost.Run(4.5f);
        Assert.Equal(":00", Text("Time"));
        Assert.False(Game.isInputActive());
        Assert.Contains("text Times Up(Clone): Time's Up", Play.Commands.Screen());
    }

    [Fact]
    public void ATrayShapeWaitsForItsSlideInJustBelowItsPlace()
    {
        Load();
        Tray.spawnShapes(Game, 0);
        // Dealing afresh sets each shape below its resting place before it slides up.
        Vector3 waiting = Tray.shapes[2].transform.localPosition;   // its slide starts after 0.4 s
        EngineHost.Run(1f);
        // A second later shape 2 has risen the 50 to its resting place.
        Assert.Equal(Tray.shapes[2].transform.localPosition + Vector3.down * 50f, waiting);
    }

    [Fact]
    public void MatchRulesReadADecimalPointOnAnyLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a comma locale
        // The culture is restored in finally, even if Load throws, so later tests do not inherit
        // it; the rule was read during Load, so the assertion after still sees 20.5.
        try { Load(rules: "RoundTime=20.5"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(20.5f, Game.game.roundTime);
    }
}
