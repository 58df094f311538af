using UnityEngine;

/// <summary>
/// Splash screen settings asset for one game. TetherBuildConfig holds one reference per game and
/// hands back null for a game without one.
/// </summary>
public class SplashScreenConfig : ScriptableObject
{
}
