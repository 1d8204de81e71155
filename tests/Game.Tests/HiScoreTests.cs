/*
 * Checks the online hi-score table against a local score server. HttpClient's default proxy is
 * pointed at that server, so the game's requests reach it. Scores are posted without being
 * awaited, so Post and WaitForScores poll the server until the count grows. The front-end panel is
 * then driven by taps and clicks to check paging, the player's own row, and the case with no
 * server. Dispose restores the saved proxy and stops the server before the base cleanup runs.
 */
using System;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

// The online hi-score table against the stand-in score server, reached through a proxy setting
// as the game's own URL names a host that is not here.
public class HiScoreTests : DayTest, IDisposable
{
	readonly ScoreServer m_Server = new ScoreServer(0);
	/// <summary>
	/// Saved here so Dispose can put the process-wide default proxy back for later tests.
	/// </summary>
	readonly IWebProxy m_Proxy = HttpClient.DefaultProxy;

	public HiScoreTests()
	{
		m_Server.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + m_Server.Port);
	}

	/// <summary>
	/// HiScoreTests lists IDisposable again, so the interface maps to this method. It must call
	/// base.Dispose to keep the base check for engine exceptions and the removal of the prefs file.
	/// </summary>
	public new void Dispose()
	{
		HttpClient.DefaultProxy = m_Proxy;
		m_Server.Stop();
		base.Dispose();
	}

	static HiScoreData[] Get(string level, int from, int count, bool todays)
	{
		WWW www = HiScoreData.getScoresWWW(Globals.GameName, level, from, count, string.Empty, SystemInfo.deviceUniqueIdentifier, todays);
		// Polls for up to 500 × 10 ms, about 5 s, then parses whatever the request holds, even if
		// it has not finished.
		for (int i = 0; i < 500 && !www.isDone; i++) System.Threading.Thread.Sleep(10);
		return HiScoreData.parseScores(www);
	}

	// Waits until the server holds that many scores of the level: posts are sent and not waited for
	static void WaitForScores(string level, int count)
	{
		for (int i = 0; i < 500 && Get(level, 0, 100, false).Length < count; i++) System.Threading.Thread.Sleep(10);
		Assert.True(Get(level, 0, 100, false).Length >= count);
	}

	static void Post(string name, int score, string level)
	{
		// Counts the level's scores before posting, so the wait is for one more row than before.
		int count = Get(level, 0, 100, false).Length;
		new HiScoreData(name, score).postScore(Globals.GameName, level);
		WaitForScores(level, count + 1);
	}

	void OpenHiScores()
	{
		Engine.LoadScene("Frontend Scene");
		Play("wait 0.5", "tap Options", "tap HiScores", "wait 1");
	}

	[Fact]
	public void PostedScoresComeBackHighToLowWithThePlayersOwnPlace()
	{
		Post("Ann", 500, "StoryMode");
		Post("Bob", 900, "StoryMode");
		Post("Cid", 700, "QuickPlay");

		HiScoreData[] scores = Get("StoryMode", 0, 10, true);
		Assert.Equal(new[] { "Bob", "Ann" }, Array.ConvertAll(scores, s => s.name));
		Assert.Equal(900, scores[0].score0);
		// totalScores and profileScore are static and are set by the most recent parse.
		Assert.Equal(2, HiScoreData.totalScores);
		Assert.Equal(0, HiScoreData.profileScore);
		// Starting from position 1 skips the top score, so only the second row returns.
		Assert.Single(Get("StoryMode", 1, 10, false));

		new HiScoreData("", 1000).postScore(Globals.GameName, "StoryMode");
		new HiScoreData("enter name", 1000).postScore(Globals.GameName, "StoryMode");
		Post("Dee", 100, "StoryMode");
		// Both posts with an empty or placeholder name were sent before the third valid post, yet
		// only three rows exist, so neither name is stored.
		Assert.Equal(3, Get("StoryMode", 0, 10, false).Length);
	}

	[Fact]
	public void TablePagesDownAndUpFromItsDragArea()
	{
		// Scores 100 to 1500 make the 15th player the highest. A page of ten rows runs down to the
		// 6th player.
		for (int i = 1; i <= 15; i++) Post("Player" + i, i * 100, "StoryMode");
		OpenHiScores();
		string first = Look.Screen();
		Assert.Contains(") Player15\n", first);
		Assert.Contains(") Player6\n", first);
		Assert.DoesNotContain(") Player5\n", first);

		Play("click 384 300", "wait 0.5");
		Assert.Contains(") Player5\n", Look.Screen());
		Assert.Contains(") 11\n", Look.Screen());
		Assert.DoesNotContain(") Player6\n", Look.Screen());
		// A click low on the drag area pages up again, and one high on it paged down to rank 11.
		Play("click 384 700", "wait 0.5");
		Assert.Contains(") Player15\n", Look.Screen());
	}

	[Fact]
	public void DayPlayedUnderAProfileIsPostedAndShownInTheTable()
	{
		// Making profile 0 current with a name causes the finished day's score to be posted under
		// that name.
		UserProfile.current = UserProfile.profiles[0];
		UserProfile.current.name = "Pingu";
		CatchEverything();
		StartDay(Settings.Locations.MiamiKeys, 1);
		PlayOutTheDay();
		Play("wait 3");
		int score = Settings.progressionData.getLevelProgress(0, 1).score;
		Assert.True(score > 0);
		WaitForScores("StoryMode", 1);

		OpenHiScores();
		Assert.Contains(") Pingu\n", Look.Screen());
		Assert.Contains(") " + score + "\n", Look.Screen());
		Assert.Contains("You [you_marker]", Look.Screen());
	}

	[Fact]
	public void WithNoServerThePanelShowsNoRows()
	{
		m_Server.Stop();
		OpenHiScores();
		Play("wait 2");
		Assert.DoesNotContain(") 1\n", Look.Screen());
		Assert.Contains("All time", Look.Screen());
	}
}
