using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

// Utilized for detecting device orientation and setting the frame rate
public class DeviceMonitor : MonoBehaviour {
	public static event Action<Vector2> onResolutionChanged;
	public static event Action<DeviceOrientation> onOrientationChanged;

	public float updateDelay = 0.5f;
	private bool isAlive = true;
	Vector2 resolution;
	DeviceOrientation orientation;
	public bool alwaysOn = true;

	public static float highFPSTime = 0;
	public static float highFPSDelay = 1.0f;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start(){
		// When alwaysOn is set the rate is pinned at 60 and the monitor coroutine never starts, so
		// onResolutionChanged and onOrientationChanged never fire.
		if(alwaysOn){
			Application.targetFrameRate = 60;
		}else{
			isAlive = true;
			StartCoroutine(UpdateMonitor());
		}
	}
	IEnumerator UpdateMonitor(){
		resolution = new Vector2(Screen.width,Screen.height);
		orientation = Input.deviceOrientation;
		while(isAlive){
			// highFPS pushes highFPSTime forward; until level time passes it each poll keeps 60,
			// after that each poll drops the rate to 30.
			if(Time.timeSinceLevelLoad<=highFPSTime){
				Application.targetFrameRate = 60;
			}else{
				Application.targetFrameRate = 30;
			}

			if(resolution.x!=Screen.width || resolution.y!=Screen.height){
				resolution = new Vector2(Screen.width,Screen.height);
				if(onResolutionChanged!=null)onResolutionChanged(resolution);
			}

			DeviceOrientation newOrien = Input.deviceOrientation;
			// Unknown, FaceUp and FaceDown are ignored, so laying the device flat keeps the last
			// upright orientation instead of raising an event.
			switch(newOrien){
			case DeviceOrientation.Unknown:
			case DeviceOrientation.FaceUp:
			case DeviceOrientation.FaceDown:
				//no-op
				break;
			default:
				if(orientation!=Input.deviceOrientation){
					orientation = Input.deviceOrientation;
					if(onOrientationChanged!=null)onOrientationChanged(orientation);
				}
				break;
			}
			// Changes are noticed at most once per updateDelay seconds, so an event can lag a
			// change by up to that long.
			yield return new WaitForSeconds(updateDelay);
		}
	}

	/// <summary>
	/// Requests high frames per second. Defaults to 60 for highFPSDelay seconds
	/// </summary>
	public static void highFPS(){
		// Measured against timeSinceLevelLoad, so the high-rate window is relative to the current
		// level's clock.
		highFPSTime = Time.timeSinceLevelLoad + highFPSDelay;
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Requests high frames per second.
	/// </summary>
	/// <param name="delayTime">Delay time.</param>
	public static void highFPS(float delayTime){
		highFPSTime = Time.timeSinceLevelLoad + delayTime;
		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Stops the monitor when destroyed.
	/// </summary>
	void OnDestroy(){
		isAlive = false;
	}
}
