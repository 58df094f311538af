/*
 * Spawns a random prefab from cubePrefabList at random intervals and places it under cubeChannel,
 * 100 units left of this object's world rect, at a random height and depth. Update polls the
 * clock. spawnCube first schedules the next spawn, cubeDelayMin to cubeDelayMax seconds later,
 * then builds the object and calls sortChildren if an ImageSorter is present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeBubbleAnimator : MonoBehaviour
{	
	public float cubeDelayMin = 1;
	public float cubeDelayMax = 2;
	public float cubeDepthMin = 30;
	public float cubeDepthMax = 50;
	public bool setRandomColors = true;
	public GameObject[] cubePrefabList;
	public Transform cubeChannel;

	float nextCubeTime = 0;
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
		int index = UnityEngine.Random.Range(0, cubePrefabList.Length);
		GameObject go = GameObject.Instantiate(cubePrefabList[index]);
		go.transform.SetParent(cubeChannel);

		Rect r = transform.worldRect();
		go.transform.position = new Vector3(r.xMin - 100, Mathf.Lerp(r.yMin, r.yMax, UnityEngine.Random.value), Mathf.Lerp(cubeDepthMin, cubeDepthMax, UnityEngine.Random.value));

		ImageSorter sort = gameObject.GetComponent<ImageSorter>();
		if (sort != null)
		{
			sort.sortChildren();
		}
	}
}
