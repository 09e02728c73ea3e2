/*
 * Checks the results screen. Results seeds PlayerPrefs with one finished run, a stored best score
 * and a retry count, then loads the Results level and lets one frame pass. The tests then assert
 * the shown texts, the saved best score, the retry counter and the rate window.
 */
using UnityEngine;
using Xunit;

public class ResultsTests : Play
{
	void Results(int best, int retries = 0)
	{
		Launch(prefs: new[] { ("CarsPassed", (object)3), ("TravelledDistance", 400.4f), ("Coins", 2), ("Score", 1850),
			("BestScoreDesert", best), ("ResultsMenuRetryButtonPressedCounter", retries) });
		Host.LoadLevelNow("Results");
		Run("wait 0.02");
	}

	[Fact]
	public void ShowsTheRunsFiguresRaisesTheBestScoreAndDisplaysAnInterstitial()
	{
		Results(1000);
		Assert.Equal("3", Text("CarsPassed"));
		// The saved distance 400.4 is shown without decimals.
		Assert.Equal("400", Text("Distance"));
		Assert.Equal("2", Text("Coins"));
		Assert.Equal("1850", Text("Score"));
		// 1850 beats the stored 1000, so it becomes both the shown and the saved best.
		Assert.Equal("1850", Text("BestScore"));
		Assert.Equal(1850, PlayerPrefs.GetInt("BestScoreDesert", 0));
		Assert.Equal(1, Count("ad: interstitial displayed"));
	}

	[Fact]
	public void TheBestScoreStaysWhenNotBeaten()
	{
		Results(2000);
		Assert.Equal("2000", Text("BestScore"));
		Assert.Equal(2000, PlayerPrefs.GetInt("BestScoreDesert", 0));
	}

	[Fact]
	public void RetryOpensTheRaceAndCountsAndBackOpensSelectCarAfterHalfASecond()
	{
		Results(0);
		Run("tap Retry");
		Assert.Equal("SceneGame", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter", 0));
		Host.LoadLevelNow("Results");
		// Back waits about half a second: still on Results after 0.46 s, on SelectCar by 0.52 s.
		Run("tap Back", "wait 0.46");
		Assert.Equal("Results", Application.loadedLevelName);
		Run("wait 0.06");
		Assert.Equal("SelectCar", Application.loadedLevelName);
	}

	[Fact]
	public void AfterTheTwentiethRetryTheRateWindowAppearsOnceAndTheCounterStops()
	{
		// Starting at 19, the twentieth retry brings up the rate window on the next Results load,
		// which also raises the counter to 21. From then on retries leave it at 21 and the window
		// stays closed.
		Results(0, 19);
		Assert.False(Drawn("button", "Rate"));
		Run("tap Retry");
		Assert.Equal(20, PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter", 0));
		Host.LoadLevelNow("Results");
		Run("wait 0.02");
		Assert.True(Drawn("button", "Rate"));
		Assert.Equal(21, PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter", 0));
		Run("tap Rate");
		Assert.Contains(Host.Events, e => e.StartsWith("open market://details?id="));
		Run("tap Close", "wait 0.02");
		Assert.False(Drawn("button", "Rate"));
		Run("tap Retry");
		Assert.Equal(21, PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter", 0));
		Host.LoadLevelNow("Results");
		Run("wait 0.02");
		Assert.False(Drawn("button", "Rate"));
	}
}
