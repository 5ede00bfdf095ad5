/*
 * Keeps the player's level, score, health and turn count in memory and mirrors them to PlayerPrefs
 * so they persist between sessions. Start loads the stored values once, writing defaults of level
 * 1, score 0 and health 5 for any missing key. The other methods advance or reset that state and
 * write chosen fields back.
 */
using UnityEngine;

public class PlayerController : Singleton<PlayerController> {

	public int playerScore { get; set;}
	public int playerLevel { get; set;}
	public int playerTurns { get; set;}
	public int playerHealth { get; set;}

	public bool isPaused;
	public bool isFirstTime = true;
	public bool canShowStartAppAdd = true;
	private bool isInitialized = false;

	// Use this for initialization
	public void Start () {
		// The flag stops a second Start call from reloading PlayerPrefs and overwriting values
		// already changed in memory.
		if (!isInitialized) {
			loadFromPlayerPrefs();
			isInitialized = true;
		}

	}

	public void LoadFromJson() {
	}

	private void loadFromResources() {
		PlayerPrefs.SetInt("FirsttimeLoaded", 1);
		TextAsset mytxtData=(TextAsset) Resources.Load("abc", typeof(TextAsset));
		if (mytxtData != null) {
						Debug.Log ("!!!! text " + mytxtData.text);
						SCFileHandler.WriteTextFile (Application.persistentDataPath + "/abc.txt",
		                            mytxtData.text);
				}
	}
	
	private void loadFromPlayerPrefs() {
		//Player's most recent level
		if (PlayerPrefs.HasKey("PlayerLevel"))
			playerLevel = PlayerPrefs.GetInt("PlayerLevel");
		else {
			// Storing the default right away means later HasKey checks find the key.
			PlayerPrefs.SetInt("PlayerLevel", 1);
			playerLevel = 1;
		}

		//Player's most recent score
		if (PlayerPrefs.HasKey("PlayerScore"))
			playerScore = PlayerPrefs.GetInt("PlayerScore");
		else {
			PlayerPrefs.SetInt("PlayerScore", 0);
			playerScore = 0;
		}

		//Player's most recent health
		if (PlayerPrefs.HasKey("PlayerHealth"))
			playerHealth = PlayerPrefs.GetInt("PlayerHealth");
		else {
			PlayerPrefs.SetInt("PlayerHealth", 5); 
			playerHealth = 5;
		}



	}

	/// <summary>
	/// Restores the same defaults that loadFromPlayerPrefs writes for missing keys, both in
	/// PlayerPrefs and in memory.
	/// </summary>
	public void ResetToFirstLevel() {
		PlayerPrefs.SetInt("PlayerLevel", 1);
		playerLevel = 1;
		PlayerPrefs.SetInt("PlayerScore", 0);
		playerScore = 0;
		PlayerPrefs.SetInt("PlayerHealth", 5);
		playerHealth = 5;
	}

	/// <summary>
	/// Only score and turns are written here; the level is stored by IncrementPlayerLevel.
	/// </summary>
	public void SetCurrentPreferences() {
		PlayerPrefs.SetInt("PlayerScore", playerScore);
		PlayerPrefs.SetInt("PlayerTurns", playerTurns);
	}

	public void IncrementPlayerLevel() {
		playerLevel++;
		PlayerPrefs.SetInt ("PlayerLevel", playerLevel);
	}

	public void updateScoreAccordingToLevel() {
		// Adds ten points per level, so a call at level 3 adds 30; the new score stays in memory
		// until SetCurrentPreferences stores it.
		playerScore += 10 * playerLevel;
	}
}
