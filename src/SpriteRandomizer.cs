using UnityEngine;

public class SpriteRandomizer : MonoBehaviour
{
    public Sprite[] sprites;
    public SpriteRenderer sprite;
    // Start is called before the first frame update
    void Start()
    {
        // Uses the seeded multiplayer random so every client picks the same sprite, given the same
        // seed state and spawn order.
        int choice = MultiplayerModel.Random.SeededRange(0, sprites.Length);
        sprite.sprite = sprites[choice];
    }
}
