// Stand-in for the Skillz SDK's SkillzCrossPlatform and SkillzDelegate: an in-process sandbox match (see SkillzSandbox); no Skillz UI, opponents, wallet or server.
using System.Collections;
using UnityEngine;

public static class SkillzCrossPlatform
{
    public static void LaunchSkillz(SkillzMatchDelegate matchDelegate) { SkillzSandbox.Begin(matchDelegate ?? SkillzSandbox.Delegate); }
    public static bool IsMatchInProgress() { return SkillzSandbox.CurrentMatch != null; }
    // The current match's rules (string values, as the host gave them); null between matches.
    public static Hashtable GetMatchRules() { return IsMatchInProgress() ? new Hashtable(SkillzSandbox.Rules) : null; }
    public static void UpdatePlayersCurrentScore(int score) { UpdatePlayersCurrentScore((float)score); }
    public static void UpdatePlayersCurrentScore(float score) { if (IsMatchInProgress()) SkillzSandbox.ScoreUpdates.Add(score); }
    public static void ReportFinalScore(int score) { ReportFinalScore((float)score); }
    public static void ReportFinalScore(float score) { SkillzSandbox.End(score); }
    public static void AbortMatch() { SkillzSandbox.End(null); }
    public static SkillzSDK.Player GetPlayer() { return SkillzSandbox.Player; }
    public static void setSFXVolume(float volume) { SkillzSandbox.SfxVolume = volume; }
    public static void setSkillzMusicVolume(float volume) { SkillzSandbox.MusicVolume = volume; }

    // Drawn from the match's seeded generator; between matches from UnityEngine.Random, as the SDK does.
    public static class Random
    {
        public static float Value() { return SkillzSandbox.Rng != null ? (float)SkillzSandbox.Rng.NextDouble() : UnityEngine.Random.value; }
        public static float Range(float min, float max) { return min + Value() * (max - min); }
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            int r = min + (int)(Value() * (max - min));
            return r < max ? r : max - 1;
        }
        public static Vector2 InsideUnitCircle()
        {
            float r = Mathf.Sqrt(Value()), a = Value() * 2f * Mathf.PI;
            return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
        }
        public static Vector3 OnUnitSphere()
        {
            float z = 2f * Value() - 1f, a = Value() * 2f * Mathf.PI, r = Mathf.Sqrt(1f - z * z);
            return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
        }
        public static Vector3 InsideUnitSphere() { return OnUnitSphere() * Mathf.Pow(Value(), 1f / 3f); }
        public static Quaternion Rotation() { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        public static Quaternion RotationUniform()
        {
            // Shoemake's method: uniform over all rotations, always of unit length.
            float u = Value(), v = Value() * 2f * Mathf.PI, w = Value() * 2f * Mathf.PI;
            float a = Mathf.Sqrt(1f - u), b = Mathf.Sqrt(u);
            return new Quaternion(a * Mathf.Sin(v), a * Mathf.Cos(v), b * Mathf.Sin(w), b * Mathf.Cos(w));
        }
    }
}

public static class SkillzDelegate
{
    public static void AssignSkillzDelegate(SkillzMatchDelegate matchDelegate) { SkillzSandbox.Delegate = matchDelegate; }
}
