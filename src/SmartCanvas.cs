using UnityEngine;

//
// ────────────────────────────────────────────────────────────────────────
// PURPOSE:
//  Works with safe areas aka notches and around corners
//
// USE:
//  1. Attach to your GUI Canvas
//  2. Make sure all your elements are on the right side and anchored to 
//     the corresponding side
// ────────────────────────────────────────────────────────────────────────
//

public class SmartCanvas : MonoBehaviour {

	//
	// ────────────────────────────────────────────────────────────────────
	// PARAMETERS
	// ────────────────────────────────────────────────────────────────────

	public static SmartCanvas Instance;

	// adjustment for landscape mode, includes notch and home bar
	public Vector2 overrideLandscapeSafeMin = new Vector2(30,10); // must be block for counter ads!
	/// <summary>
	/// Positive offsetMax values move the top-right edge outwards, negative ones inwards.
	/// </summary>
	public Vector2 overrideLandscapeSafeMax = new Vector2(5,5);
	// adjustment for portrait mode, include notch and home bar
	public Vector2 overridePortraitSafeMin = new Vector2(0, 35);
	/// <summary>
	/// A negative y for offsetMax pulls the top edge down by 50 units.
	/// </summary>
	public Vector2 overridePortraitSafeMax = new Vector2(0, -50);

	// adjustment for portrait mode, include notch and home bar on Android, which works diffeenrtly
	public Vector2 overridePortraitSafeMinAndroid = new Vector2(0, 50);
	public Vector2 overridePortraitSafeMaxAndroid = new Vector2(0, 0);

	public Vector2 tabletAnchorsMin = new Vector2(0.1f,0);
	public Vector2 tabletAnchorsMax = new Vector2(0.9f,1);

	
	//
	// ────────────────────────────────────────────────────────────────────
	// Output state
	// ────────────────────────────────────────────────────────────────────
	//

	// output adjusted anchors
	private static Vector2 sLandscapeSafeOffsetMin = new Vector2(30,10); 
	private static Vector2 sLandscapeSafeOffsetMax = new Vector2(5,5);
	private static Vector2 sPortraitSafeOffsetMin = new Vector2( 0, 35 );
	private static Vector2 sPortraitSafeOffsetMax = new Vector2( 0, -50 );
			
	RectTransform mTransform;

	void Awake() {
		Instance = this;

		mTransform = (RectTransform) transform;
		sLandscapeSafeOffsetMin = overrideLandscapeSafeMin;
		sLandscapeSafeOffsetMax = overrideLandscapeSafeMax;
		// The portrait statics always take the Android values; the non-Android portrait fields are
		// not read here.
		sPortraitSafeOffsetMin = overridePortraitSafeMinAndroid;
		sPortraitSafeOffsetMax = overridePortraitSafeMaxAndroid;
		// Runs only once at Awake, so a later rotation does not re-apply the offsets.
		adjustCanvas();
	}

	void OnDestroy() {
		if( Instance == this ) {
			Instance = null;
		}
	}

	// Adjust the canvas to adhere to the user's requested manual overrides and also to set
	// the correct anchors for the device using this canvas is being used on
	void adjustCanvas() {
		if( useSafeArea() ) {
			if( isLandscape ) {
				mTransform.offsetMin = sLandscapeSafeOffsetMin;
				mTransform.offsetMax = sLandscapeSafeOffsetMax;
			} else {
				mTransform.offsetMin = sPortraitSafeOffsetMin;
				mTransform.offsetMax = sPortraitSafeOffsetMax;
			}
		} else if( isTablet() ) {
			mTransform.anchorMin = tabletAnchorsMin;
			mTransform.anchorMax = tabletAnchorsMax;
		} else {
			mTransform.offsetMin = Vector2.zero;
			mTransform.offsetMax = Vector2.zero;
		}
	}

	private void limitScreenResolution() {
		// Caps fullscreen height at 1080 while keeping aspect; 1440x2560 would become 608x1080.
		float maxH = 1080;
		float w = Screen.width;
		float h = Screen.height;
		if( h > maxH ) {
			float aspect = w/h;
			int newH = Mathf.RoundToInt(maxH);
			int newW = Mathf.RoundToInt(newH*aspect);
			Screen.SetResolution( newW, newH, true );
		}
	}



	//
	// ────────────────────────────────────────────────────────────────────
	// PUBLIC
	// ────────────────────────────────────────────────────────────────────
	//
	
	// is the device an iphone x?
	static public bool useSafeArea() {
		// Every non-tablet aspect is treated as needing safe-area offsets; the exact-resolution
		// checks only matter for tablet-shaped screens.
		if( !isTablet() ) return true;
		// we really want to figure out when X/Xs/Xr/11
		if( Screen.width == 1125 && Screen.height == 2436 ||
			Screen.height == 1125 && Screen.width == 2436 ) {
			return true;
		}
		// we really want to figure out when 11 Pro Max
		if( Screen.width == 1242 && Screen.height == 2688 ||
			Screen.height == 1242 && Screen.width == 2688 ) {
			return true;
		}
		// Xr
		if( Screen.width == 828 && Screen.height == 1792 ||
			Screen.height == 828 && Screen.width == 1792 ) {
			return true;
		}
		return false;
	}
	static public bool isTablet() {
		float aspect = (float) Screen.width / (float) Screen.height;
		// The ratio is taken as width over height, so landscape screens are always at or above
		// this and count as tablets.
		float ASPECT_THRESHOLD = 0.6566667f;
		if( aspect >= ASPECT_THRESHOLD ) {
			return true;
		} else {
			return false;
		}
	}
	


	//
	// ────────────────────────────────────────────────────────────────────────
	// EXTENSIONS
	// ────────────────────────────────────────────────────────────────────────
	//

	static public float height {
		get { return Screen.height; }
	}
	static public float width {
		get { return Screen.width; }
	}
	static public Vector2 resolution {
		get { return new Vector2( Screen.width, Screen.height ); }
	}
	static public float aspect {
		// Integer screen sizes are converted before dividing, so the ratio keeps its fraction.
		get { return width / height; }
	}
	static public bool isLandscape {
		get { return Screen.width > Screen.height; }
	}
}
