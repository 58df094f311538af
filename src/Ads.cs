/*
 * Paces interstitial ads by counting started games and timing the gap since the last shown ad.
 * showInterstitial stores the caller's delegate and goes straight into the failure listener, so
 * that delegate receives adFailed and adVisible is left false. The shown listener is what resets
 * both the timer and the game counter.
 */
using UnityEngine;

public class Ads
{
	#region Singleton Instance

	private static Ads instance;
	public static Ads Instance {
		get {
			return instance ?? (instance = new Ads());
		}
	}

	#endregion

	#region Declarations
	
	public static bool adsEnabled = true;
		
	float lastInterstitialTime;
	int gamesStarted;
	
	public bool adsReady;
	public bool adVisible;

	public IAdDisplayDelegate adDelegate;
	
	#endregion

	#region Game Control

	float minInterstitialTime = 30f;
	int gamesUntilInterstitial = 3;

	private Ads() {
		init();
	}

	void init()
	{
		if (!adsEnabled) {
			return;
		}

		adsReady = true;
	}

	public void reset() {
		lastInterstitialTime = 0f;
	}

	
	public bool trackGameStart() {

		gamesStarted += 1;

		// The count resets only in listenerEventShown, so with gamesUntilInterstitial at 3 the
		// fourth and later calls return true until an ad is shown.
		return gamesStarted > gamesUntilInterstitial;
	}

	#endregion

	#region Google AdMob Event Listeners

	void listenerEventShown() {
		lastInterstitialTime = Time.timeSinceLevelLoad;
		gamesStarted = 0;

		adVisible = true;

		if (adDelegate != null) {
			adDelegate.adShown();
		}
	}

	void listenerEventHide() {
		adVisible = false;

		if (adDelegate != null) {
			adDelegate.adHidden();
		}
	}

	void listenerEventClick() {
	}

	void listenerEventFailed() {
		adVisible = false;
		if (adDelegate != null) {
			adDelegate.adFailed();
		}
	}

	void listenerEventAvailable() {
	}

	void listenerEventFetchFailed() {
	}

	void listenerEventAudioStarting() {
	}

	void listenerEventAudioFinished() {
	}
	
	#endregion

	#region Display Ads

	// show interstitial ad
	public void showInterstitial(IAdDisplayDelegate del) {
		adDelegate = del;

		// The delegate is stored before this call, so adFailed reaches it.
		listenerEventFailed();
	}
	
	// test ad
	public void showTest() {
		showInterstitial(null);
	}

	public bool shouldShowInterstitial() {
		if (AppModel.SkillzEnabled) {
			return false;
		}

		// timeSinceLevelLoad restarts with each scene, so a stored time ahead of the clock is
		// cleared. For example, a stored 50 with the clock at 10 becomes 0.
		if (lastInterstitialTime > Time.timeSinceLevelLoad) {
			lastInterstitialTime = 0f;
		}

		// With the last ad shown at 40, this is true once the clock passes 70.
		if (Time.timeSinceLevelLoad > lastInterstitialTime + minInterstitialTime) {
			return true;
		}

		return false;
	}

	#endregion
}
