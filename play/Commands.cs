// The host's typed commands: each drives the engine stand-in as a player or the OS would, and prints
// what it did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    public static class Commands
    {
        /// <summary>
        /// A fresh world: the build-settings asset with the active game and the Skillz switch (the
        /// asset's own value when none is given), and the scene builders.
        /// </summary>
        public static void Start(AppModel.GameConfig config, bool? skillz = null)
        {
            // EngineHost.Reset runs before anything is registered, so the build asset and the
            // scene builders that follow go into the state it leaves rather than into a previous
            // world's.
            EngineHost.Reset();
            TetherBuildConfig buildConfig = ScriptableObject.CreateInstance<TetherBuildConfig>();
            buildConfig.ActiveConfig = config;
            // Only an explicit true or false overrides the field; a null leaves SkillzEnabled as
            // CreateInstance produced it.
            if (skillz.HasValue)
                buildConfig.SkillzEnabled = skillz.Value;
            EngineHost.RegisterAsset("TetherBuildConfig", buildConfig);
            Scenes.RegisterAll();
        }

        /// <summary>Runs one command line; false when the program should end.</summary>
        public static bool Run(string line, TextWriter output)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps, so "  tap 10  20 " gives tap, 10, 20; a blank line yields no words and keeps
            // the program running.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            try
            {
                // A missing argument throws IndexOutOfRangeException on words[n], a bad number
                // FormatException, and an unknown key name ArgumentException from Enum.Parse; the
                // filter below reports these and keeps going, while any other exception leaves
                // Run.
                switch (words[0])
                {
                    case "load":
                        SceneManager.LoadScene(words[1]);
                        // One Step after LoadScene, before ActiveScene is read for the echo.
                        EngineHost.Step();
                        output.WriteLine("scene " + EngineHost.ActiveScene);
                        break;
                    case "wait":
                        EngineHost.Run(Num(words[1]));
                        output.WriteLine("waited " + words[1] + " s");
                        break;
                    case "tap":
                        Tap(new Vector2(Num(words[1]), Num(words[2])));
                        output.WriteLine("tapped " + words[1] + " " + words[2]);
                        break;
                    case "drag":
                        // The optional fifth word is the drag's length in seconds, 0.3 when it is
                        // absent.
                        Drag(new Vector2(Num(words[1]), Num(words[2])), new Vector2(Num(words[3]), Num(words[4])),
                            words.Length > 5 ? Num(words[5]) : 0.3f);
                        output.WriteLine("dragged " + string.Join(" ", words.Skip(1)));
                        break;
                    case "click":
                        output.WriteLine(Click(string.Join(" ", words.Skip(1))));
                        break;
                    case "key":
                        // ignoreCase is true, so "space" and "Space" name the same key; Enum.Parse
                        // also accepts a numeric string as the enum's value.
                        EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                        EngineHost.Step();
                        output.WriteLine("key " + words[1]);
                        break;
                    case "pause":
                    case "resume":
                        // One case serves both words; the flag is true only for "pause".
                        EngineHost.Pause(words[0] == "pause");
                        EngineHost.Step();
                        output.WriteLine(words[0] == "pause" ? "paused" : "resumed");
                        break;
                    case "screen":
                        output.Write(Screen());
                        break;
                    case "prefs":
                        // Ordinal key order keeps the listing independent of culture, and
                        // invariant formatting prints a float such as 0.5 with a dot.
                        foreach (KeyValuePair<string, object> pref in EngineHost.Prefs.OrderBy(p => p.Key, StringComparer.Ordinal))
                            output.WriteLine(pref.Key + " = " + Convert.ToString(pref.Value, CultureInfo.InvariantCulture));
                        break;
                    case "match":
                        Dictionary<string, string> rules = new Dictionary<string, string>();
                        foreach (string pair in words.Skip(1))
                        {
                            // A pair with no '=' gives -1 here, and Substring(0, -1) throws an
                            // ArgumentOutOfRangeException, which the catch reports; "a=b=c" splits
                            // at the first '=' into key a and value b=c, and a repeated key keeps
                            // its last value.
                            int eq = pair.IndexOf('=');
                            rules[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                        }
                        SkillzSandbox.SetNextMatch(rules, 1);
                        output.WriteLine("next match rules: " + string.Join(" ", rules.Select(r => r.Key + "=" + r.Value)));
                        break;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine("unknown command " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                output.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
            // Every completed command returns through here, so a quit requested while the engine
            // stepped also ends the loop; only the quit command returns false directly.
            return !EngineHost.QuitRequested;
        }

        static float Num(string word)
        {
            // Invariant culture makes "1.5" one and a half on any machine; "1,5" throws
            // FormatException.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        public static void Tap(Vector2 point)
        {
            // A Step after the down and another after the up put the press and the release in
            // separate steps.
            EngineHost.TouchDown(point);
            EngineHost.Step();
            EngineHost.TouchUp();
            EngineHost.Step();
        }

        public static void Drag(Vector2 from, Vector2 to, float seconds)
        {
            // One move per sixtieth of a second, at least two: 0.3 s gives (int)18 = 18 moves, and
            // 0 s gives 2.
            int steps = Math.Max(2, (int)(seconds * 60f));
            EngineHost.TouchDown(from);
            EngineHost.Step();
            for (int i = 1; i <= steps; i++)
            {
                // i runs from 1, so the first move is already one step along from the press point
                // and the last, at i == steps, lands exactly on the end point.
                EngineHost.TouchMove(Vector2.Lerp(from, to, i / (float)steps));
                EngineHost.Step();
            }
            EngineHost.TouchUp();
            EngineHost.Step();
        }

        /// <summary>
        /// A tap at the centre of the Button on the named active object, through the same routing as
        /// tap: whatever lies on top there takes it. A button off the screen or with nothing to hit is
        /// not tapped.
        /// </summary>
        public static string Click(string name)
        {
            // Takes the first match in hierarchy order; a same-named object with no Button, or a
            // disabled one, is skipped, so a later object of that name can still win.
            Button button = Hierarchy().Where(g => g.activeInHierarchy && g.name == name)
                .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled);
            if (button == null)
                return "no active button " + name;
            if (!button.interactable)
                return "button " + name + " is not interactable";
            Vector2 centre = button.transform.worldRect().center;
            GameObject top = EngineHost.UIAt(centre);
            // The bounds test is inclusive: a centre at x == Screen.width still counts as in
            // reach.
            if (top == null || centre.x < 0 || centre.y < 0 || centre.x > UnityEngine.Screen.width || centre.y > UnityEngine.Screen.height)
                return "button " + name + " is out of reach";
            // The top hit counts as this button when it or one of its parents carries it, so
            // landing on the button's own label is still a plain click.
            string taken = top.GetComponentInParent<Button>() == button ? null : top.name;
            Tap(centre);
            return taken == null ? "clicked " + name : "tapped " + name + " under " + taken + ", which took the tap";
        }

        /// <summary>The scene's objects in hierarchy order: roots in creation order, children depth first.</summary>
        public static IEnumerable<GameObject> Hierarchy()
        {
            // ToList collects the roots before the walk starts; children are read live from each
            // transform as the walk reaches them.
            foreach (GameObject root in EngineHost.SceneObjects.Where(g => g.transform.parent == null).ToList())
                foreach (GameObject g in Walk(root.transform))
                    yield return g;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            // Recursion depth equals the depth of the hierarchy; childCount is read again on each
            // pass of the loop.
            for (int i = 0; i < t.childCount; i++)
                foreach (GameObject g in Walk(t.GetChild(i)))
                    yield return g;
        }

        /// <summary>
        /// The scene name, every active Text a user can see (not faded to alpha 0 by its colour or a
        /// CanvasGroup above it) and every active Button, in hierarchy order.
        /// </summary>
        public static string Screen()
        {
            StringWriter output = new StringWriter();
            output.WriteLine("scene " + EngineHost.ActiveScene);
            // The walk visits inactive objects too; this filter drops them and everything below
            // them, since their children are inactive in the hierarchy as well.
            foreach (GameObject g in Hierarchy().Where(g => g.activeInHierarchy))
            {
                Text text = g.GetComponent<Text>();
                if (text != null && text.enabled && Visible(text))
                    output.WriteLine("  text " + g.name + ": " + (text.text ?? "").Replace("\n", "\\n"));
                Button button = g.GetComponent<Button>();
                if (button != null && button.enabled)
                    output.WriteLine("  button " + g.name + (button.interactable ? "" : " (disabled)"));
            }
            return output.ToString();
        }

        static bool Visible(Graphic graphic)
        {
            // Only a zero alpha hides a graphic: a colour alpha of 0.5 under a group at 0.5 still
            // counts as visible.
            if (graphic.color.a <= 0f)
                return false;
            for (Transform t = graphic.transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(group => group.enabled && group.alpha <= 0f))
                    return false;
            return true;
        }
    }
}
