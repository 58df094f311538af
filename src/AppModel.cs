using System.Collections.Generic;

/// <summary>
/// App-wide settings: which game this build is, whether Skillz tournaments are on (both read from
/// the build-settings asset, TetherBuildConfig), scene names and the analytics key.
/// </summary>
public class AppModel
{
    /// <summary>
    /// The games of the collection. Not every one has a scene in this project.
    /// </summary>
    public enum GameConfig
    {
        Backgammon,
        Basketball,
        Blitz21,
        Bubble,
        Cribbage,
        CubeCube,
        Freecell,
        Golf,
        GolfSolitaire,
        Klondike,
        MatchGame,
        Pipe,
        Poker,
        Pyramid,
        Question,
        Spider,
        ThreeSQ,
        Word,
        WordMatch,
        Marble,
        Sweeper,
        Chessy,
        TwoSQ,
        CubeArena,
    }

    private static AppModel instance = null;
    /// <summary>
    /// Created lazily.
    /// </summary>
    public static AppModel Instance { get { return instance ?? (instance = new AppModel()); } }

    /// <summary>
    /// The build config's game; the first GameConfig when no TetherBuildConfig asset is loaded.
    /// </summary>
    public static GameConfig ActiveConfig
    {
        get { return TetherBuildConfig.Instance != null ? TetherBuildConfig.Instance.ActiveConfig : default(GameConfig); }
    }

    /// <summary>
    /// The build config's Skillz switch; off when no TetherBuildConfig asset is loaded.
    /// </summary>
    public static bool SkillzEnabled
    {
        get { return TetherBuildConfig.Instance != null && TetherBuildConfig.Instance.SkillzEnabled; }
    }

    /// <summary>
    /// The home screen's scene name.
    /// </summary>
    public const string HomeScene = "Home";

    /// <summary>
    /// A game's scene is named after its config, e.g. "CubeCube".
    /// </summary>
    public static string GameScene(GameConfig config)
    {
        return config.ToString();
    }

    /// <summary>
    /// Amplitude project key. Empty means Analytics never initialises Amplitude.
    /// </summary>
    public const string AmplitudeId = "";

    /// <summary>
    /// A server reply (parsed JSON) goes to the active game session; a null reply, or no active
    /// session, changes nothing.
    /// </summary>
    public void loadFromJson(Dictionary<string, object> data)
    {
        if (data != null && GameSession.ActiveGame != null)
        {
            GameSession.ActiveGame.updateFromJson(data);
        }
    }
}
