/*
 * On Start, initializes Unity Ads with a game id chosen by platform. ShowRewardedAd plays the
 * rewarded placement only when it is ready. A finished view adds 7 diamonds under "AdBonus" and
 * opens the bonus view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UnityAdsHelper : MonoBehaviour
{
    [SerializeField]
    bool testMode;
    public GameObject ADBonusView;
    public GameManager GM;
    [SerializeField]
    string androidGameID = "YOUR_ANDROID_GAME_ID";
    [SerializeField]
    string iosGameID = "YOUR_IOS_GAME_ID";
	[SerializeField]
	string adRewardVideoID = "rewardAds";


	// Use this for initialization
	void Start()
    {
		string gameId = null;



		// Every platform other than the iPhone player, the editor included, uses the Android id.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			gameId = iosGameID;
		else
			gameId = androidGameID;

        // Initialization is skipped when ads are unsupported or already initialized.
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, testMode);
        }
		

	}

	public void ShowRewardedAd() {
		if (Advertisement.IsReady(adRewardVideoID)) {
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(adRewardVideoID, options);
		}
	}

	private void HandleShowResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			GM.AddDiamond("AdBonus", 7);
			ADBonusView.SetActive(true);
			break;
		// Skipped and failed results only log and grant nothing.
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}



}
