// The start. Unity is the host of these scripts and can't run here, so this program does the host's
// part and no more: it builds the menu scene's objects in code, then takes its arguments in order
// (Key=Value prefs, start, highscore, leaderboard, invite, fbscores, share) and prints the screen
// after each action word.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		var canvas = new GameObject("Canvas");

		// Made inactive, like Manager and Social below, so its script wakes only on the start
		// argument, after any earlier Key=Value prefs are set; for example, Music=1 then start
		// shows music-off.
		var music = Make("MusicButton", canvas, false);
		var musicButton = music.AddComponent<MusicButtom>();
		musicButton.image = music.AddComponent<Image>();
		musicButton.musicOn = new Sprite { name = "music-on" };
		musicButton.musicOff = new Sprite { name = "music-off" };

		// The row template has no parent, so Print never reaches it; because it is active, its
		// script wakes as soon as it is added, before the fields below are set.
		var scoreItem = new GameObject("ScoreItem");
		var scoreRow = scoreItem.AddComponent<ScoreItem>();
		scoreRow.img = scoreItem.AddComponent<Image>();
		scoreRow.date = Make("Date", scoreItem, true).AddComponent<Text>();
		scoreRow.score = Make("Score", scoreItem, true).AddComponent<Text>();
		scoreRow.red = new Sprite { name = "red" };
		scoreRow.green = new Sprite { name = "green" };
		scoreRow.yellow = new Sprite { name = "yellow" };

		var highScorePanel = Make("HighScorePanel", canvas, false);
		var highScore = highScorePanel.AddComponent<HightScore>();
		highScore.grid = Make("Grid", highScorePanel, true);
		highScore.scoreItem = scoreItem;

		var leaderBoardItem = new GameObject("LeaderBoardItem");
		leaderBoardItem.AddComponent<Image>();
		var leaderBoardRow = leaderBoardItem.AddComponent<LeaderBoardItem>();
		leaderBoardRow.txtIndex = Make("Index", leaderBoardItem, true).AddComponent<Text>();
		leaderBoardRow.avatar = Make("Avatar", leaderBoardItem, true).AddComponent<RawImage>();
		leaderBoardRow.txtName = Make("Name", leaderBoardItem, true).AddComponent<Text>();
		leaderBoardRow.txtScore = Make("Score", leaderBoardItem, true).AddComponent<Text>();
		leaderBoardRow.txtIndex.color = leaderBoardRow.txtName.color = leaderBoardRow.txtScore.color = new Color(0.2f, 0.2f, 0.2f, 1);
		leaderBoardRow.first = new Color(1, 0.84f, 0, 0);
		leaderBoardRow.second = new Color(0.75f, 0.75f, 0.75f, 0);
		leaderBoardRow.three = new Color(0.8f, 0.5f, 0.2f, 0);
		leaderBoardRow.textColor = new Color(1, 1, 1, 0);

		var leaderBoardPanel = Make("LeaderBoardPanel", canvas, false);
		var leaderBoard = leaderBoardPanel.AddComponent<LeaderBoard>();
		leaderBoard.grid = Make("Grid", leaderBoardPanel, true);
		leaderBoard.item = leaderBoardItem;

		// Manager and Social sit outside the canvas, so no screen prints them; the server address
		// is given before start wakes the Manager.
		var manager = Make("Manager", null, false);
		manager.AddComponent<Manager>().server = PushServer.Start();
		var social = Make("Social", null, false);
		var socialScript = social.AddComponent<Social>();

		// Arguments run strictly in order, so a Key=Value pref affects only the actions after it.
		foreach (var arg in args) {
			// Only the first '=' splits, so Name=a=b stores "a=b"; HighScore=500 is stored as an
			// int, while High0Date=01/12/2026 fails to parse and stays a string.
			var pair = arg.Split('=', 2);
			if (pair.Length == 2) {
				if (int.TryParse(pair[1], out var number)) {
					PlayerPrefs.SetInt(pair[0], number);
				}
				else {
					PlayerPrefs.SetString(pair[0], pair[1]);
				}
				continue;
			}

			// The tests split the output on this header, one part per action.
			Console.WriteLine("-- " + arg + " --");
			switch (arg) {
				case "start":
					manager.SetActive(true);
					social.SetActive(true);
					music.SetActive(true);
					break;
				case "highscore":
					Open(highScorePanel);
					break;
				case "leaderboard":
					Open(leaderBoardPanel);
					break;
				case "invite":
					socialScript.InviteFriend();
					break;
				case "fbscores":
					socialScript.ShowLeaderBoard();
					break;
				case "share":
					socialScript.ShareScreenShot();
					break;
				default:
					Console.WriteLine("Unknown argument: " + arg);
					// An unknown word ends the run with exit code 1 after its header, without
					// printing a screen.
					Environment.Exit(1);
					break;
			}
			Print(canvas.transform, 0);
		}
	}

	static GameObject Make(string name, GameObject parent, bool active)
	{
		// A new object starts active, so SetActive(true) wakes nothing; a script added to the
		// result later wakes at once only if the object and every parent are active.
		var go = new GameObject(name);
		go.SetActive(active);
		go.transform.SetParent(parent?.transform);
		return go;
	}

	/// <summary>Deactivates an open panel first, so that OnEnable runs again.</summary>
	static void Open(GameObject panel)
	{
		panel.SetActive(false);
		panel.SetActive(true);
	}

	/// <summary>Prints an active object and its active children, indented by depth.</summary>
	static void Print(Transform transform, int depth)
	{
		var line = new string(' ', depth * 2) + transform.gameObject.name;
		var text = transform.GetComponent<Text>();
		if (text != null) {
			line += " Text \"" + text.text + "\" " + text.color;
		}
		var image = transform.GetComponent<Image>();
		if (image != null) {
			// With no sprite, the null name joins as an empty string, which leaves two spaces
			// before the colour.
			line += " Image " + image.sprite?.name + " " + image.color;
		}
		var rawImage = transform.GetComponent<RawImage>();
		if (rawImage != null) {
			line += " RawImage " + (rawImage.texture == null ? "none" : rawImage.texture.width + " x " + rawImage.texture.height);
		}
		Console.WriteLine(line);
		foreach (Transform child in transform) {
			// An inactive child is skipped along with its whole subtree, so closed panels never
			// print.
			if (child.gameObject.activeSelf) {
				Print(child, depth + 1);
			}
		}
	}
}
