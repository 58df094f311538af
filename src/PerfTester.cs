/*
 * Spawns prefabTarget copies of the prefab under this object, then shows the frame rate averaged
 * over the last 16 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerfTester : MonoBehaviour {
	public GameObject prefab;
	public Text fps;
	private float[] lastFrames = new float[16];
	public int prefabTarget;
	private int lastFrameIndex;
	// Use this for initialization
	void Start () {
		// Seeding the buffer with 60 makes the shown average start at 60 rather than climbing up
		// from zero.
		for(int n=0;n<16;n++){
			lastFrames[n]=60;
		}
		transform.DestroyChildren();
		for(int n=0;n<prefabTarget;n++){
			GameObject copy = Object.Instantiate(prefab);
			copy.transform.SetParent(transform);
		}
	}

	// Update is called once per frame
	void Update () {
		float frameRate = 1.0f/Time.deltaTime;
		lastFrames[lastFrameIndex]=frameRate;
		lastFrameIndex++;
		if (lastFrameIndex>=16){
			lastFrameIndex=0;
		}
		float total=0;
		for (int n=0;n<16;n++){
			total += lastFrames[n];
		}
		float ave = total/16;
		fps.text = (Mathf.RoundToInt(ave*10)/10.0f).ToString();
	}
}
