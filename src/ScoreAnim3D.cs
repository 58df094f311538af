using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating world-space pop-up for scores and call-outs: shows its text and sprites at a world
/// position, rises and fades, then deactivates itself, which frees it in its PrefabPool.
/// </summary>
public class ScoreAnim3D : MonoBehaviour
{
	public Text label;
	public Image icon;
	public Image iconSub;

	/// <summary>
	/// World offset travelled over showTime; the fade needs a CanvasGroup on this object.
	/// </summary>
	public Vector3 rise = new Vector3(0f, 2f, 0f);
	public float showTime = 1f;
	public float fadeTime = 0.3f;

	public void setColorText(Color color)
	{
		label.color = color;
	}

	/// <summary>
	/// Shows the pop-up as it is, without changing its text or sprites.
	/// </summary>
	public void show(Vector3 atPos)
	{
		StopAllCoroutines();
		StartCoroutine(Anims.move(transform, atPos, atPos + rise, showTime, 0f, Anims.Modes.EaseOut, () => {
			gameObject.SetActive(false);
		}));
		if (GetComponent<CanvasGroup>() != null)
		{
			StartCoroutine(Anims.fadeOut(gameObject, fadeTime, showTime - fadeTime, Anims.Modes.EaseIn));
		}
	}

	public void show(string text, Vector3 atPos)
	{
		show(null, null, text, atPos);
	}

	public void show(Sprite sprite, Vector3 atPos)
	{
		show(sprite, null, null, atPos);
	}

	/// <summary>
	/// Each part shows only when given: a null sprite or text hides its element.
	/// </summary>
	public void show(Sprite sprite, Sprite subSprite, string text, Vector3 atPos)
	{
		if (label != null)
		{
			label.text = text;
			label.enabled = text != null;
		}
		if (icon != null)
		{
			icon.sprite = sprite;
			icon.enabled = sprite != null;
		}
		if (iconSub != null)
		{
			iconSub.sprite = subSprite;
			iconSub.enabled = subSprite != null;
		}
		show(atPos);
	}
}
