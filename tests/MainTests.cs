/*
 * Plays the Main menu through the shared helpers: one jukebox keeps playing across scene loads,
 * each menu button leads where it should, and the music and rate choices are saved in PlayerPrefs.
 * The consent notice is checked by changing the phone's time zone, SIM and network country and
 * phone type, then reloading Main so the menu decides again with the new values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainTests : Play
{
	[Fact]
	public void MusicPlaysFromFirstLaunchAndOneJukeBoxSurvivesSceneChanges()
	{
		Launch();
		JukeBoxScript first = JukeBoxScript.instance;
		Assert.True(Playing("JukeBox"));
		// Play then Back loads Main a second time, so the checks below catch a second jukebox made
		// by the reload or a new instance replacing the first.
		Run("tap Play", "tap Back");
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Single(Host.Objects, g => g.name == "JukeBox");
		Assert.Same(first, JukeBoxScript.instance);
		Assert.True(Playing("JukeBox"));
	}

	[Fact]
	public void PlayOpensSelectCar()
	{
		Launch();
		Run("tap Play");
		Assert.Equal("SelectCar", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsOpensTheWindowAndCloseShutsIt()
	{
		Launch();
		Run("tap Credits");
		Assert.True(Drawn("button", "Close"));
		// The wait gives a frame in which the window is no longer drawn after Close.
		Run("tap Close", "wait 0.02");
		Assert.False(Drawn("button", "Close"));
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void QuitQuitsTheGame()
	{
		Launch();
		// Commands.Run is called directly here because its result matters: false comes back
		// together with the quit request.
		Assert.False(Commands.Run("tap Quit"));
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void MusicButtonPausesAndResumesSwapsTextureAndSaves()
	{
		Launch();
		Run("tap MusicButton");
		Assert.False(Playing("JukeBox"));
		Assert.Equal("music_off", Texture("MusicButton"));
		// The two reads use opposite defaults, 1 here and 0 below, so the asserted value can only
		// come from a saved pref and not from the default.
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));
		Run("tap MusicButton");
		Assert.True(Playing("JukeBox"));
		Assert.Equal("music_on", Texture("MusicButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn", 0));
	}

	[Fact]
	public void RateButtonOpensTheStorePageAndSaves()
	{
		Launch();
		Run("tap RateButton");
		Assert.Contains(Host.Events, e => e.StartsWith("open market://details?id="));
		Assert.Equal(1, PlayerPrefs.GetInt("RateButtonPressed", 0));
	}

	static MainMenuScript Menu { get { return Get<MainMenuScript>("MainMenu"); } }

	void Consent(string timeZone)
	{
		// Main is reloaded at once so the menu runs its consent check again under the new time
		// zone.
		Phone.TimeZoneId = timeZone;
		Host.LoadLevelNow("Main");
	}

	[Fact]
	public void ConsentNoticeDetailsKeepItOpenOkHidesItForGoodAndAdsAreSetUp()
	{
		Launch();
		Consent("Europe/Helsinki");
		Assert.True(Menu.drawCookieWindow);
		Assert.True(AdMobAndroid.BannerCreated);
		// Screen points on the default 800 by 480 screen: the first tap opens the partners page
		// and shows the details label, and the second tap closes the window and saves
		// CookiesAccepted as 1.
		Run("wait 0.02", "tap 696 468", "wait 0.02");
		Assert.Contains("open http://www.google.com/intl/en/policies/privacy/partners/", Host.Events);
		Assert.True(Drawn("label", "This app use device identifiers to personalise content and ads."));
		Run("tap 764 468", "wait 0.02");
		Assert.False(Drawn("window", ""));
		Assert.Equal(1, PlayerPrefs.GetInt("CookiesAccepted", 0));
		// After the Play and Back round trip Main reloads with the saved acceptance, so the notice
		// stays hidden and one interstitial request has been made.
		Run("tap Play", "tap Back");
		Assert.False(Menu.drawCookieWindow);
		Assert.Equal(1, Count("ad: interstitial requested"));
	}

	/// <summary>
	/// A French or German SIM or network, or a European or UTC time zone, shows the notice; phone
	/// type 2 with a German network does not, and a saved acceptance hides it even in France.
	/// </summary>
	[Theory]
	[InlineData("fr", "us", 0, "America/New_York", 0, true)]
	[InlineData("us", "de", 0, "America/New_York", 0, true)]
	[InlineData("us", "de", 2, "America/New_York", 0, false)]
	[InlineData("us", "us", 0, "Europe/Helsinki", 0, true)]
	[InlineData("us", "us", 0, "Etc/UTC", 0, true)]
	[InlineData("us", "us", 0, "America/New_York", 0, false)]
	[InlineData("fr", "fr", 0, "Europe/Paris", 1, false)]
	public void ConsentNoticeDetection(string sim, string network, int phoneType, string timeZone, int accepted, bool shown)
	{
		Launch(prefs: ("CookiesAccepted", accepted));
		Phone.SimCountryIso = sim;
		Phone.NetworkCountryIso = network;
		Phone.PhoneType = phoneType;
		Consent(timeZone);
		Assert.Equal(shown, Menu.drawCookieWindow);
	}
}
