using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions {
	/**
	 * bool IsValidIndex(int index)
	 * An extension method that will checks if the index is able to be accessed from an array.
	 * @return True if array not empty && index greater than or equal to 0 && index less than the length of the array.
	 */
	public static bool isValidIndex (this Array arr, int index) {
		return (arr != null && index >= 0 && index < arr.Length);
	}

	/**
	 * bool IsValidIndex(int index)
	 * An extension method that will checks if the index is able to be accessed from a list.
	 * @return True if list not empty && index greater than or equal to 0 && index less than the count of the list.
	 */
	public static bool isValidIndex<T> (this List<T> list, int index) {
		return (list != null && index >= 0 && index < list.Count);
	}

	/**
	 * void SetColors(Color normal)
	 * An extension method that will set the button colors.
	 */
	public static void setColors(this Button btn, Color normal) {
		ColorBlock colors = btn.colors;
		colors.normalColor = normal;
 		colors.highlightedColor = normal.lighter(1);
 		colors.pressedColor = normal.darker(1);
 		colors.disabledColor = normal.darker(2);
 		btn.colors = colors;
	}

	/**
	 * WorldRect(this RectTransform xform)
	 * An extension method that will return a Rect in World Space
	 */
	public static Rect worldRect(this RectTransform xform) {
		// GetWorldCorners fills exactly four corners; taking min and max over them gives an
		// axis-aligned box even when the rect is rotated.
		Vector3[] corners = new Vector3[4];
        xform.GetWorldCorners(corners);

		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;
        foreach (var corner in corners) {
			minX = Mathf.Min(minX,corner.x);
			maxX = Mathf.Max(maxX,corner.x);

			minY = Mathf.Min(minY,corner.y);
			maxY = Mathf.Max(maxY,corner.y);
        }
		return new Rect(minX, minY, maxX-minX, maxY-minY);
	}

	public static Rect worldRect(this Transform xform) {
		RectTransform rectT = xform as RectTransform;
		if (rectT!=null){
			return worldRect(rectT);
		}else{
			// For a plain Transform the rect runs from the position to local point (1,1,1).
			Vector3 pt = xform.TransformPoint(Vector3.one);
			return new Rect(xform.position.x,xform.position.y, pt.x-xform.position.x,pt.y-xform.position.y);
		}
	}

	/**
	 * Rect ScreenRect(this RectTransform xform)
	 * An extension method that will return a Rect in Screen Space
	 */
	public static Rect screenRect(this RectTransform xform, Camera cam) {
		Vector3[] corners = new Vector3[4];
        xform.GetWorldCorners(corners);

		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;
        foreach (var corner in corners) {
			// Each corner is projected through the camera; RectTransformUtility treats a null
			// camera as a screen-space overlay canvas.
			Vector2 pt = RectTransformUtility.WorldToScreenPoint(cam, corner);

			minX = Mathf.Min(minX,pt.x);
			maxX = Mathf.Max(maxX,pt.x);

			minY = Mathf.Min(minY,pt.y);
			maxY = Mathf.Max(maxY,pt.y);
        }
		return new Rect(minX, minY, maxX-minX, maxY-minY);
	}

	public static Rect screenRect(this Transform xform, Camera cam) {
		RectTransform rectT = xform as RectTransform;
		if (rectT!=null){
			return screenRect(rectT,cam);
		}else{
			Vector2 pos = RectTransformUtility.WorldToScreenPoint(cam, xform.position);
			Vector2 pt = RectTransformUtility.WorldToScreenPoint(cam, xform.TransformPoint(Vector3.one));
			return new Rect(pos.x,pos.y,pt.x-pos.x,pt.y-pos.y);
		}
	}

	// return the width/height of the bounds
	public static Rect screenBounds(this RectTransform xform) {
		// TransformVector applies rotation and lossy scale but not position, so this is the world
		// size; x and y are the pivot position, not a corner.
		Vector3 worldSize = xform.TransformVector(new Vector3(xform.rect.width,xform.rect.height, 0));
		return new Rect(xform.position.x, xform.position.y, worldSize.x, worldSize.y);
	}

	public static GameObject Deactivate(this GameObject obj) {
		// Null passes straight through and is returned, so calls can be chained without checks.
		if (obj!=null && obj.activeSelf){
			obj.SetActive(false);
		}
		return obj;
	}

	public static GameObject Activate(this GameObject obj) {
		if (obj!=null && !obj.activeSelf){
			obj.SetActive(true);
		}
		return obj;
	}

	public static Transform DeactivateChildren(this Transform tf) {
		if (tf!=null){
			// Walking from the last child down keeps the remaining indices valid if children are
			// removed during the loop.
			for (int n=tf.childCount-1;n>=0;n--){
				tf.GetChild(n).gameObject.Deactivate();
			}
		}
		return tf;
	}

	public static Transform DestroyChildren(this Transform tf) {
		if (tf!=null){
			for (int n=tf.childCount-1;n>=0;n--){
				// Destroy is deferred to the end of the frame, so childCount is unchanged right
				// after this returns.
				GameObject.Destroy(tf.GetChild(n).gameObject);
			}
		}
		return tf;
	}

	public static Transform DestroyChildrenImmediate(this Transform tf) {
		if (tf!=null){
			for (int n=tf.childCount-1;n>=0;n--){
				GameObject.DestroyImmediate(tf.GetChild(n).gameObject);
			}
		}
		return tf;
	}

	public static void Increment<T>(this Dictionary<T,int> dict, T key) {
		if (dict.ContainsKey(key)){
			dict[key]++;
		}else{
			// A missing key starts at 1, as if counted up from 0.
			dict[key] = 1;
		}
	}


	public static void Decrement<T>(this Dictionary<T,int> dict, T key) {
		if (dict.ContainsKey(key)){
			dict[key]--;
		}else{
			// A missing key starts at -1, as if counted down from 0.
			dict[key] = -1;
		}
	}

	/**
	 * string get(string label, string def)
	 * An extension method that will attempt to get a value from the dictionary
	 * @param def, returned if the dictionary doesn't contain the label
	 * @return string
	 */
	public static string get(this Dictionary<string, string> dic, string label, string def) {
		if (dic.ContainsKey(label)) {
			return dic[label];
		}
		return def;
	}

	/**
	 * bool get(Dictionary<string,string> data, string label, bool def)
	 * An extension method that will attempt to get an bool from the dictionary
	 * @param def, returned if the value doesn't exist or can't be parsed
	 */
	public static bool get(this Dictionary<string, string> data, string label, bool def) {
		if (data.ContainsKey(label)) {
			bool val;
			string str = data[label];
			try {
				// TryParse does not throw on bad text; null or unparsable values fall back to def.
				if (str!=null && bool.TryParse(str, out val)) {
					return val;
				}
			}catch (Exception) {
				//do nothing
			}
		}
		return def;
	}

	/**
	 * int get(Dictionary<string,string> data, string label, int def)
	 * An extension method that will attempt to get an int from the dictionary
	 * @param def, returned if the value doesn't exist or can't be parsed
	 */
	public static int get(this Dictionary<string, string> data, string label, int def) {
		if (data.ContainsKey(label)) {
			int val;
			string str = data[label];
			try {
				if (str!=null && int.TryParse(str, out val)) {
					return val;
				}
			}catch (Exception) {
				//do nothing
			}
		}
		return def;
	}

	/**
	 * float get(Dictionary<string,string> data, string label, float def)
	 * An extension method that will attempt to get a float from the dictionary
	 * @param def, returned if the value doesn't exist or can't be parsed
	 */
	public static float get(this Dictionary<string, string> data, string label, float def) {
		if (data.ContainsKey(label)) {
			float val;
			string str = data[label];
			try {
				// Parsed with the invariant culture, so a dot is the decimal separator on any device.
				if (str!=null && float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val)) {
					return val;
				}
			}catch (Exception) {
				//do nothing
			}
		}
		return def;
	}


	// This will reflect off of a surface with the specified normal and bounce percent.
	public static Vector3 ReflectBounce(this Vector3 direction, Vector3 norm, float bouncePct) {
		float d = Vector3.Dot(norm,direction);
		if (d>0) {
			return direction;
		}
		// Only reflects when moving into the surface; bouncePct 1 mirrors fully, 0 removes the
		// normal part. Example: dir (0,-2), norm (0,1), 0.5 gives d=-2 and result (0,1).
		return direction - norm * d * (1 + bouncePct);
	}
	// This will reflect off of a surface with the specified normal and bounce percent.
	public static Vector2 ReflectBounce(this Vector2 direction, Vector2 norm, float bouncePct) {
		float d = Vector2.Dot(norm,direction);
		if (d>0) {
			return direction;
		}
		return direction - norm * d * (1 + bouncePct);
	}
}
