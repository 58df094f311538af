using UnityEngine;

/// <summary>
/// One page of the help view. Its reveal items are hidden when the help opens and fade in one
/// after another when the page is shown.
/// </summary>
public class InstructionPage : MonoBehaviour
{
    /// <summary>
    /// Each needs a CanvasGroup, Graphic or SpriteRenderer to fade.
    /// </summary>
    public GameObject[] revealItems;
    /// <summary>
    /// Seconds between the starts of two items' fades.
    /// </summary>
    public float revealStep = 0.2f;

    private bool shown;

    public void setupPage()
    {
        StopAllCoroutines();
        shown = false;
        foreach (GameObject item in revealItems)
        {
            item.Hide();
        }
    }

    /// <summary>
    /// Reveals the items; a page already shown is left as it is unless forced, which replays the
    /// reveal.
    /// </summary>
    public void showPage(bool force)
    {
        if (shown && !force)
        {
            return;
        }
        shown = true;

        StopAllCoroutines();
        for (int i = 0; i < revealItems.Length; i++)
        {
            StartCoroutine(Anims.fadeIn(revealItems[i], 0.3f, i * revealStep));
        }
    }
}
