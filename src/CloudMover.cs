/*
 * Drifts this object along local x at a speed picked once in Start between windRange.x and
 * windRange.y, stepping windValue*updateDelay every updateDelay seconds through a coroutine that
 * loops while isAlive is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudMover : MonoBehaviour
{
    public float windValue;
	public float updateDelay = 0.03f;
	public Vector2 windRange = new Vector2(0.1f,1);
	private bool isAlive = true;

	private Transform mTransform;

    void Start()
    {
		isAlive = true;
		mTransform = this.transform;
		windValue = Mathf.Lerp(windRange.x, windRange.y, UnityEngine.Random.value);
		StartCoroutine(movePosition());
    }

	IEnumerator movePosition()
	{
		while(isAlive)
		{
			//only movement in x direction
			Vector3 pos = mTransform.localPosition;
			pos.x += windValue*updateDelay;
			mTransform.localPosition = pos;

			yield return new WaitForSeconds(updateDelay);
		}
	}
}
