/*
 * Holds the tower playfield's size and scale values; whichever instance awakes last becomes the
 * static instance.
 */
using UnityEngine;

public class TowerField : MonoBehaviour
{

    public static TowerField instance;

    public float width;
    public float depth;
    public float fieldWidthScale = 1f;
    public float fieldDepthScale = 1f;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public float getWidth()
    {
        return width;
    }
}
