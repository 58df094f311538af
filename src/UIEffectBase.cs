using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for one-shot UI effects; subclasses override reset and play.
/// </summary>
public class UIEffectBase : MonoBehaviour {
	
	//--------------------------------------------------------------------------
	// VARIABLES
	//--------------------------------------------------------------------------

	public bool playOnStart;		// if true, will play when first starting
	/// <summary>
	/// Hold time at the resting position, used by subclasses between arriving and leaving.
	/// </summary>
	public float animDelay;



	//--------------------------------------------------------------------------
	// LIFECYCLE METHODS
	//--------------------------------------------------------------------------

	void Start() {
		if( playOnStart ) {
			// Playing from Start rather than Awake lets other components finish their setup first.
			play(0);
		}
	}


	//--------------------------------------------------------------------------
	// PUBLIC
	//--------------------------------------------------------------------------

	// We'll reset the screen to it's 'pre-anim' state
	virtual public void reset() {

	}

	// We'll play this effect
	virtual public void play( float delay=0 ) {

	}
	
}
