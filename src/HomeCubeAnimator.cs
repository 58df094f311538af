/*
 * Spawns cube prefabs at random intervals under cubeChannel, 100 units left of this object's world
 * rect. Each cube fades in and may get a tint that steps around the hue wheel. Its height is kept
 * at least blockZone from the previous cube's height, so neighbours do not stack. Update polls the
 * clock, and spawnCube schedules the next spawn before it builds the cube.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeCubeAnimator : MonoBehaviour
{	
	public float cubeDelayMin = 1;
	public float cubeDelayMax = 2;
	public float cubeDepthMin = 30;
	public float cubeDepthMax = 50;
	float cubeHueStep = 0.05f;
	float cubeSat = 0.9f;
	float cubeVal = 0.95f;
	float cubeAlpha = 0.3f;
	public float blockZone = 100;
	public bool setRandomColors = true;
	public GameObject[] cubePrefabList;
	public GameObject cubePrefab;
	public Transform cubeChannel;

	float nextCubeTime = 0;
	float cubeHue = 0;
	float blockHeight = 0;
	List<GameObject> activeCubes;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (Time.timeSinceLevelLoad > nextCubeTime)
		{
			spawnCube();
		}
	}
	
	void spawnCube()
	{
		nextCubeTime = Time.timeSinceLevelLoad + Mathf.Lerp(cubeDelayMin, cubeDelayMax, UnityEngine.Random.value);

		GameObject go;
		// An empty list falls back to the single cubePrefab.
		if (cubePrefabList.Length > 0)
		{
			int index = UnityEngine.Random.Range(0, cubePrefabList.Length);
			go = GameObject.Instantiate(cubePrefabList[index]);
		}
		else
		{
			go = GameObject.Instantiate(cubePrefab);
		}

		Image[] images = go.GetComponentsInChildren<Image>();

		// Color
		Color c;
		if (setRandomColors)
		{
			c = Color.HSVToRGB(cubeHue, cubeSat, cubeVal);
			c = c.alpha(cubeAlpha);
			// Steps 0.05 per cube and wraps at 1, so the hues repeat every 20 cubes.
			cubeHue = (cubeHue + cubeHueStep) % 1;
		}
		else c = Colors.blue(cubeAlpha);

		// transform
		go.transform.SetParent(cubeChannel);
		StartCoroutine(Anims.fadeIn(go, 0.3f, 0));

		// Apply
		if (setRandomColors && images.Length > 0)
			foreach(Image img in images)
				img.color = c;

		// Move it
		Rect r = transform.worldRect();
		float yPos = Mathf.Lerp(r.yMin, r.yMax, UnityEngine.Random.value);
		float yDif = yPos - blockHeight;

		// Example: with a previous height of 200 and blockZone 100, a draw of 250 is only 50 away,
		// so the cube moves to 300; a draw of 150 would move to 100.
		if (Mathf.Abs(yDif) < blockZone)
		{
			if (yDif < 0) yPos = blockHeight - blockZone;
			else yPos = blockHeight + blockZone;
		}
		blockHeight = yPos;

		go.transform.position = new Vector3(r.xMin - 100, yPos , Mathf.Lerp(cubeDepthMin, cubeDepthMax, UnityEngine.Random.value));

		ImageSorter sort = gameObject.GetComponent<ImageSorter>();
		if (sort != null)
		{
			sort.sortChildren();
		}
	}
}
