/*
 * Handles the pause panel's home, replay and resume buttons: each sends its choice to the
 * scene-root object, unpauses the game and hides the panel so it can be shown again, and home and
 * replay first ask the ad object for an ad.
 */
using UnityEngine;
public class GamePausedUIController : MonoBehaviour {

	public void HomeBtnClicked(){
		GameObject.Find("GameObjectAds").SendMessage("ShowInterstitial");
		GameObject.FindWithTag("SceneRoot").SendMessage("HomeClicked");
		// Unpausing comes after the choice message, so the home handling runs while the game is
		// still paused.
		GameObject.FindWithTag("SceneRoot").SendMessage("unPauseGame");
		this.gameObject.SetActive(false);
		Resources.UnloadUnusedAssets();

	}
	
	public void ReplayBtnClicked(){
		GameObject.Find("GameObjectAds").SendMessage("ShowAds");
		GameObject.FindWithTag("SceneRoot").SendMessage("ReplayClickedOnPause");
		GameObject.FindWithTag("SceneRoot").SendMessage("unPauseGame");
		this.gameObject.SetActive(false);
		Resources.UnloadUnusedAssets();

	}

	public void ResumeBtnClicked(){
		GameObject.FindWithTag("SceneRoot").SendMessage("unPauseGame");
		this.gameObject.SetActive(false);
		Resources.UnloadUnusedAssets();
		
	}
}
