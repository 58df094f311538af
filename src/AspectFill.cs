/*
 * Makes an Image cover its parent's width. It compares the sprite texture's aspect, applied to the
 * Image's current world height, with the parent's world width. When the Image would fall short,
 * its vertical offsets are recomputed from the parent's local rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectFill : MonoBehaviour
{
    Image img;

    public void SetScaleToFill()
    {
        if (img == null) img = this.gameObject.GetComponent<Image>();
        if (img == null) return;

        RectTransform rectTransform = (RectTransform)transform;

        Rect rectSelf = transform.worldRect();
        Rect rectParent = transform.parent.worldRect();

        int width = img.sprite.texture.width;
        int height = img.sprite.texture.height;
        float aspect = ((float)width / (float)height);

        // Example: aspect 2 with a parent local rect of 400 by 150 gives diff 50, so offsetMin
        // becomes (0, -50) and offsetMax becomes zero.
        if (rectSelf.height * aspect < rectParent.width)
        {
            // The fitter is turned off so it cannot drive the size that the offsets below set.
            AspectRatioFitter fitter = this.gameObject.GetComponent<AspectRatioFitter>();
            if (fitter) fitter.enabled = false;

            Rect rectParentLocal = ((RectTransform)transform.parent).rect;
            float diff = rectParentLocal.width / aspect - rectParentLocal.height;
            rectTransform.offsetMin = new Vector2(0f, -diff);
            rectTransform.offsetMax = new Vector2(0f, 0f);
        }
    }
}
