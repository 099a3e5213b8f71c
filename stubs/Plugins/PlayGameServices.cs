// Stand-in for the Google Play Games plugin (PlayGameServices, GPGManager, GPGPlayerInfo, GPGScore):
// one local player signs in when asked; scores, achievements and cloud slots live in a file in the data folder,
// with other players' scores on the boards ("rivals": board -> name -> score) where the folder's file holds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class GPGPlayerInfo
{
	public string playerId, name, avatarUrl;
}

public class GPGScore
{
	public string playerId, displayName;
	public long value;
}

public static class GPGManager
{
	public static Action<string> authenticationSucceededEvent;
	public static Action userSignedOutEvent;
	public static Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
	public static Action<int, string> loadCloudDataForKeySucceededEvent;
	public static Action<string> loadCloudDataForKeyFailedEvent;
	public static Action<string, List<GPGScore>> loadScoresSucceededEvent;
}

public static class PlayGameServices
{
	class Store
	{
		public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
		public Dictionary<string, float> achievements { get; set; } = new Dictionary<string, float>();
		public Dictionary<string, string> cloud { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, Dictionary<string, long>> rivals { get; set; } = new Dictionary<string, Dictionary<string, long>>();
	}

	/// <summary>
	/// Every sign-in yields this one fixed local player, whatever account the device has.
	/// </summary>
	static readonly GPGPlayerInfo player = new GPGPlayerInfo { playerId = "g0001", name = "Player", avatarUrl = "" };
	static bool signedIn;

	/// <summary>
	/// Scores, achievements and cloud slots are kept in this local file rather than on the service;
	/// each call that touches them reads the whole file and writes it back.
	/// </summary>
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playgames.json"); } }
	static Store Load() { return File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store(); }
	static void Save(Store s) { File.WriteAllText(FilePath, JsonSerializer.Serialize(s)); }
	static void Print(string s) { Engine.Print("[playgames] " + s); }
	static bool SignedIn(string what)
	{
		if (!signedIn) Print(what + ": not signed in");
		return signedIn;
	}

	public static bool isSignedIn() { return signedIn; }
	public static GPGPlayerInfo getLocalPlayerInfo() { return signedIn ? player : null; }

	// As the service's own sign-in screen does, the answer comes on a later frame.
	public static void authenticate()
	{
		// Sign-in never fails here, unlike the real service, where the player can cancel; a call
		// while one is pending makes no second sign-in object.
		if (!signingIn) UnityEngine.Object.DontDestroyOnLoad(new GameObject("PlayGamesSignIn").AddComponent<SignIn>());
		signingIn = true;
	}
	static bool signingIn;
	static PlayGameServices() { Engine.ResetHooks += () => signedIn = signingIn = false; }
	class SignIn : MonoBehaviour
	{
		void Update()
		{
			Destroy(gameObject);
			signingIn = false;
			signedIn = true;
			Print("signed in: " + player.name + " (" + player.playerId + ")");
			GPGManager.authenticationSucceededEvent?.Invoke(player.playerId);
		}
	}

	public static void signOut()
	{
		signedIn = false;
		Print("signed out");
		GPGManager.userSignedOutEvent?.Invoke();
	}

	public static void loadPlayer(string playerId)
	{
		// Only the signed-in local player can be loaded; the real service also loads other players
		// by id.
		bool me = signedIn && playerId == player.playerId;
		Print("load player " + playerId + (me ? "" : ": unknown"));
		GPGManager.loadPlayerCompletedEvent?.Invoke(me ? player : null, me ? null : "unknown player");
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!SignedIn("score")) return;
		Store s = Load();
		long old;
		if (!s.scores.TryGetValue(leaderboardId, out old) || score > old) s.scores[leaderboardId] = score;
		Save(s);
		Print("score " + score + " posted to " + leaderboardId + ", best " + s.scores[leaderboardId]);
	}

	public static void loadScoresForLeaderboard(string leaderboardId)
	{
		if (!SignedIn("scores")) return;
		GPGManager.loadScoresSucceededEvent?.Invoke(leaderboardId, Board(leaderboardId));
	}

	static List<GPGScore> Board(string leaderboardId)
	{
		Store s = Load();
		List<GPGScore> list = new List<GPGScore>();
		long v;
		if (s.scores.TryGetValue(leaderboardId, out v))
			list.Add(new GPGScore { playerId = player.playerId, displayName = player.name, value = v });
		Dictionary<string, long> r;
		if (s.rivals.TryGetValue(leaderboardId, out r))
			foreach (KeyValuePair<string, long> e in r) list.Add(new GPGScore { playerId = e.Key, displayName = e.Key, value = e.Value });
		list.Sort((a, b) => b.value.CompareTo(a.value));
		return list;
	}

	public static void setAchievementProgress(string id, float percent)
	{
		if (!SignedIn("achievement")) return;
		Store s = Load();
		float old;
		s.achievements.TryGetValue(id, out old);
		s.achievements[id] = Math.Min(100f, Math.Max(old, percent));
		Save(s);
		Print("achievement " + id + ": " + s.achievements[id] + "%");
	}

	public static List<string> getUnlockedAchievements()
	{
		List<string> list = new List<string>();
		if (signedIn)
			foreach (KeyValuePair<string, float> a in Load().achievements)
				if (a.Value >= 100f) list.Add(a.Key);
		return list;
	}

	public static void resetAchievements()
	{
		if (!SignedIn("reset achievements")) return;
		Store s = Load();
		s.achievements.Clear();
		Save(s);
		Print("achievements reset");
	}

	public static void showAchievements()
	{
		if (SignedIn("achievements")) Print("shows achievements: " + string.Join(", ", getUnlockedAchievements()));
	}

	public static void showLeaderboard(string leaderboardId)
	{
		if (SignedIn("leaderboard")) Print("shows leaderboard " + leaderboardId + ": " + string.Join(", ", Board(leaderboardId).ConvertAll(e => e.displayName + " " + e.value)));
	}

	public static void showLeaderboards()
	{
		if (SignedIn("leaderboards")) Print("shows leaderboards: " + JsonSerializer.Serialize(Load().scores));
	}

	public static void setStateData(string data, int key)
	{
		if (!SignedIn("cloud save")) return;
		Store s = Load();
		s.cloud[key.ToString()] = data;
		Save(s);
		Print("cloud slot " + key + " saved (" + data.Length + " chars)");
	}

	public static void loadCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		if (!SignedIn("cloud load")) {
			GPGManager.loadCloudDataForKeyFailedEvent?.Invoke("not signed in");
			return;
		}
		string data;
		if (!Load().cloud.TryGetValue(key.ToString(), out data)) data = "";
		Print("cloud slot " + key + " loaded (" + data.Length + " chars)");
		GPGManager.loadCloudDataForKeySucceededEvent?.Invoke(key, data);
	}
}
