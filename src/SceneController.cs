/*
 * Runs each round of a timed shooting game. Start restores the sound choice and kill counter from
 * PlayerPrefs, and PlayPressed hides the menu and shows the summary window with fresh level
 * values. A level instantiates its targets prefab by level number, shows its description and
 * starts a once-a-second countdown through InvokeRepeating. ShootTarget counts hits, and reaching
 * levelTargets calls levelCompleted, which chains into the next level; running out of time or
 * turns calls EndLevel, which shows game over and resets to level 1. The fields levelTime,
 * levelTargets, levelTargetsAchieved and the single targets instance are shared by all these
 * paths, so each path cancels the countdown and destroys the old targets before building new ones.
 */
using UnityEngine;

public class SceneController : MonoBehaviour 
{
	/// <summary>
	/// Set from PlayerController in LoadInitials and LoadNextlevel, and set back to 1 by
	/// ResetToFirstLevel; EndLevel reports it on the game over screen.
	/// </summary>
	int currentLevel = 1;
	private int levelTargets{get;set;}
	private int levelTargetsAchieved{get;set;}
	/// <summary>
	/// elapseTime subtracts before showing, so from 31 the first tick shows 30, the 31st shows 0
	/// and the 32nd ends the level.
	/// </summary>
	private float levelTime = 31;
	/// <summary>
	/// Starts at -1 and rises by one on each shown tick; ResetToFirstLevel puts it back to -1.
	/// </summary>
	int secondsConsumed = -1;
	public GameObject cam2DRootPanel ;
	public TopBarController refTopBar;
	public Shoot GunRoot;
	public SummaryController SummaryWindow;
	public GameObject mainMenu;
	bool isPaused = false;
	public GameObject LevelTargetsRoot;
	public GameObject deerRoot;
	public GameObject pauseRoot;
	/// <summary>
	/// The current level's targets instance, parented under LevelTargetsRoot; DeletePreviousState
	/// or ResetToFirstLevel destroys it.
	/// </summary>
	GameObject targets;
	public UISprite soundSprite;
	public GameObject moreGamesRoot;
	/// <summary>
	/// Captured in Start so the background can be restored after levels 5 and up swap it.
	/// </summary>
	Texture defaultTex;
	public GameObject playingBg;
	void Start()
	{
		// The methods below read playerLevel, playerTurns and playerScore from PlayerController.
		Singleton<PlayerController>.Instance.Start();
		defaultTex=playingBg.GetComponent<UITexture>().mainTexture;
		// With no saved choice, sound defaults to on (1) and music starts.
		if(!PlayerPrefs.HasKey("sound"))
		{
			PlayerPrefs.SetInt("sound",1);
			Singleton<SoundManager>.Instance.playBackGroundMusic();
		}
		else
		{
			int t = PlayerPrefs.GetInt("sound");
			if(t == 1)
			{
				soundSprite.spriteName="sound_button";
				Singleton<SoundManager>.Instance.playBackGroundMusic();
			}
			else
			{
				soundSprite.spriteName="sound_button1";
				Singleton<SoundManager>.Instance.stopBackgroundMusic();
			}
		}
		if(!PlayerPrefs.HasKey("totalKilled"))
		{
			PlayerPrefs.SetInt("totalKilled",0);
		}

	}
	/// <summary>
	/// Sets up the player's current level and starts the countdown at once, without the delay
	/// LoadNextlevel uses; it also recenters the gun and resets the top bar rotation.
	/// </summary>
	void LoadInitials()
	{
		levelTargetsAchieved = 0;
		currentLevel = Singleton<PlayerController>.Instance.playerLevel;
		GameObject.FindWithTag("GunRoot").transform.localPosition = new Vector3(0,0,0);
		refTopBar.gameObject.GetComponentInChildren<MovementController> ().setDefaultRotation ();
		if(currentLevel ==1)
		{
			PlayerPrefs.SetInt("totalKilled",0);
		}
		
		refTopBar.SetAllData(levelTime,Singleton<PlayerController>.Instance.playerLevel,Singleton<PlayerController>.Instance.playerTurns,Singleton<PlayerController>.Instance.playerScore);
		LoadTargetsAccordingToLevel();
		
		refTopBar.ShowLevelDescription(levelTargets,levelTime);
		startLevel();
		
	}
	/// <summary>
	/// Loads no targets and starts no countdown itself; it resets the level values and shows the
	/// summary window.
	/// </summary>
	public void PlayPressed()
	{
		Singleton<TouchManager> .Instance.EnablePinching();
		mainMenu.SetActive(false);
		LoadSceneDetails ();
		refTopBar.SetAllData(levelTime,Singleton<PlayerController>.Instance.playerLevel,Singleton<PlayerController>.Instance.playerTurns,Singleton<PlayerController>.Instance.playerScore);
		SummaryWindow.gameObject.SetActive(true);
		SummaryWindow.setData(levelTime,Singleton<PlayerController>.Instance.playerTurns);
		// Levels 5 and up use the texture of the LevelBg resource prefab; lower levels get
		// defaultTex back.
		if(Singleton<PlayerController>.Instance.playerLevel>=5)
		{
			GameObject BG = Resources.Load("LevelBg") as GameObject;
			playingBg.GetComponent<UITexture>().mainTexture=BG.GetComponent<UITexture>().mainTexture;
		}
		else
		{
			playingBg.GetComponent<UITexture>().mainTexture=defaultTex;
		}
	}
	/// <summary>
	/// Per-level defaults: 31 for the countdown, 4 targets and 5 turns, the same 5 that EndLevel's
	/// missed count subtracts from.
	/// </summary>
	void LoadSceneDetails()
	{
		levelTime = 31;
		levelTargets = 4;
		Singleton<PlayerController>.Instance.playerTurns = 5;
	}
	void LoadNextlevel()
	{
		// The level is raised first so LoadTargetsAccordingToLevel loads the new level's prefab,
		// and the old targets are destroyed before the new ones are made.
		Singleton<PlayerController>.Instance.IncrementPlayerLevel();
		DeletePreviousState();
		LoadSceneDetails();
		levelTargetsAchieved = 0;
		currentLevel = Singleton<PlayerController>.Instance.playerLevel;
		refTopBar.SetAllData(levelTime,Singleton<PlayerController>.Instance.playerLevel,Singleton<PlayerController>.Instance.playerTurns,Singleton<PlayerController>.Instance.playerScore);
		LoadTargetsAccordingToLevel();
		LoadLevelWithDelay();
	}
	void LoadLevelWithDelay()
	{
		// The description appears after 1.4 s and the countdown starts after 2.4 s, so its first
		// tick falls at 3.4 s.
		Invoke("ShowLevelDescription",1.4f);
		Invoke("startLevel",2.4f);
	}
	void ShowLevelDescription()
	{
		refTopBar.ShowLevelDescription(levelTargets,levelTime);
	}
	void LoadTargetsAccordingToLevel()
	{
		// The resource name is built from the level, e.g. level 3 gives "Level3Targets", so a
		// prefab must exist for each level reached.
		targets=Instantiate(Resources.Load("Level" + Singleton<PlayerController>.Instance.playerLevel + "Targets")) as GameObject;
		targets.transform.parent=LevelTargetsRoot.transform;
		targets.transform.localPosition=new Vector3(0,0,0);
		targets.transform.localScale=new Vector3(1,1,1);
			
	}
	/// <summary>
	/// Ticks once a second, starting one second after this call; every path that restarts a level
	/// cancels elapseTime first.
	/// </summary>
	void startLevel()
	{
		InvokeRepeating("elapseTime",1f,1f);
	}
	void elapseTime()
	{
		levelTime -=1;

		if(levelTime >= 0)
		{
			refTopBar.setTime(levelTime);
			secondsConsumed++;
		}
		else
		{
			CancelInvoke("elapseTime");
			EndLevel();
		}
	}
	void ShootTarget()
	{
		// Score and turns are read back from PlayerController after the shot; only a shot for
		// which GunRoot.ShootTarget returns true counts as a hit.
		if(Singleton<PlayerController>.Instance.playerTurns >0)
		{
			Singleton<SoundManager>.Instance.playClip();
			if (GunRoot.ShootTarget()) 
			{
				levelTargetsAchieved++;
				int killed = PlayerPrefs.GetInt("totalKilled");
				PlayerPrefs.SetInt("totalKilled",killed+1);

			}
			
			refTopBar.setScore(Singleton<PlayerController>.Instance.playerScore);
			refTopBar.setShotscount(Singleton<PlayerController>.Instance.playerTurns);
			// When this shot used the last turn and the targets are not all hit, the level ends and
			// the target check below is skipped.
			if(Singleton<PlayerController>.Instance.playerTurns ==0 && levelTargetsAchieved < levelTargets)
			{
				EndLevel();
				return;
			}
		}
		else
		{
			EndLevel();
		}
		// With 4 targets, the fourth hit completes the level even if turns are left.
		if (levelTargetsAchieved >= levelTargets)
		{
			levelCompleted();
		}
		   
	}
	
