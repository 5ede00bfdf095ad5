/*
 * Fills the game-over panel with the final run's numbers and handles its two buttons, which ask
 * the ad object for an ad, tell the scene-root object what was chosen, then remove the panel.
 */
using UnityEngine;
public class GameOverUIController : MonoBehaviour {
public UILabel levelReached;
public UILabel allienShooted;
public UILabel pointsScored;
public UILabel bulletsMissed;

// Use this for initialization
void Start () {
	}

	public void HomeBtnClicked(){
		GameObject.Find("GameObjectAds").SendMessage("ShowInterstitial");
		GameObject.FindWithTag("SceneRoot").SendMessage("HomeClicked");
		// SendMessage runs its handlers right away, so the scene root has acted on the choice
		// before this panel is destroyed.
		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();

	}
	
	public void ReplayBtnClicked(){
		GameObject.Find("GameObjectAds").SendMessage("ShowAds");
		GameObject.FindWithTag("SceneRoot").SendMessage("ReplayClicked");
		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();

	}

	/// <summary>
	/// All four labels must be set in the inspector; each number is shown as plain decimal text.
	/// </summary>
	public void SetUIData(int level,int shooted,int ptsScored,int bltsMissed){
		levelReached.text = level.ToString();
		allienShooted.text = shooted.ToString();
		pointsScored.text = ptsScored.ToString();
		bulletsMissed.text = bltsMissed.ToString();
	}
}
