/*
 * Provides a full-screen coloured cover that slides in from the right, either before a scene load
 * or to block input. Awake stores the component in the static Instance field and hides it at once.
 * The static LoadScene, ShowBlocker and HideBlocker methods go through Instance, but only
 * LoadScene checks it for null. Each visible step raises the frame rate, turns on raycast blocking
 * and slides the transform with Anims.localMove.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionView : MonoBehaviour
{
    /// <summary>
    /// The most recently awakened instance wins.
    /// </summary>
    public static TransitionView Instance;
    
    public CanvasGroup canvasGroup;
    public UnityEngine.UI.Image[] images;

    public float animTime = 0.4f;
    public float blockTime = 0.1f;

    private void Awake() {
        Instance = this;
        _hideBlocker(false);
    }

    private void setColor(Color color) {
        foreach (var image in images) {
            image.color = color;
        }
    }

    private void _loadScene(string sceneName, Color color)
    {
        DeviceMonitor.highFPS();

        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        this.setColor(color);

        // Using Screen.width as the x offset puts the cover one screen width to the right, so on a
        // 1080 px screen it slides from x=1080 to 0.
        var prePosition = new Vector3(Screen.width, 0f);
        var coverPosition = new Vector3(0f, 0f);
        StartCoroutine(Anims.localMove(transform, prePosition, coverPosition, animTime, 0f, Anims.Modes.EaseInOut, () => {
            // The scene loads only once the slide has fully covered the screen.
            SceneManager.LoadScene(sceneName);
        }));
    }

    public static void LoadScene(bool animated, string sceneName, Color? color = null)
    {
        // If animation is off or no instance exists, the scene loads at once with no cover.
        if (animated && Instance != null)
        {
            DeviceMonitor.highFPS();

            // The cover is opaque black when no colour is given.
            Instance._loadScene(sceneName, color ?? Colors.black(1f));
            return;
        }

        SceneManager.LoadScene(sceneName);
    }

    private void _showBlocker(Color color, System.Action onDone, bool animated = true)
    {
        DeviceMonitor.highFPS();
        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        this.setColor(color);

        var prePosition = new Vector3(Screen.width, 0f);
        var coverPosition = new Vector3(0f, 0f);
        transform.position = prePosition;

        if (animated)
        {
            // This uses blockTime (0.1 s by default) rather than animTime, so the blocker moves
            // faster than a scene transition.
            StartCoroutine(Anims.localMove(transform, prePosition, coverPosition, blockTime, 0f, Anims.Modes.EaseInOut, () => {
                if (onDone != null) { onDone(); }
            }));
            return;
        }

        // Without animation, the cover jumps straight into place and onDone runs before
        // ShowBlocker returns.
        transform.localPosition = coverPosition;
        if (onDone != null) { onDone(); }
    }

    public static void ShowBlocker(Color color, System.Action onDone, bool animated = true)
    {
        Instance._showBlocker(color, onDone, animated);
    }
    
    private void _hideBlocker(bool animated = true)
    {
        // Awake uses this path to hide the cover instantly.
        if (!animated)
        {
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            gameObject.SetActive(false);
            return;
        }

        DeviceMonitor.highFPS();

        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        // The cover is always black on hide, whatever colour it was shown with.
        this.setColor(Colors.black(1f));
        
        var prePosition = new Vector3(Screen.width, 0f);
        var coverPosition = new Vector3(0f, 0f);
        transform.position = prePosition;
        // The cover slides back out, and transparency and click-through are restored only after
        // the move ends, so input stays blocked throughout.
        StartCoroutine(Anims.localMove(transform, coverPosition, prePosition, blockTime, 0f, Anims.Modes.EaseInOut, () => {
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            gameObject.SetActive(false);
        }));
    }

    public static void HideBlocker()
    {
        Instance._hideBlocker();
    }
}
