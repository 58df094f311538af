/*
 * Panel that slides between its local origin when hidden and an offset of its own size along a
 * direction when shown, swapping the show and hide icons; Start hides it instantly if it begins
 * marked as shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidingControlPanel : MonoBehaviour
{
	public Image showImage;
	public Image hideImage;

	public float animTime = 0.6f;
	public Anims.Modes animMode = Anims.Modes.SpringTight;
	public Vector2 slideDirection = Vector2.zero;
	public Vector2 slideDirectionAndroid = Vector2.zero;
	
	public bool shown;
	
	//--------------------------------------------------------

	void Start()
	{
		hide(false);
	}

	public void toggle()
	{
		if (shown)
		{
			hide(true);
		}
		else 
		{
			show(true);
		}
	}

	public void show(bool animated)
	{
		shown = true;
		if (showImage != null)
		{
			showImage.enabled = false;
		}
		if (hideImage != null)
		{
			hideImage.enabled = true;
		}
		Rect rect = ((RectTransform)transform).rect;
		// The shown position is the rect size scaled by slideDirectionAndroid: a 300-wide panel
		// with direction (-1, 0) shows at x = -300.
		Vector3 tgtPos = new Vector3(rect.width * slideDirectionAndroid.x, rect.height * slideDirectionAndroid.y, 0);
		if (animated)
		{
			StartCoroutine(Anims.localMove(transform, transform.localPosition, tgtPos, animTime, 0f, animMode));
		}
		else
		{
			transform.localPosition = tgtPos;
		}
	}

	public void hide(bool animated)
	{
		// hide returns early when already hidden, while show runs every time, so a repeated show
		// restarts the slide from the current position.
		if (!shown)
		{
			return;
		}
		shown = false;
		if (showImage != null)
		{
			showImage.enabled = true;
		}
		if (hideImage != null)
		{
			hideImage.enabled = false;
		}

		if (animated)
		{
			StartCoroutine(Anims.localMove(transform, transform.localPosition, Vector3.zero, animTime, 0f, animMode));
		}
		else
		{
			transform.localPosition = Vector3.zero;
		}
	}
}
