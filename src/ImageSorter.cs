using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ImageSorter : MonoBehaviour {
	public float updateDelay = 0.05f;
	private bool isAlive = true;
	public bool autoUpdate;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start(){
		if(autoUpdate){
			isAlive = true;
			StartCoroutine(UpdateSorter());
		}
	}

	IEnumerator UpdateSorter() {
		while(isAlive) {
			// A single child needs no sorting; the extra yield after a sort spaces sorts at least
			// two frames apart.
			if(transform.childCount>1){
				sortChildren();
				yield return null;
			}
			yield return null;
		}
	}

	public void sortChildren() {
		// Inactive images are excluded; the list includes this object's own Image and nested ones,
		// and SetSiblingIndex acts within each image's own parent.
		List<Image> images = gameObject.GetComponentsInChildren<Image>(false).ToList();
		images.Sort(CompareChildren);
		for(int n = 0; n < images.Count; n++) {
			images[n].transform.SetSiblingIndex(n);
		}
	}

	private static int CompareChildren(Image lhs, Image rhs) {
		if(lhs == rhs) {
			return 0;
		}

		// The Depth (if the objects are close enough on the plane)
		float depthDiff = lhs.transform.position.z - rhs.transform.position.z;
		// Z gaps within 0.1 count as level and fall back to sibling order; otherwise the lower z
		// sorts later and is drawn on top.
		if(Mathf.Abs(depthDiff) > 0.1f) {
			if(depthDiff < 0) {
				return 1;
			} else if(depthDiff > 0) {
				return -1;
			} else {
				return 0;
			}
		}

		// The original sort order
		int lhsIndex = lhs.transform.GetSiblingIndex();
		int rhsIndex = rhs.transform.GetSiblingIndex();

		if(lhsIndex < rhsIndex) {
			return -1;
		}

		//rendered on top if ==
		return 1;
	}

	/// <summary>
	/// Stops the sorter when destroyed.
	/// </summary>
	void OnDestroy(){
		isAlive = false;
	}
}
