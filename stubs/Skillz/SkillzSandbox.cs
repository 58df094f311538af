// The Skillz stand-in's host API (not a Skillz type): sets the next match's rules and seed, runs matches in process and records what the game reported; no tournament brackets or opponents.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class SkillzSandbox
{
    static Dictionary<string, string> nextRules = new Dictionary<string, string>();
    static int nextSeed;

    // Rules and seed for the matches LaunchSkillz starts from now on (kept until changed or Reset).
    public static void SetNextMatch(IDictionary<string, string> rules, int seed)
    {
        nextRules = new Dictionary<string, string>(rules ?? new Dictionary<string, string>());
        nextSeed = seed;
    }

    public static SkillzMatchDelegate Delegate { get; internal set; }
    public static SkillzSDK.Match CurrentMatch { get; private set; }
    public static int MatchesPlayed { get; private set; }
    public static float? LastReportedScore { get; private set; }       // of the latest match; null if none or aborted
    public static List<float> ScoreUpdates { get; } = new List<float>(); // UpdatePlayersCurrentScore calls of the latest match
    public static float SfxVolume { get; internal set; } = 1f;
    public static float MusicVolume { get; internal set; } = 1f;
    internal static readonly SkillzSDK.Player Player = new SkillzSDK.Player();
    internal static Hashtable Rules;
    internal static System.Random Rng;

    internal static void Begin(SkillzMatchDelegate matchDelegate)
    {
        Delegate = matchDelegate;
        CurrentMatch = new SkillzSDK.Match();
        Rules = new Hashtable(nextRules);
        Rng = new System.Random(nextSeed);
        MatchesPlayed++;
        ScoreUpdates.Clear();
        LastReportedScore = null;
        Debug.Log("Skillz sandbox: match " + MatchesPlayed + " begins, seed " + nextSeed + ", rules {" + string.Join(", ", nextRules.Select(kv => kv.Key + "=" + kv.Value)) + "}");
        if (matchDelegate != null) matchDelegate.matchWillBegin(CurrentMatch);
    }

    // Ends the match with a final score (null: aborted), then hands back to the app through skillzWillExit.
    internal static void End(float? score)
    {
        if (CurrentMatch == null) { Debug.Log("Skillz sandbox: no match in progress"); return; }
        CurrentMatch = null;
        Rules = null;
        Rng = null;
        LastReportedScore = score;
        Debug.Log(score.HasValue ? "Skillz sandbox: final score " + score.Value : "Skillz sandbox: match aborted");
        if (Delegate != null) Delegate.skillzWillExit();
    }

    public static void Reset()
    {
        nextRules = new Dictionary<string, string>();
        nextSeed = 0;
        Delegate = null;
        CurrentMatch = null;
        Rules = null;
        Rng = null;
        MatchesPlayed = 0;
        LastReportedScore = null;
        ScoreUpdates.Clear();
        SfxVolume = MusicVolume = 1f;
    }

    [ModuleInitializer]
    internal static void Register() { EngineHost.ResetAll += Reset; }
}