	void EndLevel()
	{
		Singleton<TouchManager> .Instance.DisablePinching();
		CancelInvoke("elapseTime");
		GameObject gameOverscreen = Instantiate(Resources.Load("GameOver")) as GameObject;
		gameOverscreen.transform.parent=GameObject.FindWithTag("cam2DPanel").transform;
		gameOverscreen.transform.localPosition= new Vector3(25,51,-30);
		gameOverscreen.transform.localScale=new Vector3(1,1,1);
		// Bullets missed is 5 minus turns left minus hits, e.g. 2 left after 2 hits gives 1.
		gameOverscreen.GetComponent<GameOverUIController>().SetUIData(currentLevel,PlayerPrefs.GetInt("totalKilled"),Singleton<PlayerController>.Instance.playerScore,5-Singleton<PlayerController>.Instance.playerTurns-levelTargetsAchieved);
		ResetToFirstLevel ();
		GameObject.FindWithTag ("ChartBoostAdds").SendMessage ("Show_Chart_Boost_Adds");
	}
	/// <summary>
	/// Puts the level-1 defaults back both here and in PlayerController, and destroys the current
	/// targets.
	/// </summary>
	void ResetToFirstLevel()
	{
		Singleton<PlayerController>.Instance.ResetToFirstLevel();
		currentLevel = 1;
		levelTime = 31;
		levelTargets = 4;
		levelTargetsAchieved = 0;
		secondsConsumed = -1;
		Destroy (targets);
	}
	/// <summary>
	/// Stops the countdown, saves preferences, shows a label under the top bar for 2 s, then moves
	/// straight to LoadNextlevel.
	/// </summary>
	void levelCompleted()
	{
		
		CancelInvoke("elapseTime");
		Singleton<PlayerController>.Instance.SetCurrentPreferences();
		GameObject levelComplete = Instantiate(Resources.Load("LevelCompleteLabel")) as GameObject;
		levelComplete.transform.parent=refTopBar.transform;
		levelComplete.transform.localPosition=new Vector3(0,0,0);
		levelComplete.transform.localScale=new Vector3(1,1,1);
		Destroy(levelComplete,2f);
	
		LoadNextlevel();

	}
	void LoadFirstlevel()
	{
		LoadSceneDetails ();
		// Level 1 is below 5, so the default background is restored before LoadInitials.
		playingBg.GetComponent<UITexture>().mainTexture=defaultTex;
		LoadInitials();
		Singleton<TouchManager> .Instance.EnablePinching();
	}

