/*
 * Writes the play screen's time, level, shots and score into their labels as plain text;
 * SetAllData fills all four at once.
 */
using UnityEngine;

public class TopBarController : MonoBehaviour {
	public UILabel timeLabel;
	public UILabel levelLabel;
	public UILabel shotsLabel;
	public UILabel scoreLabel;
	public UILabel levelDescription;

	public void SetAllData(float time, int level, int shots, int score) {
		setTime(time);
		levelLabel.text = level.ToString();
		setShotscount(shots);
		setScore(score);
	}

	public void setTime(float time) {
		timeLabel.text = time.ToString();
	}

	public void setScore(int score) {
		scoreLabel.text = score.ToString();
	}

	public void setShotscount(int shots) {
		shotsLabel.text = shots.ToString();
	}

	public void ShowLevelDescription(int targets, float time) {
		// A whole float prints without decimals, so 4 targets and 31 seconds read "Shoot 4 targets
		// in 31 seconds".
		levelDescription.text = "Shoot " + targets + " targets in " + time + " seconds";
	}
}
