using UnityEngine;

public static class Levels {

	/// <summary>
	/// zombies has one entry per rabbit type, by its place in the spawner's rabbit array: x its
	/// weight, y its health, z its speed per fixed step. verSum is the weights' total.
	/// </summary>
	public class LevelInfo {
		public int spawnCnt;
		public float interval;
		public int bossInterval;
		public Vector3[] zombies;
		public float verSum;

		public LevelInfo(int spawnCnt, float interval, int bossInterval, params Vector3[] zombies) {
			this.spawnCnt = spawnCnt;
			this.interval = interval;
			this.bossInterval = bossInterval;
			this.zombies = zombies;
			foreach (var z in zombies) verSum += z.x;
		}
	}

	/// <summary>Rabbits to spawn, longest interval in seconds, a boss every N spawned (0 none), types.</summary>
	public static LevelInfo[] levels = {
		new LevelInfo(8, 1.5f, 0, new Vector3(1, 1, 0.02f)),
		new LevelInfo(12, 1.2f, 6, new Vector3(3, 1, 0.02f), new Vector3(1, 3, 0.015f)),
		new LevelInfo(20, 1f, 8, new Vector3(3, 1, 0.025f), new Vector3(1, 3, 0.02f)),
	};
}
