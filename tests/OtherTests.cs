/*
 * Checks that every scene shrinks its text and buttons on a 480 by 320 screen, that MenuScript's
 * level button loads build index 1, and that the gas can manager makes a hidden clone that spins
 * when shown and disappears on contact with a car.
 */
using UnityEngine;
using Xunit;

public class OtherTests : Play
{
	[Fact]
	public void AtTheSmallScreenEveryScreenShrinksItsFontsAndButtons()
	{
		// Below the default 800 by 480 size, so each scene takes its small-screen sizes.
		Launch(480, 320);
		Run("wait 0.02");
		Assert.Equal(26, Get<GUIText>("Play").fontSize);
		// Buttons scale by 0.65, so a 64 pixel button is 41.6 wide, checked to three decimals.
		Assert.Equal(64 * 0.65f, Get<GUITexture>("MusicButton").pixelInset.width, 3);
		Run("tap Play", "wait 0.02");
		Assert.Equal(15, Get<GUIText>("BestScore").fontSize);
		Assert.Equal(64 * 0.65f, Get<GUITexture>("ArrowLeft").pixelInset.height, 3);
		Run("tap Play", "wait 0.02");
		Assert.Equal(19, Get<GUIText>("Speed").fontSize);
		Assert.Equal(48 * 0.65f, Get<GUITexture>("BackButton").pixelInset.width, 3);
		// Results is loaded directly rather than by finishing a race.
		Host.LoadLevelNow("Results");
		Run("wait 0.02");
		Assert.Equal(19, Get<GUIText>("Score").fontSize);
	}

	[Fact]
	public void MenuScriptsLevel1ButtonLoadsBuildIndex1()
	{
		Launch();
		new GameObject("Menu").AddComponent<MenuScript>();
		Run("wait 0.02", "tap Level 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("SelectCar", Application.loadedLevelName);
	}

	[Fact]
	public void TheGasCanIsMadeHiddenSpinsWhileShownAndVanishesWhenTheCarTouchesIt()
	{
		Launch();
		var car = new GameObject("Car");
		car.transform.position = new Vector3(0, 0.25f, -10);
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>();
		var gas = new GameObject("Gasolin");
		gas.AddComponent<Rigidbody>();
		gas.AddComponent<BoxCollider>();
		gas.AddComponent<GasolinPrefabScript>();
		gas.SetActive(false);
		var manager = new GameObject("GasolinManager").AddComponent<GasolinPrefabManager>();
		manager.Gasolin = gas;
		Run("wait 0.02");
		GameObject can = Field<GameObject>(manager, "GasolinPrefab");
		Assert.Equal("Gasolin(Clone)", can.name);
		Assert.False(can.activeSelf);
		// Euler wraps into 0 to 360, so a clone turned to -90 on x also reads 270.
		Assert.Equal(270, can.transform.eulerAngles.x);
		can.SetActive(true);
		can.rigidbody.velocity = new Vector3(0, 0, 1);
		Run("wait 0.5");
		// From z at 0, 50 degrees after half a second is a spin of about 100 degrees a second.
		Assert.Equal(50, can.transform.eulerAngles.z, 1);
		car.rigidbody.velocity = new Vector3(0, 0, 20);
		// Starting at z -10 and moving at 20 a second, the car reaches the can near z 0.5 within
		// the second, and the overlap hides the can and stops it.
		Run("wait 1");
		Assert.False(can.activeSelf);
		Assert.Equal(Vector3.zero, can.rigidbody.velocity);
	}
}
