/*
 * Builds a small game scene by hand on the engine stubs and plays it frame by frame. BuildScene
 * makes each root object inactive and wires the camera's GameController to a spawner with rabbit
 * prefabs, a HUD label, a hint canvas and a result screen. Only then does it activate the roots,
 * so every script wakes with its fields set. Main fixes the random seed and plays level one
 * tapping every rabbit, then prints the result, shares and shows an ad. It then plays the next
 * level without taps and repeats it with taps. Play ends when the result screen's canvas is
 * enabled, and Print lists what that screen left visible.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scene that a Unity scene and its prefabs would hold, then
/// plays it frame by frame as a player would, and prints what the screens show.
/// </summary>
public static class Example {

	static void Main() {
		UnityEngine.Random.InitState(1);
		var game = BuildScene();
		var screen = game.resultScreen;
		Play(game, true);
		Print(game);
		screen.Share();
		// Share alone only turns the share image on; the share test finds share.png written and
		// the image off only after the next frame, so this frame completes the share.
		Engine.Frame();
		// The ad component reports an ad only when loaded is set, so without this ShowAd shows
		// nothing, as the ad test checks.
		Camera.main.GetComponent<AdmobAdvertisments>().loaded = true;
		screen.ShowAd();
		game.NextLevel();
		Play(game, false);
		Print(game);
		game.RepeatLevel();
		Play(game, true);
		Print(game);
	}

	/// <summary>Runs frames until the result screen shows; with tap, taps every rabbit that is on screen.</summary>
	public static void Play(GameController game, bool tap) {
		// The cap of 10000 frames, 200 seconds at 0.02 s a frame, ends the loop even if no result
		// ever shows.
		for (int frame = 0; frame < 10000 && !game.resultScreen.GetComponent<Canvas>().enabled; frame++) {
			Engine.Frame();
			// While the hint is up the game holds, as the hint test shows rabbits frozen; hiding
			// it here plays the part of its button, else the loop would run to its cap with
			// nothing moving.
			if (!game.dontShowHint) {
				Console.WriteLine("Hint: " + game.hintScreen.transform.GetChild(0).GetComponent<Text>().text);
				game.HideHint();
			}
			if (!tap) continue;
			// The spawner's children are its pooled rabbits; inactive ones are skipped.
			foreach (Transform rabbit in game.spawner.transform) {
				// With spawn points at x = 9, x < 8 taps only rabbits at least one unit left of
				// them.
				if (rabbit.gameObject.activeSelf && rabbit.position.x < 8) rabbit.GetComponent<RabbitController>().Hit(1);
			}
		}
	}

	static void Print(GameController game) {
		var screen = game.resultScreen;
		Console.WriteLine("Level " + (game.level + 1) + ", rabbits " + game.zombieLabel.text + ", citizens " + game.citizens);
		foreach (var text in new[] { screen.winText, screen.looseText, screen.destroyText }.Where(t => t.gameObject.activeSelf)) {
			Console.WriteLine("  " + text.text + " (font " + text.fontSize + ")");
		}
		if (screen.starsImg.gameObject.activeSelf) Console.WriteLine("  Stars: " + screen.starsImg.sprite.name);
		var buttons = new[] { screen.nextBtn, screen.repeatBtn, screen.shareBtn }.Where(b => b.activeSelf);
		Console.WriteLine("  Buttons: " + string.Join(", ", buttons.Select(b => b.transform.GetChild(0).GetComponent<Text>().text)));
	}

	/// <summary>Builds the scene on an empty engine and returns the game on its main camera.</summary>
	public static GameController BuildScene() {
		// Clearing the object list lets each test build a fresh scene in the same process.
		Engine.Reset();
		var camera = Make("Main Camera", null);
		camera.AddComponent<Camera>();
		var game = camera.AddComponent<GameController>();
		game.snd_button = camera.AddComponent<AudioSource>();
		camera.AddComponent<Sharer>();
		camera.AddComponent<AdmobAdvertisments>();

		var spawnerObject = Make("Spawner", null);
		spawnerObject.transform.position = new Vector3(9, 0, 0);
		var spawner = game.spawner = spawnerObject.AddComponent<SpawnerController>();
		// Indexes here match the entries of a level's zombies array, so level two's second type
		// spawns as Hare.
		spawner.rabbit = new[] { Rabbit("Rabbit", 1), Rabbit("Hare", 1) };
		spawner.boss = Rabbit("Boss", 3);
		spawner.spawnPositions = new[] { -2f, 0f, 2f }.Select(y => {
			var point = Make("SpawnPoint", null);
			point.transform.position = new Vector3(9, y, 0);
			return point.transform;
		}).ToArray();

		var hud = Make("Hud", null);
		hud.AddComponent<Canvas>();
		game.zombieLabel = Label("Label", hud, 200, 80);
		game.zombieLabel.gameObject.AddComponent<ZoomIn>();

		var hint = Make("Hint", null);
		hint.AddComponent<Canvas>().enabled = false;
		game.hintScreen = hint.AddComponent<ScreenController>();
		Label("HintText", hint, 900, 60, "hint");

		var result = Make("ResultScreen", null);
		result.AddComponent<Canvas>().enabled = false;
		result.AddComponent<ScreenController>();
		result.AddComponent<Animator>();
		var screen = game.resultScreen = result.AddComponent<LooseScreenController>();
		screen.winBg = Ui("Background", result, 1920, 1080).AddComponent<Image>();
		screen.starsImg = Ui("Stars", result, 300, 100).AddComponent<Image>();
		// With FontFitter the box decides the size: the loss line, 25 characters at half the font
		// size each, fits 600 wide at size 48, since 25 × 24 = 600.
		screen.winText = Fitted(Label("WinText", result, 600, 90));
		screen.destroyText = Fitted(Label("DestroyText", result, 500, 60));
		screen.looseText = Fitted(Label("LooseText", result, 600, 90));
		screen.nextBtn = Button("NextButton", result, "next");
		screen.repeatBtn = Button("RepeatButton", result, "repeat");
		screen.shareBtn = Button("ShareButton", result, "share");
		var shareImage = Ui("ShareImage", result, 600, 600);
		Ui("Background", shareImage, 600, 600).AddComponent<Image>();
		Ui("Logo", shareImage, 400, 200).AddComponent<Image>();
		screen.shareTxt = Fitted(Label("ShareText", shareImage, 560, 60));
		shareImage.SetActive(false);
		// This finds the RectTransform because Ui added it first, replacing the plain transform.
		screen.ShareImage = shareImage.GetComponent<RectTransform>();
		screen.winBgSprite = new Sprite { name = "win background" };
		screen.looseBgSprite = new Sprite { name = "loss background" };
		screen.star1sprite = new Sprite { name = "1 star" };
		screen.star2sprite = new Sprite { name = "2 stars" };
		screen.star3sprite = new Sprite { name = "3 stars" };

		// As when a scene loads: every object wakes once its fields are set.
		foreach (var root in new[] { camera, spawnerObject, hud, hint, result }) root.SetActive(true);
		return game;
	}

	/// <summary>An object built inactive, as a scene or prefab is before it loads.</summary>
	static GameObject Make(string name, GameObject parent, Rect? rect = null) {
		var g = new GameObject(name);
		// Only roots start inactive; children stay active themselves, so AwakeTree wakes them with
		// their root.
		if (parent == null) g.SetActive(false);
		if (rect != null) g.AddComponent<RectTransform>().rect = rect.Value;
		if (parent != null) g.transform.SetParent(parent.transform);
		return g;
	}

	static GameObject Ui(string name, GameObject parent, float width, float height) {
		return Make(name, parent, new Rect(0, 0, width, height));
	}

	static Text Label(string name, GameObject parent, float width, float height, string key = null) {
		var text = Ui(name, parent, width, height).AddComponent<Text>();
		text.fontSize = (int)height;
		// The key is not the shown text: the label test finds the key next shown as Next.
		if (key != null) text.gameObject.AddComponent<LocalizeText>().text = key;
		return text;
	}

	static Text Fitted(Text text) {
		text.gameObject.AddComponent<FontFitter>();
		return text;
	}

	static GameObject Button(string name, GameObject parent, string key) {
		var button = Ui(name, parent, 240, 80);
		Label("Label", button, 240, 60, key);
		return button;
	}

	/// <summary>A rabbit prefab: its death clip ends by calling RabbitController.Hide; child 0 is its health bar.</summary>
	static GameObject Rabbit(string name, int hurtHP) {
		var g = Make(name, null);
		g.AddComponent<SpriteRenderer>();
		// The death clip lasts 0.5 s of animator time, 25 frames at speed 1, then sends Hide to
		// the rabbit's scripts.
		g.AddComponent<Animator>().AddClip("RabbitDeath", 0.5f, "Hide");
		var bar = Make("HealthBar", g);
		bar.AddComponent<SpriteRenderer>().sortingOrder = 1;
		bar.AddComponent<OrderLayer>().states = Enumerable.Range(0, 4).Select(i => new Sprite { name = "health " + i }).ToArray();
		bar.AddComponent<HealthBar>();
		var rabbit = g.AddComponent<RabbitController>();
		rabbit.snd_die = new[] { g.AddComponent<AudioSource>() };
		rabbit.snd_scream = new[] { g.AddComponent<AudioSource>() };
		rabbit.hurtHP = hurtHP;
		return g;
	}
}
