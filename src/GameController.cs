using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's start, on the main camera: plays the levels, counts destroyed rabbits and the
/// town's citizens, and shows the result screen. Runs after the other scripts, so the spawner's
/// pools are filled when the first level starts.
/// </summary>
[DefaultExecutionOrder(100)]
public class GameController : MonoBehaviour {

	public SpawnerController spawner;
	public LooseScreenController resultScreen;
	public ScreenController hintScreen;
	public Text zombieLabel;
	public AudioSource snd_button;
	public int startCitizens = 10;

	public bool isPaused;
	public bool dontShowHint = true;
	public int level;
	public int citizens;
	public int score;
	bool hintShown;
	bool finished;
	float time;

	void Start () {
		StartLevel(0);
	}

	void Update () {
		if (!isPaused && dontShowHint) time += Time.deltaTime;
	}

	public void StartLevel(int _level) {
		level = _level % Levels.levels.Length;
		citizens = startCitizens;
		score = 0;
		time = 0;
		finished = false;
		isPaused = false;
		resultScreen.Hide();
		spawner.StartSpawn(Levels.levels[level]);
		SetZombieLabel();
	}

	public void NextLevel() {
		StartLevel(level + 1);
	}

	public void RepeatLevel() {
		StartLevel(level);
	}

	/// <summary>
	/// The first rabbit to come near in a run holds the game until the hint's button hides it.
	/// </summary>
	public void checkNeedHint() {
		if (hintShown) return;
		hintShown = true;
		dontShowHint = false;
		hintScreen.FadeIn();
	}

	public void HideHint() {
		dontShowHint = true;
		hintScreen.FadeOut();
	}

	public void KillCitizen(int hp) {
		citizens -= hp;
		if (citizens <= 0) {
			citizens = 0;
			ShowResult(-1);
		}
	}

	public void AddScore() {
		score++;
		SetZombieLabel();
	}

	/// <summary>
	/// Three stars when no citizen is lost, two when at least half are left, else one. A win
	/// after a loss changes nothing.
	/// </summary>
	public void Win() {
		if (finished) return;
		if (citizens == startCitizens) ShowResult(3);
		else ShowResult(citizens * 2 >= startCitizens ? 2 : 1);
	}

	void ShowResult(int stars) {
		finished = true;
		isPaused = true;
		resultScreen.setResult(stars, score, time);
	}

	public void SetZombieLabel() {
		zombieLabel.text = score + "/" + (getSpawnCnt() + spawner.extraUnits);
	}

	public float getSpawnInterval() {
		return Levels.levels[level].interval;
	}

	public int getBossInterval() {
		return Levels.levels[level].bossInterval;
	}

	public int getSpawnCnt() {
		return Levels.levels[level].spawnCnt;
	}
}
