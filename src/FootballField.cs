/*
 * Converts between yards and world depth, and places the scrimmage and line-to-gain markers on the
 * field.
 */
using UnityEngine;

public class FootballField : MonoBehaviour
{
	public static FootballField instance;

    public float width;
    public float depth;
    public SpriteRenderer lineOfScrimmage;
    public SpriteRenderer lineToGain;
    public float fieldWidthScale = 1f;
    public float fieldDepthScale = 1f;
    public float lineAlpha = .2f;

    void Awake()
    {
        instance = this;
    }

    public float getWidth() {
        return width;
    }

    /// <summary>
    /// Yards are world Z divided by fieldDepthScale, so Z 30 with scale 2 is yard 15; getPosForYard
    /// is the inverse.
    /// </summary>
    public float getYardForPos (Vector3 pos) {
        return pos.z / fieldDepthScale;
    }

    public float getYardForPos (float pos) {
        return pos / fieldDepthScale;
    }

    public float getPosForYard(float yard) {
        return yard * fieldDepthScale;
    }

    /// <summary>
    /// With animation, the chosen lines fade from lineAlpha to zero over half a second, both lines
    /// move, and then the chosen lines fade back in; without it, both lines jump at once.
    /// </summary>
    public void setLines(float scrim, float togain, bool animateScrim, bool animateGain) {
        Vector3 scrimPos = new Vector3(0f, 0f, getPosForYard(scrim));
        Vector3 gainPos = new Vector3(0f, 0f, getPosForYard(togain));
        if (animateScrim || animateGain) {
            StartCoroutine(Anims.interp(.5f, 0f, Anims.Modes.Linear, (float pct) => {
                // Alpha is (1-pct) times lineAlpha, so with the default 0.2 and pct 0.25 it is
                // 0.15.
                float alp = (1-pct) * lineAlpha;
                if (animateScrim) {
                    lineOfScrimmage.color = Colors.alpha(lineOfScrimmage.color, alp);
                }
                if (animateGain) {
                    lineToGain.color = Colors.alpha(lineToGain.color, alp);
                }
            }, onDone: () => {
                // Both lines move here even when only one was flagged, so a line that is not
                // animated still waits for the fade-out before it jumps.
                lineOfScrimmage.transform.position = scrimPos;
                lineToGain.transform.position = gainPos;
                float fadeInTime = .5f;
                StartCoroutine(Anims.interp(fadeInTime, 0f, Anims.Modes.Linear, (float pct) => {
                    float alp = pct * lineAlpha;
                    if (animateScrim) {
                        lineOfScrimmage.color = Colors.alpha(lineOfScrimmage.color, alp);
                    }
                    if (animateGain) {
                        lineToGain.color = Colors.alpha(lineToGain.color, alp);
                    }
                }));
            }));
        } else {
            lineOfScrimmage.transform.position = scrimPos;
            lineToGain.transform.position = gainPos;
        }
    }
} //class FootballField