	void DeletePreviousState()
	{
		if(targets!=null)
			Destroy (targets);
	}
	public void ReplayClicked()
	{
		CancelInvoke("elapseTime");
		DeletePreviousState	();
		LoadFirstlevel();
	}
	/// <summary>
	/// Unlike ReplayClicked, leaves the background texture as it is.
	/// </summary>
	public void ReplayClickedOnPause()
	{
		CancelInvoke("elapseTime");
		DeletePreviousState ();
		LoadSceneDetails ();
		LoadInitials ();
		Singleton<TouchManager> .Instance.EnablePinching();

	}

	public void HomeClicked()
	{
		CancelInvoke("elapseTime");
		DeletePreviousState();
		mainMenu.SetActive(true);
		// Frees assets no longer referenced after the targets are destroyed.
		Resources.UnloadUnusedAssets();
	}
	void OnApplicationPause(bool onPause)
	{
		if (onPause==true)
		{
			Time.timeScale=0;

		}
		else if(!pauseRoot.activeSelf){
			// Under the pause screen time stays stopped until Resume.
			Time.timeScale=1;
		}
	}
	void pausePressed()
	{
		pauseGame ();
	}
	/// <summary>
	/// With timeScale at 0 the Invoke-driven countdown stops too.
	/// </summary>
	void pauseGame()
	{
		pauseRoot.SetActive (true);
		Time.timeScale=0;
		
	}
	void unPauseGame()
	{
		Time.timeScale=1f;
		TweenPosition[] tweens= deerRoot.GetComponentsInChildren<TweenPosition>();
		
		pauseRoot.SetActive (false);
	}
	void SoundPressed()
	{
		int t = PlayerPrefs.GetInt("sound");
		if(t == 1)
		{
			// Stopped while "sound" is still 1, as stopBackgroundMusic only stops then.
			Singleton<SoundManager>.Instance.stopBackgroundMusic();
			PlayerPrefs.SetInt("sound",0);
			soundSprite.spriteName="sound_button1";
		}
		else
		{
			// Set to 1 before playing, because playBackGroundMusic only plays while "sound" is 1.
			PlayerPrefs.SetInt("sound",1);
			soundSprite.spriteName="sound_button";
			Singleton<SoundManager>.Instance.playBackGroundMusic();
		}
	}
	void MoreGamesPressed()
	{
		// Placed at the scene root, since no parent is set.
		GameObject moreGames = Instantiate(Resources.Load("MoreGamesRoot")) as GameObject;
		moreGames.transform.localPosition=new Vector3(0,0,0);
		moreGames.transform.localScale=new Vector3(1,1,1);
	}

	void RatingPressed()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.alien.killer.free");
	}
}
