/*
 * Shows a time and a shot count; its play button tells the object tagged SceneRoot to
 * LoadInitials, then hides this window.
 */
using UnityEngine;

public class SummaryController : MonoBehaviour {
	public UILabel timeLabel;
	public UILabel shotsLabel;

	public void setData(float time, int shots) {
		timeLabel.text = time.ToString();
		shotsLabel.text = shots.ToString();
	}

	public void PlayBtnClicked(){
		GameObject.FindWithTag("SceneRoot").SendMessage("LoadInitials");
		this.gameObject.SetActive(false);
	}
}
