using System;
using UnityEngine;

public class BackgroundLayerSelector : MonoBehaviour 
{
    [Serializable]
    public class GameObjectSet
	{
		public GameObject[] items;
	}

	public static BackgroundLayerSelector instance;

	public GameObjectSet[] activeSets;

	void Awake()
	{
		instance = this;
	}
    /// <summary>
    /// Every set is hidden first, then exactly one set chosen by the shared seed is shown, so
    /// players with the same seed see the same layers.
    /// </summary>
    public void selectLayers(float seed)
	{
		for(int i = 0; i < activeSets.Length; i++)
		{
			foreach(GameObject go in activeSets[i].items)
			{
				if(go != null)
				{
					go.Deactivate();
				}
			}
		}

		// The seed, expected in 0..1, is scaled onto the int range, e.g. 0.5 gives about
		// 1073741823. Seed 1 gives 2^31, which passes through uint so it wraps to Int32.MinValue
		// on every platform.
		MultiplayerModel.Random.SetSeed((Int32)(uint)Mathf.Lerp (0, Int32.MaxValue, seed));
		// Upper bound is exclusive, so rand stays a valid index while activeSets is not empty.
		int rand = MultiplayerModel.Random.SeededRange(0, activeSets.Length);
		if(activeSets[rand] != null)
		{
			foreach(GameObject go in activeSets[rand].items)
			{
				if(go != null)
				{
					go.Activate();
				}
			}	
		}
	}
}
