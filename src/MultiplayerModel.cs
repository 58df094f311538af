/*
 * Wraps the Skillz SDK behind static calls that fall back to local behaviour when
 * AppModel.SkillzEnabled is false. The nested Random class sends unseeded draws to the SDK's
 * generator when Skillz is on and to UnityEngine.Random otherwise. The Seeded methods always read
 * UnityEngine.Random, whose global state SetSeed resets. Match calls (launch, abort, score
 * updates, final score) do nothing without Skillz, and GetMatchRules then returns an empty
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using SkillzSDK;
using System.Collections;

public class MultiplayerModel
{
    public static class Random
    {
        public static bool Bool()
        {
            // Inclusive at 0.5, so a draw of exactly 0.5 is true.
            return Value() >= 0.5f;
        }

        public static int ValueInt()
        {
            if (AppModel.SkillzEnabled)
            {
                // Scales the unit draw to the int range and truncates: a draw of 0.5 gives
                // 1073741823.
                return (int)(Value() * (double)int.MaxValue);
            }
            else
            {
                // The int overload of Range excludes its upper bound, so int.MaxValue itself never
                // comes back here.
                return UnityEngine.Random.Range(0, int.MaxValue);
            }
        }

        public static float Value()
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.Value();
            }
            else
            {
                // Without Skillz this shares UnityEngine.Random's state with the Seeded methods,
                // so unseeded draws made between seeded ones shift the seeded sequence.
                return UnityEngine.Random.value;
            }
        }

        public static Vector3 InsideUnitSphere()
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.InsideUnitSphere();
            }
            else
            {
                // Picks a radius u and a direction from polar angle theta and azimuth phi; the
                // direction has length 1, so the point's length is u. Example: u = 0.5, theta =
                // π/2, phi = 0 gives (0.5, 0, 0).
                float x, y, z;
                {
                    var u = Value();
                    var theta = Value() * Mathf.PI;
                    var phi = Value() * Mathf.PI * 2;

                    x = u * Mathf.Cos(phi) * Mathf.Sin(theta);
                    y = u * Mathf.Sin(phi) * Mathf.Sin(theta);
                    z = u * Mathf.Cos(theta);
                }

                return new Vector3(x, y, z);
            }
        }

        public static Vector2 InsideUnitCircle()
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.InsideUnitCircle();
            }
            else
            {
                const float R2 = 1f;

                var theta = Value() * 2f * Mathf.PI;
                // The square root spreads points evenly over the disc's area instead of bunching
                // them at the centre; a draw of 0.25 gives r = 0.5.
                var r = Mathf.Sqrt(Value() * R2);

                return new Vector2
                {
                    x = r * Mathf.Cos(theta),
                    y = r * Mathf.Sin(theta)
                };
            }
        }

        public static Vector3 OnUnitSphere()
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.OnUnitSphere();
            }
            else
            {
                Vector3 point = new Vector3();
                float sqrLength;
                // Draws a point inside the unit disk, retrying while it falls outside. z = 2·sqrLength−1
                // and the x,y scale make the length exactly 1: x=0.6, y=0 gives (0.96, 0, -0.28).
                do
                {
                    point.x = 2f * Value() - 1f;
                    point.y = 2f * Value() - 1f;
                    sqrLength = Mathf.Pow(point.x, 2f) + Mathf.Pow(point.y, 2f);
                } while (sqrLength > 1f);
                float scale = 2f * Mathf.Sqrt(1f - sqrLength);
                point.x *= scale;
                point.y *= scale;
                point.z = 2f * sqrLength - 1f;
                return point;
            }
        }

        public static Quaternion RotationUniform()
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.RotationUniform();
            }
            else
            {
                // The four components square-sum to (1−u)+u = 1, giving a unit quaternion.
                float u = Value(), v = Value(), w = Value();

                float u1 = Mathf.Sqrt(u);
                float u2 = Mathf.Sqrt(1 - u);
                float x = u2 * Mathf.Sin(2 * Mathf.PI * v);
                float y = u2 * Mathf.Cos(2 * Mathf.PI * v);
                float z = u1 * Mathf.Sin(2 * Mathf.PI * w);
                float oow = u1 * Mathf.Cos(2 * Mathf.PI * w);

                return new Quaternion(x, y, z, oow);
            }
        }

        public static Quaternion Rotation()
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.Rotation();
            }
            else
            {
                // Uses the same local generator as RotationUniform, whose own Skillz check is
                // false on this path.
                return RotationUniform();
            }
        }

        public static float Range(float min, float max)
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.Range(min, max);
            }
            else
            {
                float r = Value();
                return min + (r * (max - min));
            }
        }

        public static int Range(int min, int max)
        {
            if (AppModel.SkillzEnabled)
            {
                return SkillzCrossPlatform.Random.Range(min, max);
            }
            else
            {
                float r = Value();
                // Truncates toward zero: min 2, max 5 and r 0.7 give 2 + (int)2.1 = 4; max comes
                // back only when r is exactly 1.
                return min + (int)(r * (max - min));
            }
        }

        /// <summary>
        /// Seeds UnityEngine.Random alone; Skillz draws are not affected.
        /// </summary>
        public static void SetSeed(int seed)
        {
            UnityEngine.Random.InitState(seed);
        }

        public static bool SeededBool()
        {
            return SeededValue() >= 0.5f;
        }

        public static int SeededValueInt()
        {
            return UnityEngine.Random.Range(0, int.MaxValue);
        }

        public static float SeededValue()
        {
            return UnityEngine.Random.value;
        }

        public static float SeededRange(float min, float max)
        {
            float r = SeededValue();
            return min + (r * (max - min));
        }

        public static int SeededRange(int min, int max)
        {
            float r = SeededValue();
            // Same truncation as Range(int, int), but always drawn from UnityEngine.Random.
            return min + (int)(r * (max - min));
        }
    }

    public static void Launch()
    {
        if (AppModel.SkillzEnabled)
        {
            SkillzCrossPlatform.LaunchSkillz(TetherSkillzDelegateCommon.instance);
        }
    }

    public static bool IsMatchInProgress()
    {
        // Short-circuits, so the SDK is not queried when Skillz is disabled.
        return AppModel.SkillzEnabled && SkillzCrossPlatform.IsMatchInProgress();
    }

    public static Dictionary<string, string> GetMatchRules()
    {
        Dictionary<string, string> rules = new Dictionary<string, string>();

        if (AppModel.SkillzEnabled)
        {
            Hashtable skillzRules = SkillzCrossPlatform.GetMatchRules();

            if (skillzRules != null)
            {
                foreach (string key in skillzRules.Keys)
                {
                    // Each rule value is flattened to its ToString form; the dictionary stays
                    // empty when Skillz is off or the SDK returns null.
                    rules[key] = skillzRules[key].ToString();
                }
            }
        }

        return rules;
    }

    public static void AbortMatch()
    {
        if (AppModel.SkillzEnabled)
        {
            SkillzCrossPlatform.AbortMatch();
        }
    }

    public static void UpdatePlayersCurrentScore(int score)
    {
        if (AppModel.SkillzEnabled)
        {
            SkillzCrossPlatform.UpdatePlayersCurrentScore(score);
        }
    }

    public static void UpdatePlayersCurrentScore(float score)
    {
        if (AppModel.SkillzEnabled)
        {
            SkillzCrossPlatform.UpdatePlayersCurrentScore(score);
        }
    }

    public static void ReportScore(int score)
    {
        if (AppModel.SkillzEnabled)
        {
            SkillzCrossPlatform.ReportFinalScore(score);
        }
    }

    public static void ReportScore(float score)
    {
        if (AppModel.SkillzEnabled)
        {
            SkillzCrossPlatform.ReportFinalScore(score);
        }
    }

    public static SkillzSDK.Player GetPlayer()
    {
        return SkillzCrossPlatform.GetPlayer();
    }
}
