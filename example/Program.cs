// The host's part that Unity plays for a real build: builds the scene's objects, runs frames, and
// passes a user's clicks and keys typed on standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program {
	/// <summary>
	/// GameObjects enter Host.scene when they are constructed, so every object made here runs from
	/// the first frame unless Asset removes it.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}
	static UILabel Label(string name, GameObject parent, string text = "") {
		var label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}
	/// <summary>
	/// The asset is named by its last path segment, so "Sounds/Bg" gives "Bg"; AddAsset also takes
	/// a GameObject and its children out of the scene, leaving a prefab.
	/// </summary>
	static T Asset<T>(string path, T asset) where T : UnityEngine.Object {
		asset.name = path.Split('/').Last();
		Host.AddAsset(path, asset);
		return asset;
	}

	static void Main(string[] args) {
		// Invariant culture makes float.Parse read "0.5" and makes numbers print with a dot on any
		// machine, which the labels, the volumes and the saved prefs depend on.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Width and height count only when both are given, as in "1024 768"; otherwise the screen
		// is 1280 by 720.
		Screen.resolutions = new[] { new Resolution { width = args.Length > 1 ? int.Parse(args[0]) : 1280, height = args.Length > 1 ? int.Parse(args[1]) : 720 } };

		var sound = Make("SoundManager").AddComponent<SoundManager>();
		sound.bgClip = new AudioClip { name = "Bg" };
		sound.ShootClip = new AudioClip { name = "Shot" };
		var mainCamera = Make("Main Camera", null, "MainCamera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<RatioFix>();
		Make("UI Camera").AddComponent<Camera>().gameObject.layer = 10;
		Make("GameObjectAds").AddComponent<AdServices>();
		Make("ChartBoostAdds", null, "ChartBoostAdds").AddComponent<AdServices>();

		var root = Make("SceneRoot", null, "SceneRoot");
		var scene = root.AddComponent<SceneController>();
		scene.mainMenu = Make("MainMenu", root);
		scene.soundSprite = Make("SoundButton", scene.mainMenu).AddComponent<UISprite>();
		scene.soundSprite.spriteName = "sound_button";
		scene.playingBg = Make("PlayingBg", root);
		scene.playingBg.AddComponent<UITexture>().mainTexture = new Texture { name = "SceneBg" };
		var topBar = Make("TopBar", root);
		scene.refTopBar = topBar.AddComponent<TopBarController>();
		scene.refTopBar.timeLabel = Label("Time", topBar);
		scene.refTopBar.levelLabel = Label("Level", topBar);
		scene.refTopBar.shotsLabel = Label("Shots", topBar);
		scene.refTopBar.scoreLabel = Label("Score", topBar);
		scene.refTopBar.levelDescription = Label("Description", topBar);
		Make("View", topBar).AddComponent<MovementController>();
		var summary = Make("SummaryWindow", root);
		scene.SummaryWindow = summary.AddComponent<SummaryController>();
		scene.SummaryWindow.timeLabel = Label("SummaryTime", summary);
		scene.SummaryWindow.shotsLabel = Label("SummaryShots", summary);
		// Hidden at start, so Show leaves it out until the game opens it.
		summary.SetActive(false);
		scene.GunRoot = Make("GunRoot", root, "GunRoot").AddComponent<Shoot>();
		scene.LevelTargetsRoot = Make("LevelTargetsRoot", root);
		scene.GunRoot.targetsRoot = scene.LevelTargetsRoot;
		scene.deerRoot = Make("deerRoot", root);
		scene.pauseRoot = Make("PauseRoot", root);
		scene.pauseRoot.AddComponent<GamePausedUIController>();
		scene.pauseRoot.SetActive(false);
		scene.cam2DRootPanel = Make("cam2DPanel", root, "cam2DPanel");
		var ground = Make("Ground").AddComponent<ResetPlane>();
		ground.plane1 = Make("plane1", ground.gameObject);
		ground.plane2 = Make("plane2", ground.gameObject);
		ground.plane2.transform.localPosition = new Vector3(5, 0, 0);
		// These colliders let a command word such as plane1EndPosion reach OnTriggerEnter as a
		// Collider through Value.
		Make("plane1EndPosion", ground.gameObject).AddComponent<Collider>();
		Make("plane2EndPosion", ground.gameObject).AddComponent<Collider>();

		// Ten prefabs, Level1Targets to Level10Targets, each with five colliders at x = 2i - 4
		// (that is -4, -2, 0, 2 and 4) and height 2; Asset replaces the empty name.
		for (int level = 1; level <= 10; level++) {
			var targets = Make("");
			for (int i = 0; i < 5; i++)
				Make("Target" + (i + 1), targets).AddComponent<Collider>().transform.localPosition = new Vector3(2 * i - 4, 2, 0);
			Asset("Level" + level + "Targets", targets);
		}
		var gameOver = Make("").AddComponent<GameOverUIController>();
		gameOver.levelReached = Label("LevelReached", gameOver.gameObject);
		gameOver.allienShooted = Label("TargetsShot", gameOver.gameObject);
		gameOver.pointsScored = Label("Points", gameOver.gameObject);
		gameOver.bulletsMissed = Label("BulletsMissed", gameOver.gameObject);
		Asset("GameOver", gameOver.gameObject);
		Asset("LevelCompleteLabel", Label("", null, "Level complete").gameObject);
		scene.moreGamesRoot = Asset("MoreGamesRoot", Label("", null, "More games").gameObject);
		Asset("LevelBg", Make("")).AddComponent<UITexture>().mainTexture = new Texture { name = "LevelBg" };
		foreach (var clip in new[] { "Sounds/Bg", "Sounds/FootStep", "Sounds/Jump" }) Asset(clip, new AudioClip());

		// This first frame runs every Start before any command is read.
		Host.Frame(0.1f);
		string line;
		// The loop ends when input runs out or once Application.Quit has set Host.quit.
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			KeyCode[] keys = null;
			Touch[] touches = null;
			if (words.Length == 0) continue;
			if (words[0] == "wait") {
				// Each second is ten frames of 0.1, so "wait 1.5" runs 15 frames; a quit stops the
				// wait early.
				for (int i = (int)Math.Round(float.Parse(words[1]) * 10); i > 0 && !Host.quit; i--) Host.Frame(0.1f);
				continue;
			}
			// The key is down only for the single frame run at the end of this pass, because Frame
			// resets Input.keys on every call.
			if (words[0] == "key") keys = new[] { Enum.Parse<KeyCode>(words[1]) };
			else if (words[0] == "move") GameObject.Find(words[1]).transform.localPosition = new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0);
			else if (words[0] == "pinch") {
				// Two fingers around x = 500 each move outward by half the amount: "pinch 100"
				// puts them at 350 and 650, 300 apart, coming from 400 and 600, 200 apart.
				float half = float.Parse(words[1]) / 2;
				touches = new[] {
					new Touch { position = new Vector2(400 - half, 300), deltaPosition = new Vector2(-half, 0) },
					new Touch { position = new Vector2(600 + half, 300), deltaPosition = new Vector2(half, 0) } };
			}
			else if (words[0] == "pause") Host.SendToAll("OnApplicationPause", bool.Parse(words[1]));
			else if (words[0] == "show") Show();
			else if (GameObject.Find(words[0]) is GameObject target && target) Host.Send(target, words.Length > 1 ? words[1] : "", words.Skip(2).Select(Value).ToArray());
			else Console.WriteLine("No active object " + words[0]);
			// Every command except wait and a blank line ends with one frame, so a message sent
			// above acts before that frame's Updates.
			Host.Frame(0.1f, keys, touches);
		}
		Host.SendToAll("OnApplicationQuit");
	}

	/// <summary>A message's value: true or false, a number, an object's Collider, else the word itself.</summary>
	static object Value(string word) {
		// The order matters: "true" stays a bool and "1" stays a float even if an object has that
		// name; a word with no active object holding a Collider is passed as itself, such as
		// "Out".
		if (bool.TryParse(word, out var flag)) return flag;
		if (float.TryParse(word, out var number)) return number;
		var collider = GameObject.Find(word)?.GetComponent<Collider>();
		return collider != null ? collider : word;
	}

	static void Show() {
		// This line opens every printed screen, and the tests split the output on it.
		Console.WriteLine("timeScale " + Time.timeScale);
		foreach (var g in Host.scene.Where(g => g.transform.parent == null).ToList()) Show(g.transform, "");
	}
	static void Show(Transform t, string indent) {
		var g = t.gameObject;
		// An inactive object hides its whole subtree.
		if (!g.activeSelf) return;
		var text = indent + g.name + " " + t.localPosition;
		if (g.GetComponent<UILabel>() is UILabel label) text += " label=" + label.text;
		if (g.GetComponent<UISprite>() is UISprite sprite) text += " sprite=" + sprite.spriteName;
		if (g.GetComponent<UITexture>() is UITexture texture) text += " texture=" + texture.mainTexture?.name;
		if (g.GetComponent<Camera>() is Camera camera) text += " rect=" + camera.rect + " fov=" + camera.fieldOfView;
		if (g.GetComponent<AudioSource>() is AudioSource audio)
			text += " audio=" + audio.clip?.name + (audio.isPlaying ? " playing" : " stopped") + " volume=" + audio.volume;
		Console.WriteLine(text);
		// Each level down is indented two more spaces.
		foreach (Transform child in t) Show(child, indent + "  ");
	}
}
