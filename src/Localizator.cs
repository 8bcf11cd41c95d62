using System.Collections.Generic;

/// <summary>
/// The game's strings by key, in English. An unknown key comes back as itself.
/// </summary>
public static class Localizator {

	static readonly Dictionary<string, string> strings = new Dictionary<string, string> {
		{ "destroyed", "Rabbits destroyed: {0}" },
		{ "isurvived", "I destroyed {0} rabbits and saved my town!" },
		{ "excellent", "Excellent!" },
		{ "win", "The town is saved!" },
		{ "loose", "The rabbits took the town" },
		{ "share_title", "Rabbits are coming" },
		{ "share_text", "Can you save your town?" },
		{ "hint", "Tap the rabbits before they reach the town!" },
		{ "next", "Next" },
		{ "repeat", "Repeat" },
		{ "share", "Share" },
	};

	public static string s(string key) {
		return strings.TryGetValue(key, out var value) ? value : key;
	}
}
