/*
 * Static easing and tweening helpers for Unity. getPct turns elapsed time into a progress value
 * shaped by a Modes curve. interp is a coroutine that feeds that value to an update callback once
 * per frame and then calls onDone. The move, rotate, scale, color, fade and slide helpers are not
 * iterators themselves: they read start values and components when called, then return interp with
 * lambdas that lerp between those captured endpoints.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Tether
{
    public class Anim {
    	#region Enums (highly used - do not remove enums)

    	/// <summary>
    	/// Easing shapes that getPct applies to the clamped 0..1 progress; None and Linear both
    	/// leave it unchanged. Spring modes and Sine can leave 0..1, which the unclamped lerps in
    	/// the helpers pass on as overshoot.
    	/// </summary>
    	public enum Modes {
    		None,

            // animation curves
    		EaseIn,
    		EaseOut,
    		EaseInOut,
    		Exp,
    		Sqrt,
    		Linear,		// no exp easing (no change to pct)
            // springs
    		Spring,
    		SpringLoose,
    		SpringTight,
    		Clamp,
            // oscillating
    		Sine,
    		ExpSCurve,
    		BounceReturn,
            CustomCurve,
    	};

    	/// <summary>
    	/// Directions used by the slide helpers and by flip and toVector; the slide helpers offset
    	/// only for Left, Right, Up and Down.
    	/// </summary>
    	public enum SlideDir {
    		None = -1,
    		Left,
    		Right,
    		Up,
    		Down,
            Top,
            Bottom,
            Center
    	};
    	#endregion

        /// <summary>
        /// Used only by the color overloads, which replace an animTime of zero or less with this
        /// value.
        /// </summary>
        static float defaultAnimTime = 0.3f;

        /// <summary>
        /// None and Center have no opposite and come back unchanged.
        /// </summary>
        public static SlideDir flip(SlideDir dir) {
    		switch (dir) {
    		case SlideDir.Bottom:	return SlideDir.Top;
    		case SlideDir.Top:		return SlideDir.Bottom;
    		case SlideDir.Down:	return SlideDir.Up;
    		case SlideDir.Up:		return SlideDir.Down;
    		case SlideDir.Left:	return SlideDir.Right;
    		case SlideDir.Right:	return SlideDir.Left;
    		}

    		return dir;
        }

        /// <summary>
        /// Top and Bottom map to the same vectors as Up and Down; None and Center give
        /// Vector3.zero.
        /// </summary>
        public static Vector3 toVector(SlideDir dir) {
    		switch (dir) {
    		case SlideDir.Bottom:	return Vector3.down;
    		case SlideDir.Down:	return Vector3.down;
    		case SlideDir.Top:		return Vector3.up;
    		case SlideDir.Up:		return Vector3.up;
    		case SlideDir.Left:	return Vector3.left;
    		case SlideDir.Right:	return Vector3.right;
    		}

    		return Vector3.zero;
        }

        /// <summary>
        /// One-dimensional cubic Bezier in Bernstein form. For EaseInOut (0, 0, 1, 1) at pct 0.5:
        /// 3*1*0.5*0.25 + 0.125 = 0.5; EaseOut (0, 0.8, 1, 1) gives 0.3 + 0.375 + 0.125 = 0.8 at
        /// the same point.
        /// </summary>
        static float computeCubicBezier(float pct, float cp0, float cp1, float cp2, float cp3) {
        	float pct2 = 1f - pct;
        	float pct2sq = pct2 * pct2;
        	float pct2cb = pct2 * pct2 * pct2;
        	float pctsq = pct * pct;
        	float pctcb = pct * pct * pct;
        	return cp0 * pct2cb + 3f * cp1 * pct2sq * pct + 3f* cp2 * pct2 * pctsq + cp3 * pctcb;
        }

        /// <summary>
        /// Decaying sine that starts at exactly 0 and ends at exactly 1. At pct 0 the sine argument
        /// is -psi*2π/phi = -π/2, so the result is 1*(-1) + 1 = 0. At pct 1 it is 2π*oscillations +
        /// π, where the sine is 0, so the result is 1. A preExponent other than 1 first warps time
        /// before the oscillation is applied.
        /// </summary>
        static float computeElastic(float pct, float falloff=10f, int oscillations=3, float preExponent=1f) {
        	if (Mathf.Abs(preExponent - 1f) > Mathf.Epsilon) {
            	pct = Mathf.Pow(pct, preExponent);
        	}

        	// spring back + overshoot
        	float phi = 1f / (oscillations + 0.75f);
        	float psi = phi / 4f;
        	// Envelope that halves every 1/falloff of progress; it sets how quickly the overshoot
        	// dies down.
        	float falloffX = Mathf.Pow(2f, -falloff * pct);
        	float spring = Mathf.Sin((pct - psi) * 2f * Mathf.PI / phi);
        	pct = falloffX * spring + 1f;

        	return pct;
        }

        /// <summary>
        /// Quadratic ease in and out that meets itself at 0.5. For example 0.25 gives 0.125 and
        /// 0.75 gives 1 - 0.0625*2 = 0.875.
        /// </summary>
        static float computeExpSCurve(float pct) {
    		if (pct <= 0.5f) {
    			return pct * pct * 2f;
    		}

        	float pct2 = 1f - pct;
    		return 1f - pct2 * pct2 * 2f;
        }

    	/// <summary>
    	/// Four phases on the 0..1 progress: hold at 0 until stallTime, a one-oscillation elastic
    	/// hit that reaches 1 by slamTime, hold at 1 until stickTime, then a straight line back
    	/// down to 0 at pct 1.
    	/// </summary>
    	static float computeBounceReturn(float pct, float stallTime, float slamTime, float stickTime) {
    		float endPower = 1f;
    		if (pct < stallTime) {
    			return 0f;
    		}
    		else if (pct < slamTime) {
    			// Rescales the slam window to 0..1 so the elastic curve runs its full course
    			// inside it.
    			pct = computeElastic((pct - stallTime) / (slamTime - stallTime), 10f, 1, 1.25f);
    			// Values above 1 are folded down to 2 - pct, so the hit bounces below 1 and does
    			// not overshoot past it.
    			if (pct > 1f) {
    				pct = 1f - (pct - 1f);
    			}
    			return pct;
    		}
    		else if (pct < stickTime) {
    			return 1f;
    		}
    		
    		// Linear return phase. With stickTime 0.7, pct 0.85 gives 0.15/0.3 = 0.5, and pct 1
    		// gives 0.
    		return (endPower - pct) / (endPower - stickTime);
    	}

        /// <summary>
        /// Ping-pong timing: even-numbered periods play forward and odd ones play backward. With
        /// maxTime 1 and time 1.3, the period index is 1 (odd), so it evaluates getPct(0.7).
        /// </summary>
        public static float getPctReflected(float time, float maxTime, Modes mode) {
    		float modTime = time % maxTime;
    		if ((Mathf.FloorToInt(time / maxTime) & 1) == 1) {
    			return getPct(maxTime - modTime, maxTime, mode);
    		}
    		return getPct(modTime, maxTime, mode);
    	}

        /// <summary>
        /// animationCurve is read only in CustomCurve mode, where it must be non-null and have at
        /// least one key.
        /// </summary>
        public static float getPct(float time, float maxTime, Modes mode, AnimationCurve animationCurve=null) {
            // A zero or negative duration means the animation is already complete, so pct jumps
            // straight to 1. Otherwise elapsed time is clamped, so times after the end stay at the
            // final value.
            float pct = (maxTime <= 0f) ? 1f : Mathf.Clamp01(time / maxTime);

    		switch (mode) {
            case Modes.EaseIn:		 pct = computeCubicBezier(pct, 0f, 0f, 0.2f, 1f); break;
            case Modes.EaseOut:		 pct = computeCubicBezier(pct, 0f, 0.8f, 1f, 1f); break; 
            case Modes.EaseInOut:	 pct = computeCubicBezier(pct, 0f, 0f, 1f, 1f); break;

            case Modes.Exp:		 	pct *= pct; break;
            case Modes.Sqrt:		 	pct = Mathf.Sqrt(pct); break;
            case Modes.ExpSCurve:		pct = computeExpSCurve(pct); break;
            case Modes.BounceReturn:	pct = computeBounceReturn(pct, 0.45f, 0.575f, 0.7f); break;
            // falloff, oscillations, pre-exponent
            case Modes.Sine:		 	pct = Mathf.Sin(pct * 2f * Mathf.PI); break;
            case Modes.Spring:		 	pct = computeElastic(pct, 12f, 2, 1f); break;
            case Modes.SpringLoose:	 	pct = computeElastic(pct, 8f, 2, 1.25f); break;
            case Modes.SpringTight:	 	pct = computeElastic(pct, 15f, 2, 1.25f); break;
            // A step function: 0 for the whole duration and 1 only once the end is reached.
            case Modes.Clamp:		 	pct = (pct >= 1f - Mathf.Epsilon) ? 1f : 0f; break;
            // Stretches progress over the curve's timeline, which ends at its last key's time, so
            // curves whose last key is not at 1 still play in full.
            case Modes.CustomCurve:     float curveTime = pct * animationCurve.keys[animationCurve.keys.Length - 1].time;
                                        pct = animationCurve.Evaluate(curveTime);
                                        break;
            }

            return pct;
        }

        /// <summary>
        /// begin runs only when the coroutine first steps, not when interp is called. When the
        /// delay and every frame are done, onDone runs on the frame after the last update.
        /// </summary>
        public static IEnumerator interp(float animTime, float animDelay, Modes mode, Action<float> update, Action<float> begin=null, Action onDone=null) {
            if (begin != null) {
                // This is 0 for most modes, but 1 when animTime is zero or less.
                float initialPct = getPct(0f, animTime, mode);
                begin(initialPct);
            }

            float time = 0f;
            if (animDelay > 0f) {
                float timeStart = Time.timeSinceLevelLoad;

                yield return new WaitForSeconds(animDelay);

                // Starts the clock at however far the wait overran the delay, so frame lag during
                // the wait is not lost.
                time = Time.timeSinceLevelLoad - timeStart - animDelay;
            }

            // do-while so update runs at least once even when animTime is zero. Time advances
            // before each update, so the last update sees time >= animTime and is clamped to the
            // final pct.
            do {
                time = time + Time.deltaTime;
                update(getPct(time, animTime, mode));
                yield return null;
            } while (time < animTime);

            if (onDone != null) {
                onDone();
            }
        }

        /// <summary>
        /// Lerps world position. The null checks let the coroutine keep running harmlessly if the
        /// transform is destroyed mid-animation.
        /// </summary>
        public static IEnumerator move(Transform xform, Vector3 start, Vector3 end, float animTime, float animDelay, Modes mode, Action onDone=null) {
            return interp(animTime, animDelay, mode, 
                pct => { if (xform != null) xform.position = Vector3.LerpUnclamped(start, end, pct); }, // Update
                pct => { if (xform != null) xform.position = start; }, // Begin
                onDone);
        }

        /// <summary>
        /// Same as move, but works on localPosition, so the endpoints are relative to the parent.
        /// </summary>
        public static IEnumerator localMove(Transform xform, Vector3 start, Vector3 end, float animTime, float animDelay, Modes mode, Action onDone=null) {
            return interp(animTime, animDelay, mode, 
                pct => { if (xform != null) xform.localPosition = Vector3.LerpUnclamped(start, end, pct); }, // Update
                pct => { if (xform != null) xform.localPosition = start; }, // Begin
                onDone);
        }

        /// <summary>
        /// Lerps each Euler component separately rather than taking the shortest rotation. The
        /// begin callback does nothing, so the start angles are first applied on the first update.
        /// </summary>
        public static IEnumerator rotate(Transform xform, Vector3 start, Vector3 end, float animTime, float animDelay, Modes mode, Action onDone=null) {
            return interp(animTime, animDelay, mode,
                pct => { xform.eulerAngles = Vector3.LerpUnclamped(start, end, pct); },
                pct => { },
                onDone);
        }

        /// <summary>
        /// Changes only the z Euler angle and keeps x and y as they are each frame. begin uses the
        /// same formula with the initial pct.
        /// </summary>
        public static IEnumerator spin(Transform xform, float start, float end, float animTime, float animDelay, Modes mode, Action onDone=null) {

            return interp(animTime, animDelay, mode,
                pct => { if (xform != null) {
                    var angles = xform.eulerAngles;
                    angles.z = start + pct * (end - start);
                    xform.eulerAngles = angles;
                    } 
                }, // Update
                pct => { if (xform != null){
                    var angles = xform.eulerAngles;
                    angles.z = start + pct * (end - start);
                    xform.eulerAngles = angles;
                    }
                }, 
                onDone);
        }

        /// <summary>
        /// Uniform x and y scale, with z pinned to 1.
        /// </summary>
        public static IEnumerator scale(Transform xform, float start, float end, float animTime, float animDelay, Modes mode, Action onDone=null) {
            return interp(animTime, animDelay, mode, 
                pct => { if (xform != null) {
                        float lerp = Mathf.LerpUnclamped(start, end, pct);
                        xform.localScale = new Vector3(lerp, lerp, 1f);
                    } 
                }, // Update
                pct => { if (xform != null) xform.localScale = new Vector3(start, start, 1f); }, // Begin
                onDone);
        }

        /// <summary>
        /// animTime defaults to 0, which is replaced by defaultAnimTime, so this overload cannot
        /// snap instantly to the end color.
        /// </summary>
        public static IEnumerator color(SpriteRenderer item, Color start, Color end, float animTime=0f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            if (animTime <= 0f) {
                animTime = defaultAnimTime;
            }

            return interp (animTime, animDelay, mode, 
                pct => { if (item != null) item.color = Color.LerpUnclamped(start, end, pct); }, // Update
                pct => { if (item != null) item.color = start; }, // Begin
                onDone);
        }

        public static IEnumerator color(Graphic item, Color start, Color end, float animTime=0f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            if (animTime <= 0f) {
                animTime = defaultAnimTime;
            }

            return interp (animTime, animDelay, mode, 
                pct => { if (item != null) item.color = Color.LerpUnclamped(start, end, pct); }, // Update
                pct => { if (item != null) item.color = start; }, // Begin
                onDone);
        }    

        /// <summary>
        /// The start color is item.color at call time, not when the coroutine first runs.
        /// </summary>
        public static IEnumerator color(Graphic item, Color end, float animTime=0f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            return color(item, item.color, end, animTime, animDelay, mode, onDone);
        }    

        /// <summary>
        /// Both endpoints come from the item's color at call time, passed through alpha with 0 and
        /// 1, so only the alpha channel is meant to change.
        /// </summary>
        public static IEnumerator fadeIn(Graphic item, float animTime = 0.3f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone = null) {
            Color startCol = item.color.alpha(0f);
            Color endCol = item.color.alpha(1f);
            return color(item, startCol, endCol, animTime, animDelay, mode, onDone);
        }

        public static IEnumerator fadeIn(SpriteRenderer item, float animTime = 0.3f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone = null) {
            Color startCol = item.color.alpha(0f);
            Color endCol = item.color.alpha(1f);
            return color(item, startCol, endCol, animTime, animDelay, mode, onDone);
        }

        public static IEnumerator fadeOut(Graphic item, float animTime=0.3f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone = null) {
            Color startCol = item.color;
            Color endCol = item.color.alpha(0f);
            return color(item, startCol, endCol, animTime, animDelay, mode, onDone);
        }

        public static IEnumerator fadeOut(SpriteRenderer item, float animTime=0.3f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone = null) {
            Color startCol = item.color;
            Color endCol = item.color.alpha(0f);
            return color(item, startCol, endCol, animTime, animDelay, mode, onDone);
        }

        /// <summary>
        /// Scales down from the volume read at call time to 0. There is no begin step, so the
        /// volume is untouched until the first frame.
        /// </summary>
        public static IEnumerator fadeOut(AudioSource src, float animTime=0.3f, float animDelay=0f, Modes mode=Modes.EaseIn, Action onDone = null) {
            float start = src.volume;
            return interp(animTime, animDelay, mode, 
                pct => { src.volume = start * (1f - pct); }, // Update
                null, // Begin
                onDone);
        }

        /// <summary>
        /// Target volume comes from AudioModel.EffectiveVolume and is recomputed every frame, so
        /// changes to the volume setting during the fade are picked up. begin mutes the source
        /// first.
        /// </summary>
        public static IEnumerator fadeIn(AudioSource src, float volumeControl, float animTime=0.3f, float animDelay=0f, Modes mode=Modes.EaseIn, Action onDone = null) {
            return interp(animTime, animDelay, mode, 
                pct => { src.volume = AudioModel.EffectiveVolume(volumeControl) * pct; }, // Update
                pct => { src.volume = 0f; }, // Begin
                onDone);
        }


        /// <summary>
        /// Picks the first fadeable component in this order: CanvasGroup, Graphic, SpriteRenderer.
        /// It returns null when there is none, so callers must check before starting the coroutine.
        /// </summary>
        public static IEnumerator fadeIn(GameObject item, float animTime=0.3f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            CanvasGroup grp = item.GetComponent<CanvasGroup>();
            if (grp != null) {
                return interp(animTime, animDelay, mode,
                    pct => { if (grp != null) grp.alpha = pct; }, 
                    pct => { if (grp != null) grp.alpha = 0f; }, 
                    onDone);
            }
            
            Graphic graphics = item.GetComponent<Graphic>();
            if (graphics != null) {
                return fadeIn(graphics, animTime, animDelay, mode, onDone);
            }

            SpriteRenderer spr = item.GetComponent<SpriteRenderer>();
            if (spr != null) {
                return fadeIn(spr, animTime, animDelay, mode, onDone);
            }

            return null;
        }

        /// <summary>
        /// The CanvasGroup path forces alpha to 1 at begin rather than fading from its current
        /// alpha. Fallback order and the null return match fadeIn.
        /// </summary>
        public static IEnumerator fadeOut(GameObject item, float animTime=0.3f, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone = null) {
            CanvasGroup grp = item.GetComponent<CanvasGroup>();
            if (grp != null) {
                return interp(animTime, animDelay, mode, 
                    pct => { if (grp != null) grp.alpha = 1f - pct; }, 
                    pct => { if (grp != null) grp.alpha = 1f; }, 
                    onDone);
            }
            
            Graphic graphics = item.GetComponent<Graphic>();
            if (graphics != null) {
                return fadeOut(graphics, animTime, animDelay, mode, onDone);
            }

            SpriteRenderer spr = item.GetComponent<SpriteRenderer>();
            if (spr != null) {
                return fadeOut(spr, animTime, animDelay, mode, onDone);
            }

            return null;
        }

        /// <summary>
        /// The item starts 50 local units off in dir and moves to its current localPosition while
        /// alpha goes 0 to 1. Directions other than Left, Right, Up and Down leave start equal to
        /// end, so only the fade plays.
        /// </summary>
        public static IEnumerator slideIn(Graphic item, SlideDir dir, float animTime, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            var xform = item.transform;
            var end = xform.localPosition;
            var start = end;
            switch (dir) {
            case SlideDir.Down:		start.y -= 50f; break;
            case SlideDir.Up:		start.y += 50f; break;
            case SlideDir.Left:		start.x -= 50f; break;
            case SlideDir.Right:	start.x += 50f; break;
            };
            var endColor = item.color.alpha(1f);
            var startColor = item.color.alpha(0f);
            
            return interp(animTime, animDelay, mode, 
                pct => { if (item != null) {
                    xform.localPosition = Vector3.LerpUnclamped(start, end, pct); 
                    item.color = Color.LerpUnclamped(startColor, endColor, pct);
                }
            }, // Update
                pct => { 
                    // Unlike the update callback, begin has no null check.
                    xform.localPosition = start;
                    item.color = startColor;
                }, // Begin
                onDone);                
        }

        /// <summary>
        /// Fades the CanvasGroup only if one is present.
        /// </summary>
        public static IEnumerator slideIn(Transform xform, SlideDir dir, float animTime, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            // The rest position is the localPosition at call time, and the CanvasGroup lookup also
            // happens once, at call time.
            var end = xform.localPosition;
            var start = end;
            switch (dir) {
            case SlideDir.Down:		start.y -= 50f; break;
            case SlideDir.Up:		start.y += 50f; break;
            case SlideDir.Left:		start.x -= 50f; break;
            case SlideDir.Right:	start.x += 50f; break;
            };
            var grp = xform.gameObject.GetComponent<CanvasGroup>();
            
            return interp(animTime, animDelay, mode, 
                pct => { 
                    if (xform != null) {
                        xform.localPosition = Vector3.LerpUnclamped(start, end, pct); 
                    }
                    if (grp != null) {
                        grp.alpha = pct;
                    }
                }, // Update
                pct => { 
                    if (xform != null) {
                        xform.localPosition = start;
                    }
                    if (grp != null) {
                        grp.alpha = 0f;
                    }
                }, // Begin
                onDone);                
        }

        /// <summary>
        /// The reverse of slideIn: it moves 50 local units toward dir while alpha goes 1 to 0.
        /// </summary>
        public static IEnumerator slideOut(Graphic item, SlideDir dir, float animTime, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            var xform = item.transform;
            var end = xform.localPosition;
            var start = end;
            switch (dir) {
            case SlideDir.Down:		end.y -= 50f; break;
            case SlideDir.Up:		end.y += 50f; break;
            case SlideDir.Left:		end.x -= 50f; break;
            case SlideDir.Right:	end.x += 50f; break;
            };
            var endColor = item.color.alpha(0f);
            var startColor = item.color.alpha(1f);

            return interp(animTime, animDelay, mode, 
                pct => {
                    if (item != null) {
                        xform.localPosition = Vector3.LerpUnclamped(start,end, pct); 
                        item.color = Color.LerpUnclamped(startColor, endColor, pct);
                    } 
                }, // Update
                pct => { 
                    if (item != null) {
                        xform.localPosition = start;
                        item.color = startColor;
                    } 
                }, // Begin
                () => {
                    // At the end, the item is put back at its original localPosition while still
                    // at alpha 0, so it is hidden but in place for a later slideIn.
                    if (item != null) {
                        xform.localPosition = start;
                    }
                    if (onDone != null) {
                        onDone();
                    }
                }
            );                
        }

        /// <summary>
        /// Transform version of slideOut: the CanvasGroup alpha runs from 1 to 0, and the position
        /// is restored at the end just as in the Graphic version.
        /// </summary>
        public static IEnumerator slideOut(Transform xform, SlideDir dir, float animTime, float animDelay=0f, Modes mode=Modes.EaseInOut, Action onDone=null) {
            var end = xform.localPosition;
            var start = end;
            switch (dir) {
            case SlideDir.Down:		end.y -= 50f; break;
            case SlideDir.Up:		end.y += 50f; break;
            case SlideDir.Left:		end.x -= 50f; break;
            case SlideDir.Right:	end.x += 50f; break;
            };
            var grp = xform.gameObject.GetComponent<CanvasGroup>();
            
            return interp(animTime, animDelay, mode, 
                pct => {
                    if (xform != null) {                        
                        xform.localPosition = Vector3.LerpUnclamped(start, end, pct); 
                    }
                    if (grp != null) {
                        grp.alpha = 1f-pct;
                    }
                }, // Update
                pct => { 
                    if (xform != null) {
                        xform.localPosition = start;
                    }
                    if (grp != null) {
                        grp.alpha = 1f;
                    }
                }, // Begin
                () => {
                    if (xform != null) {
                        xform.localPosition = start;
                    }
                    if (onDone != null) {
                        onDone();
                    }
                }
            );                
        }

        /// <summary>
        /// With delayTime zero or less, onDone runs on the coroutine's first step without yielding
        /// a frame.
        /// </summary>
        public static IEnumerator delay(float delayTime, Action onDone) {
            if (delayTime > 0f) {
                yield return new WaitForSeconds(delayTime);
            }
            if (onDone != null) {
                onDone();
            }
        }
    };

    }
