/*
 * Checks the game's rules through xunit on scenes built by Example.BuildScene, reading results
 * from the result screen, the HUD label and the spawner's pooled children. Tests run one at a time
 * because Levels.levels, the engine's object list and the random generator are static and shared.
 * The constructor restores the level table from a snapshot taken at class load, seeds the
 * generator, builds the scene and runs one frame. Level then swaps entry 0 for a custom level and
 * restarts it. Each frame is 0.02 s, so frame counts convert straight to seconds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on a fresh scene that the example builds, after its first frame.</summary>
public class GameTests {
	static readonly Levels.LevelInfo[] levels = Levels.levels.ToArray();
	readonly GameController game;
	readonly SpawnerController spawner;
	readonly LooseScreenController screen;

	public GameTests() {
		// A fresh array each test, so entries replaced by Level never reach the next test.
		Levels.levels = levels.ToArray();
		UnityEngine.Random.InitState(1);
		game = Example.BuildScene();
		spawner = game.spawner;
		screen = game.resultScreen;
		// After this frame every script's Start has run, so level 0 is already under way.
		Engine.Frame();
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	RabbitController[] Rabbits() {
		return spawner.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<RabbitController>()).ToArray();
	}

	bool Shown { get { return screen.GetComponent<Canvas>().enabled; } }
	string Buttons() { return string.Join(",", new[] { screen.nextBtn, screen.repeatBtn, screen.shareBtn }.Where(b => b.activeSelf).Select(b => b.name)); }
	string Stars() { return screen.starsImg.gameObject.activeSelf ? screen.starsImg.sprite.name : "none"; }

	/// <summary>Plays a level that spawns every frame, with the run's hint already seen.</summary>
	void Level(int count, int bossInterval, params Vector3[] types) {
		Levels.levels[0] = new Levels.LevelInfo(count, 0, bossInterval, types);
		// Marking the hint as shown and hiding it keeps it from holding the game; StartLevel never
		// clears hintShown, so this holds for the rest of the test.
		game.checkNeedHint();
		game.HideHint();
		game.StartLevel(0);
	}

	[Fact]
	public void PlayLevel_RabbitsSpawnAndWalkLeft() {
		Frames(100);
		var rabbit = Rabbits()[0];
		float x = rabbit.transform.position.x;
		Frames(1);
		// One frame moves a rabbit left by level 0's speed, 0.02, since FixedUpdate runs once a
		// frame.
		Assert.Equal(x - 0.02f, rabbit.transform.position.x, 4);
	}

	[Fact]
	public void HitAndKill_TintAndBarForOneSecond_ThenOnePoint() {
		Level(1, 0, new Vector3(1, 3, 0.02f));
		Frames(2);
		var rabbit = Rabbits().Single();
		var bar = rabbit.transform.GetChild(0).GetComponent<SpriteRenderer>();
		rabbit.Hit(1);
		// A 3-HP rabbit hit once shows bar sprite index 2.
		Assert.Equal("health 2", bar.sprite.name);
		// 45 frames is 0.9 s, still tinted and barred; 7 more make 1.04 s, past one second.
		Frames(45);
		Assert.NotEqual(Color.white, rabbit.GetComponent<SpriteRenderer>().color);
		Assert.True(bar.enabled);
		Frames(7);
		Assert.Equal(Color.white, rabbit.GetComponent<SpriteRenderer>().color);
		Assert.False(bar.enabled);
		rabbit.Hit(1);
		rabbit.Hit(1);
		rabbit.Hit(1);
		// Score 1 over the level's one rabbit, with no extra units.
		Assert.Equal("1/1", game.zombieLabel.text);
		Assert.True(rabbit.snd_die[0].isPlaying);
		Frames(20);
		Assert.False(rabbit.gameObject.activeSelf);
	}

	[Fact]
	public void RabbitsGetThrough_LevelLostAndFrozen() {
		Level(12, 0, new Vector3(1, 1, 0.05f));
		Example.Play(game, false);
		Assert.Equal(0, game.citizens);
		Assert.Equal("RepeatButton", Buttons());
		Assert.Equal("The rabbits took the town", screen.looseText.text);
		// The loss line has 25 characters at half the size each, so 600 wide allows 48.
		Assert.Equal(48, screen.looseText.fontSize);
		Assert.False(screen.winText.gameObject.activeSelf);
		float x = Rabbits()[0].transform.position.x;
		Frames(10);
		// The loss pauses the game, so rabbits stay put.
		Assert.Equal(x, Rabbits()[0].transform.position.x);
	}

	[Fact]
	public void Win_ResultScreenWithStarsAndFittedTexts() {
		Example.Play(game, true);
		Assert.True(Shown);
		Assert.Equal("3 stars", Stars());
		Assert.Equal("Excellent!", screen.winText.text);
		Assert.Equal("Rabbits destroyed: 8", screen.destroyText.text);
		// 20 characters in a 500-wide box give 10 × size ≤ 500, so 50, under the 60 height.
		Assert.Equal(50, screen.destroyText.fontSize);
		Assert.Equal("NextButton,ShareButton", Buttons());
		Level(1, 0, new Vector3(1, 1, 0.02f));
		Frames(2);
		Rabbits().Single().transform.position = new Vector3(-7, 0, 0);
		Rabbits().Single().Hit(1);
		Frames(30);
		Assert.True(Shown);
	}

	[Fact]
	public void Bosses_EveryIntervalAndOnlyWithOne() {
		Level(4, 0, new Vector3(1, 1, 0.02f));
		Frames(3);
		// With boss interval 0 no extra unit is counted.
		Assert.Equal("0/4", game.zombieLabel.text);
		Level(4, 2, new Vector3(1, 1, 0.02f));
		Frames(2);
		// With interval 2 the total gains one unit, and the third rabbit spawned is the boss.
		Assert.Equal("0/5", game.zombieLabel.text);
		Assert.Equal(new[] { "Rabbit", "Rabbit", "Boss" }, Rabbits().Select(r => r.gameObject.name));
	}

	[Fact]
	public void Hint_HoldsTheGameUntilItsButton() {
		Frames(300);
		Assert.False(game.dontShowHint);
		Assert.True(game.hintScreen.GetComponent<Canvas>().enabled);
		var before = Rabbits().Select(r => r.transform.position.x).ToArray();
		Frames(100);
		// Nothing moves for 100 frames while the hint is up.
		Assert.Equal(before, Rabbits().Select(r => r.transform.position.x));
		game.HideHint();
		Assert.False(game.hintScreen.GetComponent<Canvas>().enabled);
		Frames(1);
		Assert.NotEqual(before[0], Rabbits()[0].transform.position.x);
	}

	[Fact]
	public void Pause_HoldsSpawningAndMovement() {
		Level(10, 0, new Vector3(1, 1, 0.02f));
		Frames(2);
		game.isPaused = true;
		var before = Rabbits().Select(r => r.transform.position.x).ToArray();
		Frames(20);
		Assert.Equal(before, Rabbits().Select(r => r.transform.position.x));
	}

	[Fact]
	public void NextAndRepeat_StartTheLevelAfresh() {
		Example.Play(game, true);
		game.NextLevel();
		Assert.False(Shown);
		Assert.Equal("0/12", game.zombieLabel.text);
		Example.Play(game, false);
		game.RepeatLevel();
		Assert.Equal(1, game.level);
		// RepeatLevel keeps level 1 and refills the citizens to startCitizens.
		Assert.Equal(10, game.citizens);
		Frames(100);
		Assert.NotEmpty(Rabbits());
	}

	[Fact]
	public void Share_WritesThePngOfTheShareImage() {
		Example.Play(game, true);
		// Deleting first makes the read below see only the file this share writes.
		File.Delete("share.png");
		screen.Share();
		Assert.True(screen.ShareImage.gameObject.activeSelf);
		Engine.Frame();
		var png = File.ReadAllBytes("share.png");
		// 0x89 opens every PNG signature; bytes 22 and 23 are the low half of the big-endian
		// height in the IHDR chunk, expected 600 like the ShareImage box.
		Assert.Equal(0x89, png[0]);
		Assert.Equal(600, png[22] << 8 | png[23]);
		Assert.False(screen.ShareImage.gameObject.activeSelf);
	}

	[Fact]
	public void Ad_ShownOnlyWhenLoaded() {
		var ad = Camera.main.GetComponent<AdmobAdvertisments>();
		screen.ShowAd();
		Assert.Equal(0, ad.shown);
		ad.loaded = true;
		screen.ShowAd();
		Assert.Equal(1, ad.shown);
	}

	[Fact]
	public void HideResultScreen() {
		screen.setResult(3, 8, 0);
		Assert.True(Shown);
		screen.Hide();
		Assert.False(Shown);
	}

	[Fact]
	public void LocalizedLabel_UnknownKeyIsItself() {
		Assert.Equal("Next", screen.nextBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("no_such_key", Localizator.s("no_such_key"));
	}

	[Fact]
	public void ZoomIn_GrowsTowardHeightAndGoRestarts() {
		Frames(100);
		Assert.Equal(80, game.zombieLabel.fontSize);
		game.zombieLabel.GetComponent<ZoomIn>().Go();
		Frames(1);
		Assert.Equal(8, game.zombieLabel.fontSize);
	}

	[Fact]
	public void OrderLayer_SortingOrderAndLifeStates() {
		Frames(2);
		var bar = Rabbits()[0].transform.GetChild(0);
		var layer = bar.GetComponent<OrderLayer>();
		layer.SetOrder(2);
		Assert.Equal(510, bar.GetComponent<SpriteRenderer>().sortingOrder);
		layer.SetLife(0.5f);
		layer.SetLife(1);
		layer.SetLife(-1);
		Assert.Equal("health 2", bar.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void StopAndRestartSpawning() {
		Level(10, 0, new Vector3(1, 1, 0.02f));
		Frames(2);
		spawner.StopSpawn();
		Frames(5);
		Assert.Equal(2, Rabbits().Length);
		spawner.RestartSpawn();
		Frames(1);
		Assert.Equal(3, Rabbits().Length);
	}

	[Fact]
	public void Spawner_WeightedPick_ThreeToOne() {
		Level(40, 0, new Vector3(3, 1, 0.02f), new Vector3(1, 1, 0.02f));
		Frames(40);
		// Weights 3 and 1 over 40 spawns expect about 30 of the first type; the fixed seed keeps
		// the count repeatable.
		Assert.InRange(Rabbits().Count(r => r.gameObject.name == "Rabbit"), 25, 35);
	}

	[Fact]
	public void Spawner_FullPool_SpawnsNothingAndLeavesSpawnedAlone() {
		Level(51, 0, new Vector3(1, 1, 0.02f));
		Frames(51);
		var rabbits = Rabbits();
		// 51 are due, but only 50 are active at once.
		Assert.Equal(50, rabbits.Length);
		rabbits[0].Hide();
		Frames(1);
		// One frame after Hide the first rabbit is expected active again.
		Assert.True(rabbits[0].gameObject.activeSelf);
	}

	[Fact]
	public void Spawner_CheckHidden_SpeedsStragglersAndWinsWhenNoneRemain() {
		Level(2, 0, new Vector3(1, 1, 0.02f));
		Frames(3);
		var rabbits = Rabbits();
		rabbits[0].transform.position = new Vector3(-7, 0, 0);
		rabbits[1].Hit(1);
		Assert.False(Shown);
		Assert.Equal(0.05f / 0.007f, rabbits[0].GetComponent<Animator>().speed);
		Frames(150);
		Assert.Equal("2 stars", Stars());
	}

	[Fact]
	public void Spawner_Win_AfterTheLastSpawnTickOrWithCheckWinCount() {
		Level(1, 0, new Vector3(1, 1, 0.02f));
		Frames(1);
		// The only rabbit dies in the frame after it spawned; the win waits for the next frame.
		Rabbits().Single().Hit(1);
		Assert.False(Shown);
		Frames(1);
		Assert.True(Shown);
		Level(1, 0, new Vector3(1, 1, 0.02f));
		Frames(2);
		spawner.CheckWin();
		Assert.False(Shown);
		// CheckWin() does not win while the rabbit is alive, while CheckWin(1) does.
		spawner.CheckWin(1);
		Assert.True(Shown);
	}

	[Fact]
	public void Rabbit_RowLockTurnAndSortingOrder() {
		foreach (var row in new[] { -1f, 1f }) {
			Level(1, 0, new Vector3(1, 1, 0.05f));
			Frames(1);
			var rabbit = Rabbits().Single();
			rabbit.Launch(spawner, 0.05f, 1, row);
			Frames(60);
			// At y = -1 the order is 501 + 40 = 541; at y = 1 it is 461.
			Assert.Equal(501 - (int)Mathf.Round(rabbit.transform.position.y * 40), rabbit.GetComponent<SpriteRenderer>().sortingOrder);
			Frames(140);
			Assert.Equal(row, rabbit.transform.position.y);
			Frames(100);
			// Later tY is expected at three times the row, with the rabbit off its row.
			Assert.Equal(row * 3, rabbit.tY);
			Assert.NotEqual(row, rabbit.transform.position.y);
		}
	}

	[Fact]
	public void ResultScreen_StarsAndLossBranch() {
		foreach (var stars in new[] { 1, 2, 3 }) {
			screen.setResult(stars, 5, 0);
			Assert.Equal(stars == 1 ? "1 star" : stars + " stars", Stars());
			Assert.Equal(stars == 3 ? "Excellent!" : "The town is saved!", screen.winText.text);
		}
		// A star count outside 1 to 3 shows no star image.
		screen.setResult(4, 5, 0);
		Assert.Equal("none", Stars());
		// -1 is the loss: only repeat, no stars, and the loss text and background.
		screen.setResult(-1, 5, 0);
		Assert.Equal("RepeatButton", Buttons());
		Assert.Equal("none", Stars());
		Assert.True(screen.looseText.gameObject.activeSelf);
		Assert.False(screen.destroyText.gameObject.activeSelf);
		Assert.Equal(screen.looseBgSprite, screen.winBg.sprite);
	}

	[Fact]
	public void GameController_StarsFromCitizensLeft_NoWinAfterLoss() {
		// From 10 citizens: none lost gives 3; 5 lost leaves 5, and 5 × 2 = 10 ≥ 10 gives 2; 6
		// lost leaves 4, and 8 < 10 gives 1.
		foreach (var (lost, stars) in new[] { (0, "3 stars"), (5, "2 stars"), (6, "1 star") }) {
			game.StartLevel(0);
			game.KillCitizen(lost);
			game.Win();
			Assert.Equal(stars, Stars());
		}
		game.StartLevel(0);
		game.KillCitizen(10);
		// Losing all 10 shows the loss first, so this Win returns without a new result.
		game.Win();
		Assert.Equal("RepeatButton", Buttons());
	}
}
