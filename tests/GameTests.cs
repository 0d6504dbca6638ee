using System.Diagnostics;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test runs the built program as a user does, in a fresh working directory, and reads what it
/// prints.
/// </summary>
public class GameTests
{
	static string RunIn(string directory, params string[] args)
	{
		// Only standard output is captured, and the exit code is never checked, so a test fails
		// only through what is or is not printed.
		var start = new ProcessStartInfo("dotnet") { WorkingDirectory = directory, RedirectStandardOutput = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Game.dll"));
		foreach (var arg in args) {
			start.ArgumentList.Add(arg);
		}
		using var process = Process.Start(start);
		// Reading to the end before WaitForExit keeps the child from blocking on a full output
		// pipe.
		var output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}

	/// <summary>
	/// A fresh directory means no PlayerPrefs.json, so no prefs carry over from earlier runs.
	/// </summary>
	static string Run(params string[] args) => RunIn(Directory.CreateTempSubdirectory().FullName, args);

	/// <summary>What the program printed for the nth action word, its screen last.</summary>
	static string After(string output, int n) => Regex.Split(output, "(?m)^-- ")[n];

	static string[] Values(string text, string pattern) => Regex.Matches(text, pattern).Select(m => m.Groups[1].Value).ToArray();

	/// <summary>
	/// Fills slots 0, 2 and 5 out of order with mixed-case names, then opens the panel twice, so
	/// the last screen shows a reopened panel.
	/// </summary>
	static readonly string[] TopTen = {
		"ListHightScore=1", "High0=1", "High0Name=Red", "High0Date=01/12/2026", "High0Score=120",
		"High2=1", "High2Name=green", "High2Date=03/12/2026", "High2Score=300",
		"High5=1", "High5Name=blue", "High5Date=05/12/2026", "High5Score=80", "start", "highscore", "highscore"
	};

	[Fact]
	public void TopTenShowsFilledSlotsHighestFirstWithSpriteByNameAndReopens()
	{
		var screen = After(Run(TopTen), 3);
		// Rows come out by score, 300, 120, 80, with the names green, Red and blue, and the
		// expected sprites are green, red and yellow in that order.
		Assert.Equal(new[] { "green", "red", "yellow" }, Values(screen, @"ScoreItem Image (\w+)"));
		Assert.Equal(new[] { "03/12/2026", "01/12/2026", "05/12/2026" }, Values(screen, "Date Text \"(.*?)\""));
		Assert.Equal(new[] { "300", "120", "80" }, Values(screen, "Score Text \"(.*?)\""));
	}

	[Fact]
	public void TopTenWithoutListShowsNoRows()
	{
		// Skip(1) drops only ListHightScore=1, so part 2 is the first highscore screen.
		var screen = After(Run(TopTen.Skip(1).ToArray()), 2);
		Assert.Contains("Grid", screen);
		Assert.DoesNotContain("ScoreItem", screen);
	}

	[Fact]
	public void MusicButtonShowsOnUnlessMusicIsSet()
	{
		Assert.Contains("MusicButton Image music-on ", Run("start"));
		Assert.Contains("MusicButton Image music-off ", Run("Music=1", "start"));
	}

	[Fact]
	public void LeaderBoardLogsInPostsScoreAndListsRankedRows()
	{
		// The score is set after start but before leaderboard, so 500 is the player's score at the
		// moment the board opens.
		var output = After(Run("start", "HighScore=500", "leaderboard"), 2);
		Assert.Contains("Start login with read publish", output);
		Assert.Contains("Submit score result 2:{\"success\":true}", output);
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Values(output, "Index Text \"(.*?)\""));
		Assert.Equal(new[] { "820", "640", "500", "450", "300", "120" }, Values(output, "Score Text \"(.*?)\""));
		// 500 ranks third among the scores, so the third name is the player's.
		Assert.Equal("Bean Player", Values(output, "Name Text \"(.*?)\"")[2]);
		Assert.Equal(6, Values(output, "Avatar RawImage (200 x 200)").Length);
		Assert.Equal(new[] { "1.000, 0.840, 0.000, 1.000", "0.750, 0.750, 0.750, 1.000", "0.800, 0.500, 0.200, 1.000", "1.000, 1.000, 1.000, 1.000" },
			Values(output, @"LeaderBoardItem Image +RGBA\((.*?)\)").Take(4));
		// Skip(2).Take(2) reads the index colours of ranks 3 and 4, where the white text turns to
		// dark grey.
		Assert.Equal(new[] { "1.000, 1.000, 1.000, 1.000", "0.200, 0.200, 0.200, 1.000" }, Values(output, @"Index Text .*RGBA\((.*?)\)").Skip(2).Take(2));
	}

