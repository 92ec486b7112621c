// Stand-in for the AdMob ads plug-in: no ad network here, it prints what it is asked.
using UnityEngine;

public class AdmobAd
{
	static AdmobAd instance;
	string adUnitID;

	public static AdmobAd Instance () {
		if ( instance == null ) {
			instance = new AdmobAd();
		}
		return instance;
	}

	public void Init (string id) {
		adUnitID = id;
	}

	public void LoadInterstitialAd (bool isTesting) {
		Debug.Log("AdmobAd: interstitial loaded for " + adUnitID);
	}

	public void ShowInterstitialAd () {
		Debug.Log("AdmobAd: interstitial shown");
	}

	public void DestroyBannerAd () {
		Debug.Log("AdmobAd: banner destroyed");
	}
}
