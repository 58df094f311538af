using UnityEngine;

/// <summary>
/// A home-screen golf ball launched by GolfHomeShooter; it goes back to the shooter's pool
/// (inactive, at rest) when it falls into a GolfHomeTrigger.
/// </summary>
public class GolfBallDecoy : MonoBehaviour
{
	public SpriteRenderer ballSprite;
	public Sprite[] ballSprites;			// one per colour index, as GolfBall

	public void setColorIndex(int index)
	{
		if (ballSprite != null && ballSprites.isValidIndex(index))
		{
			ballSprite.sprite = ballSprites[index];
		}
	}

	public void enteredKillZone()
	{
		// The pooled object is the one with the Rigidbody2D (the shooter's prefab root); it keeps
		// its velocity while inactive, so the next launch must start from rest.
		Rigidbody2D rb = GetComponentInParent<Rigidbody2D>();
		rb.velocity = Vector2.zero;
		rb.angularVelocity = 0f;
		rb.gameObject.Deactivate();
	}
}
