/*
 * Covers the car selection screen, reached from Main with Play. The arrows move the camera in
 * steps of 10 over three cars, saving the chosen name and updating the unlock text and lock image.
 * Play leads into the race only for an unlocked car, and at most one interstitial is shown per
 * launch.
 */
using UnityEngine;
using Xunit;

public class SelectCarTests : Play
{
	/// <summary>
	/// Camera x shows which car is on screen: 0 Charger, 10 Salamander, 20 Challenger.
	/// </summary>
	static float CameraX { get { return Camera.main.transform.position.x; } }

	[Fact]
	public void ArrowsCycleTheCarsSaveTheChoiceAndShowTheLockWhileTheCarsSpin()
	{
		Launch();
		Run("tap Play");
		Assert.Equal(0, CameraX);
		Assert.Equal("0", Text("UnlockBy"));
		Assert.Equal("unlock", Texture("Lock"));
		Assert.NotNull(GameObject.Find("Play"));
		Run("tap ArrowRight");
		Assert.Equal(10, CameraX);
		Assert.Equal("Salamander", PlayerPrefs.GetString("ChosenCar", ""));
		Assert.Equal("25000", Text("UnlockBy"));
		Assert.Equal("lock", Texture("Lock"));
		Assert.Null(GameObject.Find("Play"));
		Run("tap ArrowRight");
		Assert.Equal(20, CameraX);
		Assert.Equal("Challenger", PlayerPrefs.GetString("ChosenCar", ""));
		Assert.Equal("35000", Text("UnlockBy"));
		// Right from the last car wraps to the first, and left from the first goes to the last.
		Run("tap ArrowRight");
		Assert.Equal(0, CameraX);
		Run("tap ArrowLeft");
		Assert.Equal(20, CameraX);
		Assert.Equal("Challenger", PlayerPrefs.GetString("ChosenCar", ""));
		// After this hold, tap and release sequence, the camera is one car left, at x 10.
		Run("wait 0.02", "hold 72 248", "wait 0.1", "tap 400 300", "wait 0.1", "release");
		Assert.Equal(10, CameraX);
		float before = GameObject.Find("Salamander").transform.eulerAngles.y;
		Run("wait 1");
		// The shown car turns 25 degrees per second.
		Assert.Equal(before + 25, GameObject.Find("Salamander").transform.eulerAngles.y, 1);
	}

	[Fact]
	public void PlayOpensTheRaceWithTheLoadingOverlayAndBackOpensMainWithOneInterstitialALaunch()
	{
		Launch();
		Run("tap Play");
		Assert.Equal(1, Count("ad: interstitial displayed"));
		Run("tap Back");
		Assert.Equal("Main", Application.loadedLevelName);
		Run("tap Play", "tap Play");
		Assert.Equal("SceneGame", Application.loadedLevelName);
		Assert.True(Drawn("box", "loading"));
		Run("wait 0.02", "tap BackButton");
		Assert.Equal("SelectCar", Application.loadedLevelName);
		// A ready interstitial is not shown again within the same launch.
		Assert.True(AdMobAndroid.isInterstitalReady());
		Assert.Equal(1, Count("ad: interstitial displayed"));
	}

	/// <summary>
	/// A car unlocks only when the best score is strictly above its threshold: 25000 keeps
	/// Salamander locked, while 25001 opens it.
	/// </summary>
	[Theory]
	[InlineData("Charger", 0, true)]
	[InlineData("Salamander", 25000, false)]
	[InlineData("Salamander", 25001, true)]
	[InlineData("Challenger", 35000, false)]
	[InlineData("Challenger", 35001, true)]
	public void UnlockThresholds(string car, int best, bool unlocked)
	{
		Launch(prefs: new[] { ("ChosenCar", (object)car), ("BestScoreDesert", best) });
		Run("tap Play", "tap Play");
		Assert.Equal(unlocked ? "SceneGame" : "SelectCar", Application.loadedLevelName);
	}
}
