/*
 * ScriptableObject asset holding build-wide settings. It records whether Skillz is on, which
 * Skillz environment and game config are active, a major-minor-build version per game and a splash
 * screen config per game. Instance lazily loads the first asset of this type found in any
 * Resources folder and caches it. getVersion, setVersion and getSplashScreenConfig each map an
 * AppModel.GameConfig value to its matching field through a switch. Adding a game therefore means
 * adding fields and a case to every switch.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "New Config", menuName = "Tether/New Build Config")]
public class TetherBuildConfig : ScriptableObject
{
    /// <summary>
    /// Unity's overloaded null check treats a destroyed or unloaded asset as null, so the getter
    /// reloads it in that case.
    /// </summary>
    private static TetherBuildConfig _instance;
    public static TetherBuildConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                // An empty path searches every Resources folder. If more than one config asset
                // exists, the one used depends on the order LoadAll returns them in.
                TetherBuildConfig[] configs = Resources.LoadAll<TetherBuildConfig>("");
                // With no asset found nothing is cached and null is returned, so every later
                // access searches again and callers must handle a null Instance.
                if (configs.Length > 0)
                    _instance = configs[0];
            }
            return _instance;
        }
    }

    /// <summary>
    /// These values are serialized into the asset. The field initializers only seed a newly created
    /// config, and after that the values stored in the asset win.
    /// </summary>
    public bool SkillzEnabled = true;
    public SkillzSDK.Environment SkillzEnvironment = SkillzSDK.Environment.Production;
    public AppModel.GameConfig ActiveConfig = AppModel.GameConfig.Poker;

    /// <summary>
    /// Each Vector3Int holds major in x, minor in y and build in z, so (1, 15, 62) reads 1.15.62.
    /// HideInInspector only hides a field from the inspector; it is still serialized.
    /// </summary>
    [HeaderAttribute("App versions: Major, Minor, Build")]
    [HideInInspector] public Vector3Int versionBubble = new Vector3Int(1, 15, 62);
    [HideInInspector] public Vector3Int versionCubeCube = new Vector3Int(1, 16, 79);
    [HideInInspector] public Vector3Int versionGolf = new Vector3Int(1, 8, 38);
    [HideInInspector] public Vector3Int versionPipe = new Vector3Int(1, 11, 50);
    [HideInInspector] public Vector3Int versionThreeSquare = new Vector3Int(1, 8, 25);
    [HideInInspector] public Vector3Int versionBackgammon = new Vector3Int(1, 0, 1);
    [HideInInspector] public Vector3Int versionMatchGame = new Vector3Int(1, 0, 1);
    [HideInInspector] public Vector3Int versionCribbage = new Vector3Int(1, 0, 1);
    [HideInInspector] public Vector3Int versionMarble = new Vector3Int(0, 0, 1);
    [HideInInspector] public Vector3Int versionSweeper = new Vector3Int(0, 0, 1);
    [HideInInspector] public Vector3Int versionChess = new Vector3Int(0, 0, 1);
    [HideInInspector] public Vector3Int version21Blitz = new Vector3Int(1, 6, 37);
    [HideInInspector] public Vector3Int versionFreecell = new Vector3Int(1, 20, 48);
    [HideInInspector] public Vector3Int versionKlondike = new Vector3Int(1, 18, 65);
    [HideInInspector] public Vector3Int versionGolfSolitaire = new Vector3Int(1, 7, 27);
    [HideInInspector] public Vector3Int versionPoker = new Vector3Int(1, 4, 34);
    [HideInInspector] public Vector3Int versionPyramid = new Vector3Int(1, 17, 47);
    [HideInInspector] public Vector3Int versionSpider = new Vector3Int(1, 20, 44);
    /// <summary>
    /// Basketball's version is the only version field left visible in the inspector.
    /// </summary>
    public Vector3Int versionBasketball = new Vector3Int(1, 1, 36);
    [HideInInspector] public Vector3Int versionQuestion = new Vector3Int(1, 23, 91);
    [HideInInspector] public Vector3Int versionWord = new Vector3Int(1, 11, 60);
    [HideInInspector] public Vector3Int versionWordRace = new Vector3Int(1, 7, 35);

    /// <summary>
    /// Returns the stored version for a game. Any value without a case returns (0, 0, 0).
    /// </summary>
    public Vector3Int getVersion(AppModel.GameConfig which)
    {
        switch (which)
        {
            case AppModel.GameConfig.Backgammon: return versionBackgammon;
            case AppModel.GameConfig.Basketball: return versionBasketball;
            // Several names differ between enum and field: Blitz21 reads version21Blitz, ThreeSQ
            // reads versionThreeSquare, WordMatch reads versionWordRace and Chessy reads
            // versionChess.
            case AppModel.GameConfig.Blitz21: return version21Blitz;
            case AppModel.GameConfig.Bubble: return versionBubble;
            case AppModel.GameConfig.Cribbage: return versionCribbage;
            case AppModel.GameConfig.CubeCube: return versionCubeCube;
            case AppModel.GameConfig.Freecell: return versionFreecell;
            case AppModel.GameConfig.Golf: return versionGolf;
            case AppModel.GameConfig.GolfSolitaire: return versionGolfSolitaire;
            case AppModel.GameConfig.Klondike: return versionKlondike;
            case AppModel.GameConfig.MatchGame: return versionMatchGame;
            case AppModel.GameConfig.Pipe: return versionPipe;
            case AppModel.GameConfig.Poker: return versionPoker;
            case AppModel.GameConfig.Pyramid: return versionPyramid;
            case AppModel.GameConfig.Question: return versionQuestion;
            case AppModel.GameConfig.Spider: return versionSpider;
            case AppModel.GameConfig.ThreeSQ: return versionThreeSquare;
            case AppModel.GameConfig.Word: return versionWord;
            case AppModel.GameConfig.WordMatch: return versionWordRace;
            case AppModel.GameConfig.Marble: return versionMarble;
            case AppModel.GameConfig.Sweeper: return versionSweeper;
            case AppModel.GameConfig.Chessy: return versionChess;
            default: return Vector3Int.zero;
        }
    }

    /// <summary>
    /// Writes the matching field on this instance, using the same pairings as getVersion. A value
    /// without a case is ignored with no error.
    /// </summary>
    public void setVersion(AppModel.GameConfig which, Vector3Int vers)
    {
        switch (which)
        {
            case AppModel.GameConfig.Backgammon: versionBackgammon = vers; break;
            case AppModel.GameConfig.Basketball: versionBasketball = vers; break;
            case AppModel.GameConfig.Blitz21: version21Blitz = vers; break;
            case AppModel.GameConfig.Bubble: versionBubble = vers; break;
            case AppModel.GameConfig.Cribbage: versionCribbage = vers; break;
            case AppModel.GameConfig.CubeCube: versionCubeCube = vers; break;
            case AppModel.GameConfig.Freecell: versionFreecell = vers; break;
            case AppModel.GameConfig.Golf: versionGolf = vers; break;
            case AppModel.GameConfig.GolfSolitaire: versionGolfSolitaire = vers; break;
            case AppModel.GameConfig.Klondike: versionKlondike = vers; break;
            case AppModel.GameConfig.MatchGame: versionMatchGame = vers; break;
            case AppModel.GameConfig.Pipe: versionPipe = vers; break;
            case AppModel.GameConfig.Poker: versionPoker = vers; break;
            case AppModel.GameConfig.Pyramid: versionPyramid = vers; break;
            case AppModel.GameConfig.Question: versionQuestion = vers; break;
            case AppModel.GameConfig.Spider: versionSpider = vers; break;
            case AppModel.GameConfig.ThreeSQ: versionThreeSquare = vers; break;
            case AppModel.GameConfig.Word: versionWord = vers; break;
            // WordMatch writes versionWordRace, the field getVersion reads for it, so a set
            // followed by a get returns the same value.
            case AppModel.GameConfig.WordMatch: versionWordRace = vers; break;
            case AppModel.GameConfig.Marble: versionMarble = vers; break;
            case AppModel.GameConfig.Sweeper: versionSweeper = vers; break;
            case AppModel.GameConfig.Chessy: versionChess = vers; break;
        }
    }

    /// <summary>
    /// One splash config per game; all but Basketball are hidden from the inspector.
    /// </summary>
    [TitleAttribute("Splash Screens")]
    [HideInInspector] public SplashScreenConfig splashConfigBubble;
    [HideInInspector] public SplashScreenConfig splashConfigCubeCube;
    [HideInInspector] public SplashScreenConfig splashConfigGolf;
    [HideInInspector] public SplashScreenConfig splashConfigPipe;
    [HideInInspector] public SplashScreenConfig splashConfigThreeSquare;
    [HideInInspector] public SplashScreenConfig splashConfigBackgammon;
    [HideInInspector] public SplashScreenConfig splashConfigMatchGame;
    [HideInInspector] public SplashScreenConfig splashConfigMarble;
    [HideInInspector] public SplashScreenConfig splashConfigSweeper;
    [HideInInspector] public SplashScreenConfig splashConfigChessy;
    [HideInInspector] public SplashScreenConfig splashConfig21Blitz;
    [HideInInspector] public SplashScreenConfig splashConfigFreecell;
    [HideInInspector] public SplashScreenConfig splashConfigGolfSolitaire;
    [HideInInspector] public SplashScreenConfig splashConfigKlondike;
    [HideInInspector] public SplashScreenConfig splashConfigPyramid;
    [HideInInspector] public SplashScreenConfig splashConfigSpider;
    [HideInInspector] public SplashScreenConfig splashConfigCribbage;
    [HideInInspector] public SplashScreenConfig splashConfigPoker;

    /// <summary>
    /// LabelText and LabelWidth are Odin Inspector attributes that show this field as Basketball
    /// with a 100 pixel label column.
    /// </summary>
    [LabelText("Basketball")]
    [LabelWidth(100)]
    public SplashScreenConfig splashConfigBasketball;
    [HideInInspector] public SplashScreenConfig splashConfigQuestion;
    [HideInInspector] public SplashScreenConfig splashConfigWord;
    [HideInInspector] public SplashScreenConfig splashConfigWordRace;

    /// <summary>
    /// Uses the same game-to-field pairing as the version switches. It returns null for a game
    /// without a case, and also when the matching field was never assigned in the asset.
    /// </summary>
    public SplashScreenConfig getSplashScreenConfig(AppModel.GameConfig which)
    {
        switch (which)
        {
            case AppModel.GameConfig.Backgammon:
                return splashConfigBackgammon;
            case AppModel.GameConfig.Blitz21:
                return splashConfig21Blitz;
            case AppModel.GameConfig.Freecell:
                return splashConfigFreecell;
            case AppModel.GameConfig.GolfSolitaire:
                return splashConfigGolfSolitaire;
            case AppModel.GameConfig.Klondike:
                return splashConfigKlondike;
            case AppModel.GameConfig.MatchGame:
                return splashConfigMatchGame;
            case AppModel.GameConfig.Poker:
                return splashConfigPoker;
            case AppModel.GameConfig.Pyramid:
                return splashConfigPyramid;
            case AppModel.GameConfig.Spider:
                return splashConfigSpider;
            case AppModel.GameConfig.Cribbage:
                return splashConfigCribbage;
            case AppModel.GameConfig.Basketball:
                return splashConfigBasketball;
            case AppModel.GameConfig.Bubble:
                return splashConfigBubble;
            case AppModel.GameConfig.CubeCube:
                return splashConfigCubeCube;
            case AppModel.GameConfig.Golf:
                return splashConfigGolf;
            case AppModel.GameConfig.Pipe:
                return splashConfigPipe;
            case AppModel.GameConfig.Question:
                return splashConfigQuestion;
            case AppModel.GameConfig.ThreeSQ:
                return splashConfigThreeSquare;
            case AppModel.GameConfig.Word:
                return splashConfigWord;
            case AppModel.GameConfig.WordMatch:
                // WordMatch maps to the WordRace field here as well.
                return splashConfigWordRace;
            case AppModel.GameConfig.Marble:
                return splashConfigMarble;
            case AppModel.GameConfig.Sweeper:
                return splashConfigSweeper;
            case AppModel.GameConfig.Chessy:
                return splashConfigChessy;
            default:
                break;
        }
        // Reached only through the default case.
        return null;
    }

}
