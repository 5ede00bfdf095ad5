// Stand-in for the ad services (interstitials, banner ads, Chartboost): prints which ad would show.
using UnityEngine;

public class AdServices : MonoBehaviour {
	public void ShowInterstitial() { Debug.Log("Ad: interstitial"); }
	public void ShowAds() { Debug.Log("Ad: ads"); }
	public void Show_Chart_Boost_Adds() { Debug.Log("Ad: Chartboost"); }
}
