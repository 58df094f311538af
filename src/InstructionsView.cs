/*
 * Shows a paged instructions overlay and hides it again. showInstructions makes the panel opaque,
 * limits the main camera to the UI layer, fades out hideObjs, sets up every page and registers
 * itself as the scroll view's page delegate, which makes pageUpdated run on each page change.
 * hideInstructions reverses this with fades, then restores the camera and notifies the delegate.
 */
using UnityEngine;

public class InstructionsView : MonoBehaviour, IPagedScrollDelegate
{
    public IInstructionViewDelegate viewDelegate;
    public PagedScrollView scrollView;
    public InstructionPage[] pages;
    public GameObject[] hideObjs;
    public FTUEAudioModel audioModel;
    
    public void showInstructions(IInstructionViewDelegate del = null)
    {
        viewDelegate = del;

        gameObject.SetActive(true);
        gameObject.GetComponent<CanvasGroup>().alpha = 1f;

        // This stays in force until hideInstructions' fade-out callback resets the mask to
        // Layers.All.
        Camera.main.cullingMask = Layers.MaskIn(Layers.Preset.UI);
        
        foreach (var obj in hideObjs)
        {
            if (obj == null) Debug.Break();
            var cg = obj.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                cg.alpha = 0f;
            }
        }

        for (var i = 0; i < pages.Length; ++i)
        {
            pages[i].setupPage();
        }

        scrollView.pageDelegate = this;
        scrollView.setPage(page: 0, animated: false);
        // An empty pages array throws here.
        pages[0].showPage(force: true);

        audioModel.Play(audioModel.helpShown);
    }

    public void hideInstructions()
    {
        // Returning early when already hidden keeps repeated calls from replaying the sound or
        // running the fade and delegate callback again.
        if (!gameObject.activeInHierarchy) return;
        
        audioModel.Play(audioModel.helpHide);
        foreach (var obj in hideObjs)
        {
            StartCoroutine(Anims.fadeIn(obj, 0.3f));
        }

        // The camera reset, deactivation and delegate call all wait until the 0.3 s fade has
        // finished.
        StartCoroutine(Anims.fadeOut(gameObject, 0.3f, 0f, Anims.Modes.EaseInOut, () => {
            Camera.main.cullingMask = Layers.All;
            gameObject.SetActive(false);
            if (viewDelegate != null) { viewDelegate.instructionsDone(); }
        }));
    }

    public void pageUpdated(int page)
    {
        // Indices past the end of the array and null slots are ignored, so the sound only plays
        // for a real page.
        if (pages.Length > page && pages[page] != null)
        {
            pages[page].showPage(force: true);
            audioModel.Play(audioModel.pageChanged);
        }
    }
}
