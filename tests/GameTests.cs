/*
 * Runs the built example end to end: each test gets an empty temporary folder, starts Example.dll
 * under dotnet there, writes its commands as input lines, and checks the printed text and the
 * PlayerPrefs.txt the game saves in that folder. The file stays between runs, so a second Run in
 * the same test starts from what the first one saved. The output is cut into screens at each
 * "timeScale " marker that show prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Each test runs the example program as a user does: a fresh folder, commands on standard input.</summary>
public class GameTests : IDisposable {
	/// <summary>
	/// PlayPressed opens the summary window, and its PlayBtnClicked starts level 1.
	/// </summary>
	const string StartLevel = "SceneRoot PlayPressed;SummaryWindow PlayBtnClicked;";
	/// <summary>
	/// Puts the gun on the first four of the five targets Program places at x = -4, -2, 0, 2 and 4,
	/// height 2, firing at each; level 1 asks for four hits.
	/// </summary>
	const string FourHits = "move GunRoot -4 2;SceneRoot ShootTarget;move GunRoot -2 2;SceneRoot ShootTarget;move GunRoot 0 2;SceneRoot ShootTarget;move GunRoot 2 2;SceneRoot ShootTarget;";
	/// <summary>
	/// At (10, 10) the gun is at least 10 units from every target, well beyond hitRadius 1, so the
	/// shot only uses a turn.
	/// </summary>
	const string Miss = "move GunRoot 10 10;SceneRoot ShootTarget;";

	/// <summary>
	/// xUnit makes a new instance for each test, so each test has its own folder, and Dispose
	/// deletes it.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory().FullName;
	public void Dispose() { Directory.Delete(dir, true); }

	string Run(string commands, string size = "") {
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + size) {
			WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
		using var process = Process.Start(start);
		process.StandardInput.Write(commands.Replace(';', '\n'));
		// Closing input makes the program's ReadLine return null, so its loop ends and it sends
		// OnApplicationQuit.
		process.StandardInput.Close();
		// Reading all output before waiting keeps a full pipe from stalling the child process.
		var output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}
	/// <summary>The screens that each `show` printed, in order.</summary>
	string[] Shows(string commands, string size = "") => Run(commands, size).Split("timeScale ").Skip(1).ToArray();
	string Prefs => File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));

	[Fact]
	public void Start_WritesMissingProgressPlaysMusicAndAppliesSavedVolumes() {
		var screen = Shows("show")[0];
		Assert.Contains("sprite=sound_button\n", screen);
		Assert.Contains("audio=Bg playing volume=0.4\n", screen);
		// The first start writes these defaults; the next Run saves volume 0.5, and the third
		// start plays at that volume.
		foreach (var key in new[] { "PlayerLevel=1", "PlayerScore=0", "PlayerHealth=5", "sound=1", "totalKilled=0" }) Assert.Contains(key, Prefs);
		Run("SoundManager setMusicVolume 0.5;SoundManager persistSettings");
		Assert.Contains("audio=Bg playing volume=0.5\n", Shows("show")[0]);
	}

	[Fact]
	public void Start_WithSoundSavedOff_ShowsMutedSpriteAndNoMusic() {
		Run("SceneRoot SoundPressed");
		var screen = Shows("show")[0];
		Assert.Contains("sprite=sound_button1\n", screen);
		Assert.Contains(" stopped ", screen);
	}

	[Fact]
	public void Play_HidesMenuAndOpensSummary() {
		var screen = Shows("SceneRoot PlayPressed;show")[0];
		Assert.DoesNotContain("MainMenu", screen);
		Assert.Contains("Time (0, 0, 0) label=31\n    Level (0, 0, 0) label=1\n    Shots (0, 0, 0) label=5\n    Score (0, 0, 0) label=0\n", screen);
		Assert.Contains("SummaryTime (0, 0, 0) label=31\n    SummaryShots (0, 0, 0) label=5\n", screen);
		Assert.Contains("texture=SceneBg", screen);
	}

	[Fact]
	public void Summary_StartsLevelWithTargetsAndGunAtOrigin() {
		// The gun starts at (3, 3) to show that starting the level puts it back at the origin; 15
		// frames take the clock from 31 to 30.
		var screen = Shows("move GunRoot 3 3;" + StartLevel + "wait 1.5;show")[0];
		Assert.DoesNotContain("SummaryWindow", screen);
		Assert.Contains("GunRoot (0, 0, 0)\n  LevelTargetsRoot (0, 0, 0)\n    Level1Targets(Clone) (0, 0, 0)\n      Target1 (-4, 2, 0)", screen);
		Assert.Contains("label=Shoot 4 targets in 31 seconds", screen);
		Assert.Contains("Time (0, 0, 0) label=30\n", screen);
	}

	[Fact]
	public void Countdown_ShowsThirtyToZeroThenEndsLevel() {
		// The clock shows 16 after 15 s and 0 after 31 s; the game over screen appears only a
		// second later.
		var screens = Shows(StartLevel + "wait 15;show;wait 16;show;wait 1;show");
		Assert.Contains("Time (0, 0, 0) label=16\n", screens[0]);
		Assert.Contains("Time (0, 0, 0) label=0\n", screens[1]);
		Assert.DoesNotContain("GameOver", screens[1]);
		Assert.Contains("GameOver(Clone)", screens[2]);
	}

	[Fact]
	public void Shoot_HitRemovesTargetAndScores_MissOnlyUsesTurn() {
		// Uses Run rather than Shows because screens[0] is the text before the first show, where
		// the shot sound logs; a hit takes shots from 5 to 4 and adds 10, while a miss takes a
		// shot and adds nothing.
		var output = Run(StartLevel + "move GunRoot -4 2;SceneRoot ShootTarget;show;" + Miss + "show");
		var screens = output.Split("timeScale ");
		Assert.Contains("PlayOneShot Shot", screens[0]);
		Assert.DoesNotContain("Target1 ", screens[1]);
		Assert.Contains("Shots (0, 0, 0) label=4\n    Score (0, 0, 0) label=10\n", screens[1]);
		Assert.Contains("Shots (0, 0, 0) label=3\n    Score (0, 0, 0) label=10\n", screens[2]);
		Assert.Contains("totalKilled=1", Prefs);
	}

	[Fact]
	public void FourthHit_CompletesLevelAndLoadsNextAfterDelay() {
		var screens = Shows(StartLevel + FourHits + "show;wait 2;show;wait 1.4;show");
		// Right after the fourth hit the top bar shows level 2, 5 shots, 31 and 40 points (four
		// hits of 10); 2 s later the clock still reads 31, and 1.4 s after that it reads 30.
		Assert.Contains("Time (0, 0, 0) label=31\n    Level (0, 0, 0) label=2\n    Shots (0, 0, 0) label=5\n    Score (0, 0, 0) label=40\n", screens[0]);
		Assert.Contains("LevelCompleteLabel(Clone)", screens[0]);
		Assert.Contains("Level2Targets(Clone) (0, 0, 0)\n      Target1", screens[0]);
		Assert.DoesNotContain("Level1Targets", screens[0]);
		Assert.DoesNotContain("LevelCompleteLabel", screens[1]);
		Assert.Contains("Time (0, 0, 0) label=31\n", screens[1]);
		Assert.Contains("Time (0, 0, 0) label=30\n", screens[2]);
		Assert.Contains("PlayerLevel=2", Prefs);
		Assert.Contains("PlayerScore=40", Prefs);
	}

	[Fact]
	public void GameOver_ShowsTotalsAcrossLevelsAndResetsPlayer() {
		// Four level 1 hits give 40 and one level 2 hit makes 60, so that hit is worth 20; wait 36
		// outlasts level 2's clock.
		var output = Run(StartLevel + FourHits + "move GunRoot -4 2;SceneRoot ShootTarget;wait 36;show");
		Assert.Contains("GameOver(Clone) (25, 51, -30)\n      LevelReached (0, 0, 0) label=2\n      TargetsShot (0, 0, 0) label=5\n      Points (0, 0, 0) label=60\n      BulletsMissed (0, 0, 0) label=0\n", output);
		Assert.Contains("Ad: Chartboost", output);
		foreach (var key in new[] { "PlayerLevel=1", "PlayerScore=0", "PlayerHealth=5" }) Assert.Contains(key, Prefs);
	}

	[Fact]
	public void GameOverButtons_HomeShowsMenu_ReplayRestartsLevelOne() {
		// screens[0] is the text before the first show, where the interstitial ad logs; screens[1]
		// follows Home, and screens[2] follows Replay.
		var output = Run(StartLevel + "wait 32;GameOver(Clone) HomeBtnClicked;show;" + StartLevel + "wait 32;GameOver(Clone) ReplayBtnClicked;wait 1.5;show");
		var screens = output.Split("timeScale ");
		Assert.Contains("Ad: interstitial", screens[0]);
		Assert.Contains("MainMenu", screens[1]);
		Assert.DoesNotContain("GameOver", screens[1]);
		Assert.Contains("Ad: ads", screens[1]);
		Assert.DoesNotContain("GameOver", screens[2]);
		Assert.Contains("Level (0, 0, 0) label=1\n", screens[2]);
		Assert.Contains("Level1Targets(Clone)", screens[2]);
		Assert.Contains("Time (0, 0, 0) label=30\n", screens[2]);
		Assert.Contains("texture=SceneBg", screens[2]);
	}

	[Fact]
	public void Pause_StopsTime_ResumeHomeAndReplayUnpause() {
		// After 1.5 s the clock reads 30; it holds there through 5 s of pause, with timeScale 0,
		// and reads 29 a second after resume; Replay resets it to 31 with level 1's targets.
		var screens = Shows(StartLevel + "wait 1.5;SceneRoot pausePressed;wait 5;show;PauseRoot ResumeBtnClicked;wait 1;show;"
			+ "SceneRoot pausePressed;PauseRoot ReplayBtnClicked;show;SceneRoot pausePressed;PauseRoot HomeBtnClicked;show");
		Assert.StartsWith("0\n", screens[0]);
		Assert.Contains("PauseRoot", screens[0]);
		Assert.Contains("Time (0, 0, 0) label=30\n", screens[0]);
		Assert.StartsWith("1\n", screens[1]);
		Assert.DoesNotContain("PauseRoot", screens[1]);
		Assert.Contains("Time (0, 0, 0) label=29\n", screens[1]);
		Assert.StartsWith("1\n", screens[2]);
		Assert.Contains("Time (0, 0, 0) label=31\n", screens[2]);
		Assert.Contains("Level1Targets(Clone) (0, 0, 0)\n      Target1", screens[2]);
		Assert.StartsWith("1\n", screens[3]);
		Assert.Contains("MainMenu", screens[3]);
		Assert.DoesNotContain("Level1Targets", screens[3]);
	}

	[Fact]
	public void LeavingApp_StopsAndRestartsTime_NotUnderPauseScreen_WritesInvertedFlags() {
		// Leaving the app and returning sets timeScale to 0 and back to 1, but returning while the
		// pause screen is up leaves it at 0.
		var screens = Shows("pause true;show;pause false;show;SceneRoot pausePressed;pause true;pause false;show");
		Assert.StartsWith("0\n", screens[0]);
		Assert.StartsWith("1\n", screens[1]);
		Assert.StartsWith("0\n", screens[2]);
		Assert.Contains("SCUnityisMusicOn=1", Prefs);
		Assert.Contains("SCUnityisSFXOn=1", Prefs);
	}

	[Fact]
	public void SoundButton_FlipsSettingSpriteAndMusic() {
		var screens = Shows("SceneRoot SoundPressed;show;SceneRoot SoundPressed;show");
		Assert.Contains("sprite=sound_button1\n", screens[0]);
		Assert.Contains("audio=Bg stopped", screens[0]);
		Assert.Contains("sprite=sound_button\n", screens[1]);
		Assert.Contains("audio=Bg playing", screens[1]);
		Assert.Contains("sound=1", Prefs);
	}

	[Fact]
	public void MoreGames_ShowsScreen() {
		Assert.Contains("MoreGamesRoot(Clone) (0, 0, 0) label=More games", Shows("SceneRoot MoreGamesPressed;show")[0]);
	}

	[Fact]
	public void Rate_OpensStorePage() {
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.alien.killer.free", Run("SceneRoot RatingPressed"));
	}

	[Fact]
	public void RatioFix_LetterboxesNarrowScreen_EscapeQuitsAndSaves() {
		// Escape quits at once, so only the first show prints.
		var output = Run("show;key Escape;SceneRoot SoundPressed;show", "1024 768");
		// 1024 by 768 is 4:3; a main camera rect 0.8 high between bands of 0.1 leaves 1024 by
		// 614.4, which is 5:3.
		Assert.Contains("Main Camera (0, 0, 0) rect=(0, 0.099999964, 1, 0.8000001)", output);
		Assert.Contains("UI Camera (0, 0, 0) rect=(0, 0, 1, 1)", output);
		Assert.Single(output.Split("timeScale ").Skip(1));
		Assert.Contains("sound=1", Prefs);
	}

	[Fact]
	public void RatioFix_PillarboxesWideScreen_KeepsExactRatio() {
		// At 1280 by 720, a width of 0.9375 leaves 1200 by 720, again 5:3, centred between margins
		// of 0.03125; 1000 by 600 is already 5:3, so the rect is full.
		Assert.Contains("Main Camera (0, 0, 0) rect=(0.03125003, 0, 0.93749994, 1)", Run("show"));
		Assert.Contains("Main Camera (0, 0, 0) rect=(0, 0, 1, 1)", Run("show", "1000 600"));
	}

	[Fact]
	public void Ground_EndTriggersMoveEachPlaneBehindTheOther_OthersOnlyLogged() {
		// Value turns each name into that object's Collider; the plane ends move the planes, while
		// Target1 only prints its name.
		var output = Run(StartLevel + "Ground OnTriggerEnter plane1EndPosion;Ground OnTriggerEnter plane2EndPosion;Ground OnTriggerEnter Target1;show");
		Assert.Contains("plane1 triggered", output);
		Assert.Contains("plane2 triggered", output);
		Assert.Contains("\nTarget1\n", output);
		Assert.Contains("plane1 (-5, 0, 0)\n  plane2 (-15, 0, 0)\n", output);
	}

	[Fact]
	public void SoundManager_PlaysClipsFadesPausesAndPersists() {
		var output = Run("SoundManager setSfxVolume 0.5;SoundManager playClipWithFileName Jump;SoundManager playFoot;SoundManager playJump;SoundManager playClip;SoundManager playClipWithFile FootStep;"
			+ "SoundManager FadeAudio 1 Out;wait 1.2;show;SoundManager FadeAudio 1 In;wait 1.2;SoundManager pauseMusic;show;SoundManager resumeMusic;show;SoundManager playBackGroundMusicWithFileName Jump;show;"
			+ "SoundManager setSfxVolume 3;SoundManager persistSettings");
		Assert.Contains("PlayOneShot Jump volume=0.5\nPlayOneShot FootStep volume=0.5\nPlayOneShot Jump volume=0.5\nPlayOneShot Shot volume=0.5\nPlayOneShot FootStep volume=0.5\n", output);
		var screens = output.Split("timeScale ");
		// screens[0] is the text before the first show; fading out over 1 s ends at volume 0 and
		// fading in ends at 1, then pauseMusic stops the music and resumeMusic plays it.
		Assert.Contains("audio=Bg playing volume=0\n", screens[1]);
		Assert.Contains("audio=Bg stopped volume=1\n", screens[2]);
		Assert.Contains("audio=Bg playing volume=1\n", screens[3]);
		Assert.Contains("audio=Jump playing", screens[4]);
		Assert.Contains("sfxVolume=1\n", Prefs);
		Assert.Contains("musicVolume=1\n", Prefs);
	}

	[Fact]
	public void MusicVolume_ClampsMutesAndResumes_MusicNeedsSoundOn() {
		var screens = Shows("SoundManager setMusicVolume 2;show;SoundManager setMusicVolume 0;show;SoundManager setMusicVolume 0.5;show;"
			+ "SceneRoot SoundPressed;SoundManager playBackGroundMusic;show");
		// Volume 2 is held at 1; 0 stops the music and leaves volume 0.001; 0.5 plays again; with
		// sound off, playBackGroundMusic leaves it stopped.
		Assert.Contains("audio=Bg playing volume=1\n", screens[0]);
		Assert.Contains("audio=Bg stopped volume=0.001\n", screens[1]);
		Assert.Contains("audio=Bg playing volume=0.5\n", screens[2]);
		Assert.Contains("audio=Bg stopped volume=0.5\n", screens[3]);
	}

	[Fact]
	public void Pinch_WhilePlaying_ZoomsWithinBounds_OffBeforePlayAndAfterGameOver() {
		var screens = Shows("pinch 100;show;" + StartLevel + "pinch 100;show;pinch 1000;show;pinch -1000;show;wait 32;pinch 100;show");
		// Pinching does nothing before play; while playing, pinch 100 takes the field of view from
		// 60 to 50, since (200 - 300) × 0.1 = -10, and pinch 1000 would take 50 to -50 but is held
		// at 20.
		Assert.Contains("fov=60\n", screens[0]);
		Assert.Contains("fov=50\n", screens[1]);
		Assert.Contains("fov=20\n", screens[2]);
		Assert.Contains("fov=60\n", screens[3]);
		Assert.Contains("fov=60\n", screens[4]);
	}

	[Fact]
	public void Progress_IsThereOnNextStart() {
		Run(StartLevel + FourHits);
		Assert.Contains("Level (0, 0, 0) label=2\n    Shots (0, 0, 0) label=5\n    Score (0, 0, 0) label=40\n", Shows("SceneRoot PlayPressed;show")[0]);
	}

	[Fact]
	public void LastTurn_CompletesLevelOnFourthHit_ElseEndsIt_AndNoTurnsLeftEndsItAgain() {
		var output = Run(StartLevel + Miss + FourHits + string.Concat(Enumerable.Repeat(Miss, 5)) + "show;SceneRoot ShootTarget");
		// One miss and four hits use all 5 shots yet still complete level 1; five misses end level
		// 2, and one more ShootTarget with no turns left logs the same ad a second time.
		Assert.Contains("LevelCompleteLabel", output);
		Assert.Contains("LevelReached (0, 0, 0) label=2\n      TargetsShot (0, 0, 0) label=4\n      Points (0, 0, 0) label=40\n      BulletsMissed (0, 0, 0) label=5\n", output);
		Assert.Equal(2, output.Split("Ad: Chartboost").Length - 1);
	}

	[Fact]
	public void Background_LevelFiveGetsLevelBg_PauseReplayKeepsIt_GameOverReplayRestoresScene() {
		var screens = Shows(StartLevel + string.Concat(Enumerable.Repeat(FourHits, 4)) + "SceneRoot pausePressed;PauseRoot HomeBtnClicked;"
			+ "SceneRoot PlayPressed;show;SummaryWindow PlayBtnClicked;SceneRoot pausePressed;PauseRoot ReplayBtnClicked;show;wait 32;GameOver(Clone) ReplayBtnClicked;show");
		// Four rounds of FourHits reach level 5, which has LevelBg; replaying from pause keeps
		// level 5 and LevelBg, and replaying after game over returns to level 1 and SceneBg.
		Assert.Contains("Level (0, 0, 0) label=5\n", screens[0]);
		Assert.Contains("texture=LevelBg", screens[0]);
		Assert.Contains("Level5Targets(Clone)", screens[1]);
		Assert.Contains("texture=LevelBg", screens[1]);
		Assert.Contains("Level1Targets(Clone)", screens[2]);
		Assert.Contains("texture=SceneBg", screens[2]);
	}
}
