using UnityEngine;

public class HomeBubble : MonoBehaviour
{
	public TrailRenderer colorTrail;

	// Use this for initialization
	void Start ()
	{
		// Draws the trail on the "fx_under" layer so it stays behind the bubbles.
		colorTrail.sortingLayerName = "fx_under";
	}
}
