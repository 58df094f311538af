/*
 * Draws a ball count as a row of slot images. Money balls take the first slots with their own
 * sprite, normal balls fill the slots after them, and any slots left over are disabled. When the
 * total exceeds the number of slots, an overflow image and a comma-separated count of the extra
 * balls are shown instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasketballHopper : MonoBehaviour {

    //--------------------------------------------------------------------------
    // PARAMETERS
    //--------------------------------------------------------------------------

    public Color ballColorNormal = Colors.orangeLt( 1f );
    public Color ballColorMoney = Colors.white( 1f );

    [Header("Sprites for ball images")]
    public Sprite ballSpriteNormal;
    public Sprite ballSpriteMoney;

    [Header("Array of images")]
    public Image[] ballParents;

    [Header("Overflow marker")]
    public Image moreBallsImage;
    public Text moreBallsText;

    //--------------------------------------------------------------------------
    // START / UPDATE
    //--------------------------------------------------------------------------

    // sets the ball count around the cannister
    public void show( int numBalls, int numMoney ) {
        int numActive;

        // Money balls are drawn first and are capped at the slot count, so if there are more of
        // them than slots, every slot shows the money sprite.
        numActive = Mathf.Min( numMoney, ballParents.Length );
        for (int i = 0; i < numActive; i++) {
            ballParents[i].enabled = true;
            ballParents[i].sprite = ballSpriteMoney;
        }

        numActive = Mathf.Min( numBalls + numMoney, ballParents.Length );
        // Normal balls start right after the money balls. With 5 slots, numMoney 2 and numBalls 4,
        // slots 0–1 get the money sprite and slots 2–4 the normal sprite.
        for( int i=numMoney; i<numActive; i++ ) {
            ballParents[i].enabled = true;
            ballParents[i].sprite = ballSpriteNormal;
        }
        // Starts past every drawn ball, so when the total is at least the slot count, no slot is
        // disabled.
        for( int i = numBalls + numMoney; i<ballParents.Length; i++ ) {
            ballParents[i].enabled = false;
        }

        // Continuing the 5-slot example with 6 balls, extraBalls is 1 and the marker shows 1; at 5
        // balls or fewer the marker is hidden.
        int extraBalls = numBalls + numMoney - ballParents.Length;
        if( extraBalls > 0 ) {
            moreBallsImage.enabled = true;
            moreBallsText.enabled = true;
            moreBallsText.text = Formatter.commaSep(extraBalls);
        } else {
            moreBallsImage.enabled = false;
            moreBallsText.enabled = false;
        }
    }

    public void animateActiveBall() {
    }
}
