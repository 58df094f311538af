/*
 * Rotates its transform every frame by speedRot degrees per second on each axis.
 */
using UnityEngine;

public class Spinning : MonoBehaviour
{
	public Vector3 speedRot;
	
	private void Update()
	{
		this.transform.Rotate(new Vector3(Time.deltaTime * this.speedRot.x, Time.deltaTime * this.speedRot.y, Time.deltaTime * this.speedRot.z));
	}
}