	[Fact]
	public void LeaderBoardPostsOnlyAStrictlyHigherScore()
	{
		// Actions are start (1), then leaderboard (2 to 5); 100 and an equal 500 post nothing, and
		// 900 posts and moves the player to the top.
		var output = Run("start", "HighScore=500", "leaderboard", "HighScore=100", "leaderboard", "HighScore=500", "leaderboard", "HighScore=900", "leaderboard");
		Assert.DoesNotContain("Submit score result", After(output, 3));
		Assert.DoesNotContain("Submit score result", After(output, 4));
		var last = After(output, 5);
		Assert.Contains("Submit score result:{\"success\":true}", last);
		Assert.Equal(new[] { "Bean Player", "Anna Tran" }, Values(last, "Name Text \"(.*?)\"").Take(2));
	}

	[Fact]
	public void LeaderBoardBeforeStartShowsAlertAndNoRows()
	{
		var output = Run("leaderboard");
		Assert.Contains("GoogleAnalytics.SendEventHit: facebook | leaderboard", output);
		Assert.Contains("AndroidMessage: Alert | Login facebook error.Please try later!", output);
		Assert.DoesNotContain("LeaderBoardItem", output);
	}

	[Fact]
	public void StartInitializesFacebook()
	{
		Assert.Contains("Init complete:True", Run("start"));
	}

	[Fact]
	public void InviteSendsAnAppRequestToFriends()
	{
		var output = After(Run("start", "invite"), 2);
		Assert.Contains("GoogleAnalytics.SendEventHit: facebook | Invite friend", output);
		var request = JsonDocument.Parse(Values(output, "App request result:(.*)")[0]).RootElement;
		// These are the friend ids; the stub lists them only when a request names no recipients.
		Assert.Equal(new[] { "101", "102", "103", "104", "105" }, request.GetProperty("to").EnumerateArray().Select(id => id.GetString()));
	}

	[Fact]
	public void ScoresButtonLogsTheAppsScoresHighestFirst()
	{
		var output = After(Run("start", "fbscores"), 2);
		Assert.Contains("Login success", output);
		// 500 is absent because nothing was posted in this run, and the stub holds a score for the
		// player only after a post.
		Assert.Equal(new[] { "820", "640", "450", "300", "120" }, Values(output, "\"score\":(\\d+)"));
	}

	[Fact]
	public void ButtonsBeforeStartShowTheLoginDialogs()
	{
		var output = Run("invite", "fbscores");
		Assert.Contains("AndroidMessage: Login Facebook | Login facebook fail!", After(output, 1));
		Assert.Contains("AndroidMessage: Login | Login facebook fail!!", After(output, 2));
	}

	[Fact]
	public void ShareSendsAScreenSizedImage()
	{
		Assert.Contains("UM_ShareUtility.FacebookShare: game hay | 1080 x 1920", Run("start", "share"));
	}

	[Fact]
	public void PushRegistrationIsSentOnceADay()
	{
		// Both runs share this directory, so the second one reads the prefs left by the first.
		var directory = Directory.CreateTempSubdirectory().FullName;
		var output = RunIn(directory, "start");
		var pushId = Values(output, @"Call send registration\.\.\.\.:(\w+)")[0];
		var query = Assert.Single(Values(output, "push server: (.*)"));
		Assert.Matches("^Handler=PushDeviceId&DeviceId=.+&DeviceName=[^ ]+&GameName=bean&Platform=Android&RegistrationId=" + pushId + "&sign=1$", query);
		var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(directory, "PlayerPrefs.json"))).RootElement;
		// The pref holds the day of the month of the last registration, and a second start on the
		// same day sends nothing.
		Assert.Equal(DateTime.Now.Day, prefs.GetProperty("RegistrationId").GetInt32());
		Assert.DoesNotContain("push server:", RunIn(directory, "start"));
	}
}
