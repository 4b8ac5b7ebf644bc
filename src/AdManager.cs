/*
 * Runs Heyzap interstitial and rewarded ads behind a cooldown, and exposes itself through the
 * static current. Start boots the SDK, arms a cooldown of startGameDelayTime seconds, registers
 * display listeners and prefetches a rewarded ad. showAd plays an interstitial only once timeCheck
 * has turned true, then re-arms the cooldown; otherwise it hands the game-over moment to RateUs.
 * For a rewarded ad, a caller stores a one-shot adSuccess callback and shows the ad. When the
 * listener reports a completed view, the callback runs once and is cleared, the cooldown restarts
 * and the next ad is fetched.
 */
using UnityEngine;
using Heyzap;

public class AdManager : MonoBehaviour {

	[HideInInspector]
	public static AdManager current = null;

	/// <summary>
	/// Cooldown lengths in seconds, passed to timeCheckStart through Invoke.
	/// </summary>
	int startGameDelayTime=30;
	int ad2adDelayTime=30;
	int afterIncentivizedDelayForIncentivized=30;
	int gameStartCounter=0;
	public bool timeCheck;

	/// <summary>
	/// One-shot action run after a completed rewarded view; cleared after it runs.
	/// </summary>
	System.Action adSuccess;

    [HideInInspector]
    public bool showAds = true;

	void Awake(){
		// Set in Awake so other scripts can reach current from their Start.
		current = this;
	}

	void Start(){
		HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		timeCheckStart (startGameDelayTime);

		HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate(string state, string tag) {
			if (state.Equals ("incentivized_result_complete")) {
				onIncentivizedAdSuccess ();
			} 

			// An unfinished view grants nothing and only queues a fresh ad.
			if (state.Equals ("incentivized_result_incomplete")) {
				HZIncentivizedAd.Fetch ();
			}

			if (state.Equals ("available")) {

			}

		};

		HZInterstitialAd.AdDisplayListener interstitialListener=delegate(string adState,string adTag){			
			if(adState.Equals("show")){
			}
			if(adState.Equals("hide")){
			}
			if(adState.Equals("click")){
			}
			if(adState.Equals("failed")){
			}
			if(adState.Equals("available")){
			}
			if(adState.Equals("fetch_failed")){
			}
			if(adState.Equals("audio_starting")){
			}
			if(adState.Equals("audio_finished")){
			}
		};


		HZInterstitialAd.SetDisplayListener (interstitialListener);

		HZIncentivizedAd.SetDisplayListener (incentivizedListener);
		fetchIncentivizedAd ();
	}



	public void timeCheckStart(int delayTime){
		timeCheck = false;
		// Cancelling first keeps an older pending timer from flipping timeCheck early. Example: a
		// 30 s cooldown started at t=0 and restarted at t=10 turns true at t=40, not t=30.
		CancelInvoke ("timeCheckActivate");
		Invoke ("timeCheckActivate",delayTime);
	}

	void timeCheckActivate(){
		timeCheck = true;
	}

	void timeCheckActivateForIncentivized(){
		
	}
		
	public void showAd(){
		if (timeCheck) {
			HZInterstitialAd.Show ();
            timeCheckStart(ad2adDelayTime);
		} else {
			RateUs.instance.GameOver ();
		}
	}



	public void fetchIncentivizedAd(){
		if (!HZIncentivizedAd.IsAvailable ()) {
			HZIncentivizedAd.Fetch ();
		}
	}

	public bool isIncentivizedAvailable(){
		return HZIncentivizedAd.IsAvailable ();
	}

	public void showIncentivizedAd(){
		if (HZIncentivizedAd.IsAvailable ())
					HZIncentivizedAd.Show ();
	}
		
	/// <summary>
	/// Clearing adSuccess after calling it keeps a repeated completion event from granting the
	/// reward twice.
	/// </summary>
	public void onIncentivizedAdSuccess(){
		timeCheckStart (afterIncentivizedDelayForIncentivized);
		if (adSuccess != null) {			
			adSuccess ();
			adSuccess = null;
		}

		HZIncentivizedAd.Fetch ();
	}


	public void ShowIncentivizedAdForContinue(){
		adSuccess = delegate() {
			GameManager.instance.continueGame ();
		};
		showIncentivizedAd ();
	}
    
    public void TestHeyzap()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

}
