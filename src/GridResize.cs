/*
 * Attaches a GridLayoutGroup reference and a RectTransform size-change callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridResize : MonoBehaviour {

    public GridLayoutGroup grid;

    public void OnRectTransformDimensionsChange() {
    }
}
