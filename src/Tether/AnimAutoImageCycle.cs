using UnityEngine;
using UnityEngine.UI;

namespace Tether
{
/// <summary>
/// Shows exactly one child object at a time, chosen from the current animation time.
/// </summary>
public class AnimAutoImageCycle : AnimAutoBase {
    public float imageCyclePeriod = 1.6f;
    public float scaleInTime = 0.3f;
    public GameObject[] images;
    GameObject activeImage;

    protected override void init() {
        base.init();

        activeImage = null;
        foreach (var img in images) {
            img.Deactivate();
        }
    }

    void Update() {
        if (playing) {
            updateLocalTime();
            updateAnim();
        }
    }

    void updateAnim() {
        var timeNow = getOffsetTime();
        // The index steps through all images once per imageCyclePeriod and wraps around. An empty
        // array would cause a modulo by zero.
        int imageIndex = Mathf.FloorToInt((timeNow * images.Length / imageCyclePeriod)) % images.Length;
        var newImage = images[imageIndex];
        if (newImage != activeImage) {
            if (activeImage != null) {
                activeImage.Deactivate();
            }
            activeImage = newImage;
            activeImage.Activate();
        }
    }
}
}
