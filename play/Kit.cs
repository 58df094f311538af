// What the scene builders share: objects, prefabs, UI widgets on the overlay canvas, blank art and
// silent sound, and Unity's serialization defaults for script fields.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    public static class Kit
    {
        static Sprite blank;

        /// <summary>A blank 64x64 sprite: the art is a placeholder.</summary>
        public static Sprite Sprite
        {
            get
            {
                if (blank == null)
                    blank = UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                return blank;
            }
        }

        public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A new object holding T, with Unity's defaults for T's serialized fields.</summary>
        public static T Add<T>(string name, Transform parent = null, Vector3 localPosition = default(Vector3)) where T : Component
        {
            return Add<T>(Obj(name, parent, localPosition));
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
                component = go.AddComponent<T>();
            Serialized(component);
            return component;
        }

        /// <summary>
        /// Unity serializes a script's public and [SerializeField] arrays, lists and strings as empty,
        /// never null.
        /// </summary>
        public static void Serialized(Component component)
        {
            if (!(component is MonoBehaviour))
                return;
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(component) != null)
                        continue;
                    if (f.FieldType.IsArray)
                        f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(component, Activator.CreateInstance(f.FieldType));
                    else if (f.FieldType == typeof(string))
                        f.SetValue(component, "");
                }
            }
        }

        /// <summary>A GameObject kept out of the scene; Instantiate copies it in.</summary>
        public static GameObject Prefab(string name)
        {
            return EngineHost.NewPrefab(name);
        }

        /// <summary>A pop-up caption prefab: a Text on its root (with a RectTransform for the HUD) that lets touches through.</summary>
        public static GameObject TextPrefab(string name, string text = "")
        {
            GameObject prefab = Prefab(name);
            prefab.AddComponent<RectTransform>();
            Text label = Add<Text>(prefab);
            label.text = text;
            label.raycastTarget = false;
            return prefab;
        }

        public static Camera Camera(Vector3 position, bool orthographic = false, float size = 5f)
        {
            Camera camera = Add<Camera>("Main Camera", null, position);
            camera.gameObject.tag = "MainCamera";
            camera.orthographic = orthographic;
            camera.orthographicSize = size;
            return camera;
        }

        /// <summary>A Screen Space Overlay canvas: canvas units are screen pixels.</summary>
        public static RectTransform Canvas(string name = "Canvas")
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<Canvas>();
            return (RectTransform)go.transform;
        }

        /// <summary>A rect stretched between anchors of its parent (0..1), or centred at pos with size.</summary>
        public static RectTransform Rect(string name, Transform parent, Vector2 pos, Vector2 size)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            rt.anchoredPosition = pos;
            return rt;
        }

        public static RectTransform Stretch(string name, Transform parent)
        {
            RectTransform rt = Rect(name, parent, Vector2.zero, Vector2.zero);
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            return rt;
        }

        public static T Widget<T>(string name, Transform parent, Vector2 pos, Vector2 size) where T : Component
        {
            return Add<T>(Rect(name, parent, pos, size).gameObject);
        }

        public static Text Text(string name, Transform parent, string text = "", Vector2 pos = default(Vector2))
        {
            Text label = Widget<Text>(name, parent, pos, new Vector2(400, 80));
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent, Vector2 pos = default(Vector2), Vector2 size = default(Vector2))
        {
            Image image = Widget<Image>(name, parent, pos, size == default(Vector2) ? new Vector2(100, 100) : size);
            image.sprite = Sprite;
            return image;
        }

        public static Image FullImage(string name, Transform parent)
        {
            Image image = Add<Image>(Stretch(name, parent).gameObject);
            image.sprite = Sprite;
            return image;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, Vector2 pos = default(Vector2), Vector2 size = default(Vector2))
        {
            Image image = Image(name, parent, pos, size == default(Vector2) ? new Vector2(300, 120) : size);
            Button button = Add<Button>(image.gameObject);
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>The screen cover that TransitionView slides in before a scene load.</summary>
        public static TransitionView Transition(Transform canvas)
        {
            TransitionView transition = Add<TransitionView>(Stretch("Transition", canvas).gameObject);
            transition.canvasGroup = Add<CanvasGroup>(transition.gameObject);
            transition.images = new[] { FullImage("Cover", transition.transform) };
            return transition;
        }

        public static Slider Slider(string name, Transform parent, Vector2 pos = default(Vector2))
        {
            return Widget<Slider>(name, parent, pos, new Vector2(600, 60));
        }

        /// <summary>
        /// The audio panel: sound and music sliders with their fills and tracks and on/off images. With
        /// a hud, it gets a window and a Sound button on the hud that shows it.
        /// </summary>
        public static AudioPanel AudioPanel(Transform canvas, Transform hud = null)
        {
            AudioPanel panel = Widget<AudioPanel>("Audio Panel", canvas, Vector2.zero, new Vector2(800, 600));
            if (hud != null)
            {
                panel.panelWindow = Image("Window", panel.transform, Vector2.zero, new Vector2(800, 600)).gameObject;
                panel.panelToggleBtn = Button("Sound", hud, panel.show, new Vector2(0, 740), new Vector2(200, 100));
            }
            panel.audioSlider = Slider("Sound Volume", panel.transform, new Vector2(0, 100));
            panel.musicSlider = Slider("Music Volume", panel.transform, new Vector2(0, -100));
            panel.audioSliderFill = Image("Sound Fill", panel.audioSlider.transform);
            panel.audioSliderBG = Image("Sound Track", panel.audioSlider.transform);
            panel.musicSliderFill = Image("Music Fill", panel.musicSlider.transform);
            panel.musicSliderBG = Image("Music Track", panel.musicSlider.transform);
            panel.audioOnImage = Image("Sound On", panel.transform, new Vector2(-350, 100));
            panel.audioOffImage = Image("Sound Off", panel.transform, new Vector2(-350, 100));
            panel.musicOnImage = Image("Music On", panel.transform, new Vector2(-350, -100));
            panel.musicOffImage = Image("Music Off", panel.transform, new Vector2(-350, -100));
            return panel;
        }

        /// <summary>An inactive dialog: a CanvasGroup on its root and a titled window.</summary>
        public static T Dialog<T>(string name, Transform canvas, string title) where T : AlertDialog
        {
            T dialog = Add<T>(Stretch(name, canvas).gameObject);
            dialog.canvasGroup = Add<CanvasGroup>(dialog.gameObject);
            dialog.dialogTransform = Image("Window", dialog.transform, Vector2.zero, new Vector2(800, 600)).transform;
            Text label = Text("Title", dialog.dialogTransform, title, new Vector2(0, 250));
            if (dialog is PauseAlertDialog pause)
                pause.title = label;
            dialog.gameObject.SetActive(false);
            return dialog;
        }

        /// <summary>
        /// The score summary, hidden until the round ends: title, final score, time bonus, the stage
        /// count (named stageLabel), today's and the all-time best with their "New!" marks, and the
        /// Submit, Play Again and Quit buttons.
        /// </summary>
        public static ScoreSummaryView Summary(Transform canvas, string stageLabel)
        {
            ScoreSummaryView summary = Add<ScoreSummaryView>(Stretch("Summary", canvas).gameObject);
            Transform t = summary.transform;
            summary.windowTitle = Text("Title", t, "", new Vector2(0, 600));
            summary.finalValue = Text("Final Score", t, "", new Vector2(0, 450));
            summary.bonusValue = Text("Time Bonus", t, "", new Vector2(0, 350));
            summary.stageValue = Text(stageLabel, t, "", new Vector2(0, 250));
            summary.dayScoreLabel = Text("Today Label", t, "Today's Best", new Vector2(-200, 100));
            summary.dayScoreValue = Text("Today Best", t, "", new Vector2(200, 100));
            summary.dayScoreNew = Text("Today New", t, "New!", new Vector2(450, 100));
            summary.highScoreLabel = Text("Best Label", t, "Best Ever", new Vector2(-200, 0));
            summary.highScoreValue = Text("Best Ever", t, "", new Vector2(200, 0));
            summary.highScoreNew = Text("Best New", t, "New!", new Vector2(450, 0));
            summary.submitBtn = Button("Submit", t, summary.saveGame, new Vector2(0, -200));
            summary.restartBtn = Button("Play Again", t, summary.newGame, new Vector2(0, -350));
            summary.quitBtn = Button("Quit", t, summary.exitGame, new Vector2(0, -500));
            summary.gameObject.SetActive(false);
            return summary;
        }

        public static AudioSource Sound(string name, Transform parent)
        {
            return Add<AudioSource>(name, parent);
        }

        /// <summary>
        /// Gives an audio model (or any script) a silent AudioSource for each empty AudioSource field,
        /// and three for each AudioSource array.
        /// </summary>
        public static T Sounds<T>(T script) where T : Component
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType == typeof(AudioSource) && f.GetValue(script) == null)
                        f.SetValue(script, Sound(f.Name, script.transform));
                    else if (f.FieldType == typeof(AudioSource[]) && ((f.GetValue(script) as Array) == null || ((Array)f.GetValue(script)).Length == 0))
                        f.SetValue(script, new[] { Sound(f.Name + " 1", script.transform), Sound(f.Name + " 2", script.transform), Sound(f.Name + " 3", script.transform) });
                }
            }
            return script;
        }

        public static T Audio<T>(string name = null) where T : Component
        {
            return Sounds(Add<T>(name ?? typeof(T).Name));
        }
    }
}
