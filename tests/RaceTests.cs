/*
 * Drives the race scene through the Play harness. Each test starts a run with Race and advances it
 * with scripted Run commands such as wait, tilt, hold, release and tap. It then asserts on the
 * player's CarScript, the Traffic pool, HUD texts, sounds and saved PlayerPrefs. Traffic cars are
 * mostly set by hand with Place at the x values in Lanes, so lane, braking, passing and crash
 * checks do not depend on spawning. Most tests call NoTraffic straight after Race; the spawning,
 * coin and score-band tests do not.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : Play
{
	/// <summary>
	/// Lane centre x positions from left to right; LaneIndex 1 matches x 30, the x the camera
	/// holds.
	/// </summary>
	static readonly float[] Lanes = { 26.3f, 30, 33.7f };

	/// <summary>
	/// Sets Car.Level to 1; the tests call it right after Race, before any time passes.
	/// </summary>
	static void NoTraffic() { Car.Level = 1; }

	[Fact]
	public void TheChosenCarDrivesWithItsOwnSettingsAndTheHudShowsSpeedScoreAndBest()
	{
		// The second argument is a best score; the BestScore text shows 30000 unchanged.
		CarScript car = Race("Salamander", 30000);
		NoTraffic();
		Assert.Null(GameObject.Find("Charger"));
		Assert.Null(GameObject.Find("Challenger"));
		Assert.Equal(2, car.RearLeftWheel.sidewaysFriction.stiffness);
		Run("wait 2");
		Assert.InRange(car.rigidbody.velocity.z, 11, 12);
		Assert.Equal(car.CurrentSpeed.ToString(), Text("Speed"));
		Assert.Equal(car.Score.ToString(), Text("Score"));
		Assert.Equal("30000", Text("BestScore"));
		Assert.Equal(Color.white, Get<GUIText>("Speed").material.color);
		// A distance of 5000 gives MaxSpeed 105, as in the score-band rows, and with speed above
		// 100 the speed text is expected red.
		car.TravelledDistance = 5000;
		Run("wait 12");
		Assert.Equal(105, car.MaxSpeed);
		Assert.True(car.CurrentSpeed > 100);
		Assert.Equal(Color.red, Get<GUIText>("Speed").material.color);
	}

	[Fact]
	public void TiltSteersAndTouchBelowTheHudBrakesUntilReleased()
	{
		CarScript car = Race("Challenger");
		NoTraffic();
		Run("tilt 0.05", "wait 0.2");
		// Expected angle is 15 × tilt 0.05 × 50 × 0.02 = 0.75, compared to three decimals after
		// 0.2 s of tilt.
		Assert.Equal(15 * 0.05f * 50 * 0.02f, car.FrontLeftWheel.steerAngle, 3);
		Assert.True(car.FrontLeftWheel.suspensionDistance < car.FrontRightWheel.suspensionDistance);
		Run("tilt 0", "wait 2");
		// Positive tilt moved the car toward higher x, so after levelling it sits within 0.5 of
		// Lanes[2] (33.7) with no sideways velocity.
		Assert.InRange(car.transform.position.x, Lanes[2] - 0.5f, Lanes[2] + 0.5f);
		Assert.Equal(0, car.rigidbody.velocity.x, 1);

		// A hold at y 361 leaves brake torque at 0 while y 359 brakes, so the edge of the brake
		// area lies between these two y values.
		Run("wait 2", "hold 400 361", "wait 0.1");
		Assert.Equal(0, car.FrontLeftWheel.brakeTorque);
		Run("release", "hold 400 359", "wait 0.1");
		Assert.True(car.FrontLeftWheel.brakeTorque > 0);
		Assert.Equal(0, car.RearLeftWheel.motorTorque);
		Assert.Equal(Color.red, car.BackLightLeft.material.color);
		Assert.Equal(0.16f, car.FrontLeftWheel.suspensionDistance);
		Assert.Equal(0.24f, car.RearLeftWheel.suspensionDistance);
		Assert.True(Get<ParticleEmitter>("FLBrakePE").emit);
		Assert.True(Playing("BrakingSound"));
		// A second later the brake particles and brake sound are off although the hold goes on,
		// and the car is below 12.
		Run("wait 1");
		Assert.True(car.rigidbody.velocity.z < 12);
		Assert.False(Get<ParticleEmitter>("FLBrakePE").emit);
		Assert.False(Playing("BrakingSound"));
		float slowest = car.rigidbody.velocity.z;
		Run("release", "wait 0.5");
		Assert.Equal(0, car.FrontLeftWheel.brakeTorque);
		Assert.True(car.rigidbody.velocity.z > slowest);
		// On release the back light drops to a dim red (0.2, 0, 0) rather than going dark.
		Assert.Equal(new Color(0.2f, 0, 0), car.BackLightLeft.material.color);
	}

	[Fact]
	public void EnginePitchFollowsRpmThroughTheGearsAndTheHudButtonsWork()
	{
		CarScript car = Race("Challenger");
		NoTraffic();
		var gears = new System.Collections.Generic.HashSet<int>();
		// 500 steps of 0.02 s give 10 s of driving, enough to reach gears 0 to 3. Pitch is
		// min(|rpm/1450| + 0.1, 1.1): 725 rpm gives 0.6, and 1450 rpm or more is capped at 1.1.
		for (int i = 0; i < 500; i++)
		{
			Run("wait 0.02");
			gears.Add(car.CurrentGear);
			Assert.Equal(Mathf.Min(Mathf.Abs(car.EngineRPM / 1450) + 0.1f, 1.1f), car.EngineAudioSource.pitch, 4);
		}
		Assert.Equal(new[] { 0, 1, 2, 3 }, gears.OrderBy(g => g));

		Run("tap SFXButton", "wait 0.02");
		Assert.Equal(0, PlayerPrefs.GetInt("SFX", 1));
		Assert.Equal("sfx_off", Texture("SFXButton"));
		Assert.False(car.EngineAudioSource.isPlaying);
		Run("tap MusicButton");
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));
		Assert.False(Playing("JukeBox"));
		// Taps on HUD buttons must not also count as a brake touch.
		Assert.Equal(0, car.FrontLeftWheel.brakeTorque);
		Run("tap BackButton");
		Assert.Equal("SelectCar", Application.loadedLevelName);
	}

	[Fact]
	public void GearsShiftDownWhenBraking()
	{
		CarScript car = Race("Challenger");
		NoTraffic();
		Run("wait 9");
		Assert.Equal(3, car.CurrentGear);
		// A hold at y 100 brakes, and within 0.3 s the gear drops below third.
		Run("hold 400 100", "wait 0.3");
		Assert.True(car.CurrentGear < 3);
	}

	[Fact]
	public void TrafficSpawnsAheadInALaneAndEachCarPassedCountsOnceThenIsRecycled()
	{
		CarScript car = Race();
		// Nine traffic cars exist from the start; by 6.1 s exactly one is active.
		Assert.Equal(9, Traffic.Count);
		Run("wait 6.1");
		GameObject first = Assert.Single(Traffic, t => t.activeSelf);
		Assert.InRange(first.transform.position.z - car.transform.position.z, 35, 40);
		Assert.Contains(Lanes, lane => Mathf.Abs(first.transform.position.x - lane) < 0.5f);
		// Moving it to Lanes[0] and cancelling its lane change lets the player pass it rather than
		// hit it.
		first.transform.position = new Vector3(Lanes[0], 0.1f, first.transform.position.z);
		first.GetComponent<CarPrefabScript>().ChosenForLaneChanging = false;
		Run("wait 5");
		Assert.Equal(1, car.NumberOfCarsPassed);
		// Passing adds 250: the score is the integer part of distance plus 250 per car.
		Assert.Equal((int)(car.TravelledDistance + 250), car.Score);
		Run("wait 3");
		// Once left behind, the car is deactivated and the pass is not counted a second time.
		Assert.False(first.activeSelf);
		Assert.Equal(1, car.NumberOfCarsPassed);
		// Placing the deactivated car again at 60 does not bring it back after a frame.
		Place(first, Lanes[0], 60);
		Run("wait 0.02");
		Assert.False(first.activeSelf);
	}

	[Fact]
	public void TrafficBrakesBehindSlowerCarsWithAWallAheadAndChangesLaneWhenClear()
	{
		CarScript car = Race();
		NoTraffic();
		// Setup: a slow car at 34 with a wall 5 past it, a follower at 30 in the same lane, and a
		// car at 45 whose lane change is due after 0.5 s.
		CarPrefabScript ahead = Place(Traffic[0], Lanes[0], 34);
		ahead.Speed = 50;
		var wall = new GameObject("Wall");
		wall.transform.position = ahead.transform.position + new Vector3(0, 0.5f, 5);
		wall.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1, 1);
		CarPrefabScript behind = Place(Traffic[1], Lanes[0], 30);
		float speed = behind.Speed;
		CarPrefabScript changing = Place(Traffic[2], Lanes[0], 45);
		changing.ChosenForLaneChanging = true;
		changing.LaneChangingWaitingTime = 0.5f;
		changing.LaneChangingWaitingStartTime = Time.time;
		Run("wait 0.5");
		Assert.True(behind.Speed < speed);
		// The follower shows full red brake lights; the lane changer shows orange (1, 0.2, 0) on
		// its right back light.
		Assert.Equal(Color.red, behind.BackLightLeft.material.color);
		Assert.Equal(new Color(1, 0.2f, 0), changing.BackLightRight.material.color);
		Run("wait 3.6");
		// By 4.1 s the change is done: lane index 1, flag cleared, and x just right of Lanes[1].
		Assert.Equal(1, changing.LaneIndex);
		Assert.False(changing.ChosenForLaneChanging);
		Assert.InRange(changing.transform.position.x, Lanes[1], Lanes[1] + 0.1f);
	}

	[Fact]
	public void LaneChangeIsGivenUpWhenTheSideIsBlocked()
	{
		CarScript car = Race();
		NoTraffic();
		// Placed at 0, the car's lane change is cancelled within two frames and it stays exactly
		// on Lanes[0].
		CarPrefabScript beside = Place(Traffic[0], Lanes[0], 0);
		beside.ChosenForLaneChanging = true;
		beside.LaneChangingWaitingStartTime = Time.time;
		Run("wait 0.04");
		Assert.False(beside.ChosenForLaneChanging);
		Assert.Equal(Lanes[0], beside.transform.position.x);
	}

	[Fact]
	public void ACoinAppearsAheadSpinsAndDrivingThroughItCountsWithItsSound()
	{
		CarScript car = Race();
		// Disabling the traffic manager leaves the road clear for the coin checks.
		GameObject.Find("CarPrefabManager").SetActive(false);
		Run("wait 10");
		GameObject coin = GameObject.Find("Coin(Clone)");
		Assert.InRange(coin.transform.position.z - car.transform.position.z, 38, 40);
		float angle = coin.transform.eulerAngles.y;
		Run("wait 0.5");
		// The coin turns 20 degrees in 0.5 s, which is 40 degrees per second.
		Assert.Equal(angle + 20, coin.transform.eulerAngles.y, 1);
		// A coin 1.4 to the side is missed while one 1.2 to the side is collected, so the pickup
		// reach lies between the two.
		coin.transform.position = new Vector3(car.transform.position.x + 1.4f, 0.5f, coin.transform.position.z);
		Run("wait 6");
		Assert.True(coin.activeSelf);
		Assert.Equal(0, car.NumberOfCoinsGathered);
		coin.transform.position = new Vector3(car.transform.position.x + 1.2f, 0.5f, car.transform.position.z + 10);
		Run("wait 2");
		Assert.False(coin.activeSelf);
		Assert.Equal(1, car.NumberOfCoinsGathered);
		// A coin adds 350 to the score.
		Assert.Equal((int)(car.TravelledDistance + 350), car.Score);
		Assert.True(Playing("CoinSound"));
	}

	[Fact]
	public void TerrainLeapfrogsAheadSwitchingPiecesAndTheCameraFollows()
	{
		CarScript car = Race();
		NoTraffic();
		Run("wait 1");
		Transform camera = Camera.main.transform;
		// The camera holds x 30 and sits about 6 behind and 6 above the car.
		Assert.Equal(30, camera.position.x);
		Assert.Equal(car.transform.position.z - 6, camera.position.z, 0);
		Assert.Equal(car.transform.position.y + 6, camera.position.y, 0);
		// Moving the car 200 ahead each frame, from z 260 to 3260, makes the terrain pieces
		// leapfrog. At k = 15, pieces 1 and 3 end at 3000 and 3200, and pieces 2 and 4 at 3100 and
		// 3300.
		for (int k = 0; k <= 15; k++)
		{
			car.transform.position = new Vector3(30, 1, 260 + 200 * k);
			Run("wait 0.02");
		}
		Assert.Equal(200 + 14 * 200, Get<Transform>("Terrain1").position.z);
		Assert.Equal(200 + 15 * 200, Get<Transform>("Terrain3").position.z);
		Assert.Equal(0, Get<Transform>("Terrain3").position.x);
		Assert.Equal(300 + 14 * 200, Get<Transform>("Terrain2").position.z);
		Assert.Equal(new Vector3(0, 0, 300 + 15 * 200), Get<Transform>("Terrain4").position);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AFrontHitStopsTheCarSpinsTheOtherAndOpensResultsSixSecondsLater(bool tireSmokes)
	{
		// Runs once with tire smoke and once without; the crash must play out the same either way.
		CarScript car = Race(tireSmokes: tireSmokes);
		NoTraffic();
		Run("wait 3");
		CarPrefabScript hit = Place(Traffic[0], Lanes[1], 6);
		hit.Speed = 0;
		Run("wait 0.5");
		Assert.True(car.Crash);
		Assert.True(hit.Crash);
		Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, hit.rigidbody.constraints);
		Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, car.rigidbody.constraints);
		// After the hit the player's wheels brake with torque 45, and both cars may only rotate
		// about y.
		Assert.Equal(45, car.FrontLeftWheel.brakeTorque);
		Assert.True(Get<ParticleEmitter>("CrashSmoke").emit);
		Assert.True(Playing("CrashSound"));
		Run("wait 1");
		Assert.Equal(0, car.rigidbody.velocity.z);
		Assert.Equal(0, car.NumberOfCarsPassed);
		Run("wait 1.5");
		// Score and distance are saved within 2.5 s of the crash check, and Results opens 6 s
		// after it (1 + 1.5 + 3.5).
		Assert.Equal(car.Score, PlayerPrefs.GetInt("Score", -1));
		Assert.Equal(car.TravelledDistance, PlayerPrefs.GetFloat("TravelledDistance", -1));
		Run("wait 3.5");
		Assert.Equal("Results", Application.loadedLevelName);
	}

	[Fact]
	public void SlowBumpsOnlyHonkAndBarriersAlwaysEndTheRun()
	{
		CarScript car = Race();
		NoTraffic();
		CarPrefabScript slow = Place(Traffic[0], Lanes[1], 4.5f);
		// With this car 4.5 ahead at speed 450, the contact only sounds the horn: the player stays
		// behind, with no crash and no pass counted.
		slow.Speed = 450;
		Run("wait 5");
		Assert.False(car.Crash);
		Assert.True(Playing("HornSound"));
		Assert.True(car.transform.position.z < slow.transform.position.z);
		Assert.Equal(0, car.NumberOfCarsPassed);
		// Steering left past Lanes[0] into the barrier ends the run, with the car at x 25–26.
		Run("tilt -0.2", "wait 1");
		Assert.True(car.Crash);
		Assert.InRange(car.transform.position.x, 25, 26);
	}

	/// <summary>
	/// The rows give score, velocity, expected gap, interval and MaxSpeed. Gap and interval shrink
	/// as score grows, and MaxSpeed rises from 100 to 110. The only row at velocity 12 keeps score
	/// 0 but doubles the first row's gap and interval, 4 to 8 and 3 to 6.
	/// </summary>
	[Theory]
	[InlineData(0, 17, 4f, 3, 100)]
	[InlineData(0, 12, 8f, 6, 100)]
	[InlineData(5000, 17, 3.5f, 2, 105)]
	[InlineData(11000, 17, 3f, 2, 105)]
	[InlineData(24000, 17, 3f, 1, 110)]
	public void ScoreBandsSetSpacingIntervalAndMaxSpeedDoubledBelowSpeed90(int score, float velocity, float gap, int interval, float maxSpeed)
	{
		CarScript car = Race();
		car.TravelledDistance = score;
		car.rigidbody.velocity = new Vector3(0, 0, velocity);
		Run("wait 0.04");
		var manager = Get<CarPrefabManagerScript>("CarPrefabManager");
		Assert.Equal(gap, Field<float>(manager, "MinDistanceToOtherCar"));
		Assert.Equal(interval, Field<int>(manager, "ActivatingInterval"));
		Assert.Equal(maxSpeed, car.MaxSpeed);
	}

	[Fact]
	public void ScoreIsDistancePlus250ACarPlus350ACoin()
	{
		CarScript car = Race();
		NoTraffic();
		car.TravelledDistance = 400;
		car.NumberOfCarsPassed = 3;
		car.NumberOfCoinsGathered = 2;
		Run("wait 0.02");
		// 400 + 3 × 250 + 2 × 350 = 1850, shown on the HUD a frame later.
		Assert.Equal(1850, car.Score);
		Assert.Equal("1850", Text("Score"));
	}
}
