/*
 * Keeps a shadow at a fixed world height under its parent and shrinks it from scaleMax as the
 * parent rises.
 */
using UnityEngine;

public class BasketballShadowBlob : MonoBehaviour {

	public Transform parent;
	private Transform mTransform;

	public float worldHeight;
	public float heightScaleRange = 25;
	public Vector3 scaleMax;
	public AnimationCurve heightScaleCurve;

	void Awake() {
		this.mTransform = this.transform;
	}

	void LateUpdate() {
		var newPos = parent.position;
		
		// Example: a parent 10 above worldHeight with range 25 gives 1 - 0.4 = 0.6 before the
		// curve is applied.
		float pctScale = 1f - Mathf.Clamp01(
			(newPos.y - this.worldHeight)
			/
			heightScaleRange
		);
		pctScale = Anims.getPct(pctScale, 1, Anims.Modes.CustomCurve, heightScaleCurve);

		this.mTransform.localScale = this.scaleMax * pctScale;

		newPos.y = this.worldHeight;
		this.mTransform.position = newPos;
		this.mTransform.eulerAngles = Vector3.zero;
	}
}
