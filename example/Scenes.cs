using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part of the four levels, in build order: each builder makes the objects that level's
/// scripts look up, by the names they use, and sets their inspector fields. Textures are blank
/// placeholders with a name; prefabs stay inactive, out of play.
/// </summary>
public static class Scenes
{
	const float CarMass = 40, WheelRadius = 0.33f;

	// A new launch: a clean engine, the game's static flags at their first values, the saved prefs.
	public static void Launch(int width, int height, int seed, IDictionary<string, object> prefs = null, System.Action<string> report = null)
	{
		// Reset sets Reported to null and clears the prefs store, so the handler and the prefs are
		// added only after it.
		Host.Reset(seed);
		Host.Reported += report;
		Screen.width = width;
		Screen.height = height;
		// These statics live in the game's classes and survive Host.Reset; clearing them makes a
		// second Launch in the same process start as the first did.
		MainMenuScript.BannerInitAndCreated = false;
		MainMenuScript.InterstitialRequested = false;
		MainMenuScript.InterstitialCounter = 0;
		MainMenuScript.InterstitialShownInSelectCar = false;
		JukeBoxScript.instance = null;
		CarManagerScript.ChosenCar = null;
		CarManagerScript.Android = false;
		if (prefs != null)
			foreach (var pref in prefs) Host.Prefs[pref.Key] = pref.Value;
		// The order of registration gives the level indices 0 to 3 that Application.LoadLevel(int)
		// resolves to.
		Host.RegisterLevel("Main", MainScene);
		Host.RegisterLevel("SelectCar", SelectCar);
		Host.RegisterLevel("SceneGame", SceneGame);
		Host.RegisterLevel("Results", Results);
		// Main is built and awoken before any frame; Start waits for the first Frame.
		Host.LoadLevelNow("Main");
	}

	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	static Texture Tex(string name, int width = 64, int height = 64) { return new Texture(name, width, height); }

	static GUIText Text(string name, string text, float x, float y, int fontSize)
	{
		// Positions are screen fractions: at (0.1, 0.7) with font size 40 on 800x480, ScreenRect
		// gives a rect from x 80 and y 296 to 336, its top edge at the anchor.
		var t = Make(name, new Vector3(x, y, 0)).AddComponent<GUIText>();
		t.text = text;
		t.fontSize = fontSize;
		return t;
	}

	static GUITexture Button(string name, Texture texture, float x, float y, float size)
	{
		var t = Make(name, new Vector3(x, y, 0)).AddComponent<GUITexture>();
		t.texture = texture;
		// The inset starts at the anchor, so a size-64 button at (0.85, 0.05) on 800x480 covers x
		// 680 to 744 and y 24 to 88, centre (712, 56).
		t.pixelInset = new Rect(0, 0, size, size);
		return t;
	}

	static T Part<T>(string name, Transform parent, Vector3 offset) where T : Component
	{
		// The child is created under the parent and placed at the parent's position plus the
		// offset.
		return Make(name, parent.position + offset, parent).AddComponent<T>();
	}

	static void Camera(Vector3 position)
	{
		Make("Main Camera", position).AddComponent<UnityEngine.Camera>();
	}

	static void MainScene()
	{
		var jukeBox = new GameObject("JukeBox");
		jukeBox.AddComponent<AudioSource>();
		Camera(new Vector3(0, 1, -10));
		var menu = new GameObject("MainMenu").AddComponent<MainMenuScript>();
		menu.JukeBox = jukeBox.AddComponent<JukeBoxScript>();
		menu.GUITextPlayButton = Text("Play", "Play", 0.1f, 0.7f, 40);
		menu.GUITextCreditsButton = Text("Credits", "Credits", 0.1f, 0.55f, 40);
		menu.GUITextQuitButton = Text("Quit", "Quit", 0.1f, 0.4f, 40);
		menu.MusicOnTexture = Tex("music_on");
		menu.MusicOffTexture = Tex("music_off");
		// The button starts with the same texture instance as MusicOnTexture.
		menu.GUITextureMusicButton = Button("MusicButton", menu.MusicOnTexture, 0.85f, 0.05f, 64);
		menu.GUITextureRateButton = Button("RateButton", Tex("rate"), 0.7f, 0.05f, 64);
		// Default skins: every style has font size 0 and zero padding.
		menu.MySkin = new GUISkin();
		menu.SkinCookieWindow = new GUISkin();
		menu.SkinCookieWindowDetailsButton = new GUISkin();
		menu.SkinCookieWindowOkButton = new GUISkin();
	}

	static void SelectCar()
	{
		Camera(new Vector3(0, 1.5f, -6));
		var select = new GameObject("SelectCar").AddComponent<SelectCarScript>();
		select.Charger = Make("Charger", new Vector3(0, 0, 0));
		select.Salamander = Make("Salamander", new Vector3(10, 0, 0));
		select.Challenger = Make("Challenger", new Vector3(20, 0, 0));
		foreach (GameObject car in new[] { select.Charger, select.Salamander, select.Challenger })
			car.AddComponent<RotateCarScript>();
		// Each assignment inside the list stores the same GUIText in its field and in the list,
		// while the headers are reachable only through the list.
		select.ListOfGUITextObjects = new List<GUIText> {
			Text("BestScoreHeader", "Best score", 0.05f, 0.95f, 24),
			(select.GUITextValuePoints = Text("BestScore", "", 0.35f, 0.95f, 24)),
			Text("UnlockByHeader", "Unlock by", 0.05f, 0.85f, 24),
			(select.GUITextValueUnlockBy = Text("UnlockBy", "", 0.35f, 0.85f, 24)),
			(select.GUITextButtonPlay = Text("Play", "Play", 0.75f, 0.2f, 40)),
			(select.GUITextButtonBack = Text("Back", "Back", 0.05f, 0.2f, 40)),
		};
		select.LockTexture = Tex("lock");
		select.UnLockTexture = Tex("unlock");
		select.ListOfGUITextureObjects = new List<GUITexture> {
			(select.GUITextureLock = Button("Lock", select.LockTexture, 0.45f, 0.45f, 64)),
			(select.GUITextureButtonArrowLeft = Button("ArrowLeft", Tex("arrow_left"), 0.05f, 0.45f, 64)),
			(select.GUITextureButtonArrowRight = Button("ArrowRight", Tex("arrow_right"), 0.85f, 0.45f, 64)),
		};
		select.LoadingScreen = Tex("loading", 256, 128);
	}

	static void SceneGame()
	{
		// The player cars assigned below exist by the time CarManagerScript.Awake runs, which
		// activates only the one named by the ChosenCar pref, Charger by default.
		var manager = new GameObject("CarManager").AddComponent<CarManagerScript>();
		GUIText bestHeader = Text("BestScoreHeader", "Best", 0.02f, 0.98f, 20);
		GUIText speedHeader = Text("SpeedHeader", "Speed", 0.3f, 0.98f, 20);
		GUIText scoreHeader = Text("ScoreHeader", "Score", 0.55f, 0.98f, 20);
		GUIText best = Text("BestScore", "", 0.02f, 0.92f, 30);
		GUIText speed = Text("Speed", "", 0.3f, 0.92f, 30);
		GUIText score = Text("Score", "", 0.55f, 0.92f, 30);
		Texture musicOn = Tex("music_on"), musicOff = Tex("music_off"), sfxOn = Tex("sfx_on"), sfxOff = Tex("sfx_off");
		GUITexture music = Button("MusicButton", musicOn, 0.76f, 0.85f, 48);
		GUITexture sfx = Button("SFXButton", sfxOn, 0.84f, 0.85f, 48);
		GUITexture back = Button("BackButton", Tex("back"), 0.92f, 0.85f, 48);
		GUITexture brake = Button("BrakeButton", Tex("brake"), 0.02f, 0.05f, 64);
		GUITexture gas = Button("GasButton", Tex("gas"), 0.85f, 0.05f, 64);
		GUITexture left = Button("LeftButton", Tex("left"), 0.2f, 0.05f, 64);
		GUITexture right = Button("RightButton", Tex("right"), 0.3f, 0.05f, 64);
		// Inactive pads are left out of Host.Objects, so neither Show nor a tap by name finds them
		// until a script activates them.
		foreach (GUITexture pad in new[] { brake, gas, left, right })
			pad.gameObject.SetActive(false);
		manager.Challenger = PlayerCar("Challenger");
		manager.Charger = PlayerCar("Charger");
		manager.Salamander = PlayerCar("Salamander");
		// All three cars share one set of HUD texts and buttons, so whichever car is active drives
		// the same screen elements.
		foreach (GameObject car in new[] { manager.Challenger, manager.Charger, manager.Salamander })
		{
			CarScript script = car.GetComponent<CarScript>();
			script.GUITextHeaderBestScore = bestHeader;
			script.GUITextHeaderCurrentSpeed = speedHeader;
			script.GUITextHeaderScore = scoreHeader;
			script.GUITextValueBestScore = best;
			script.GUITextValueCurrentSpeed = speed;
			script.GUITextValueScore = score;
			script.MusicOnTexture = musicOn;
			script.MusicOffTexture = musicOff;
			script.SFXOnTexture = sfxOn;
			script.SFXOffTexture = sfxOff;
			script.GUITextureMusicButton = music;
			script.GUITextureSFXButton = sfx;
			script.GUITextureBackButton = back;
			script.GUITextureBrakeButton = brake;
			script.GUITextureGasButton = gas;
			script.GUITextureLeftButton = left;
			script.GUITextureRightButton = right;
		}

		// The camera starts above and behind the player cars' start at (30, 1, 0).
		var camera = Make("Main Camera", new Vector3(30, 7, -6));
		camera.AddComponent<UnityEngine.Camera>();
		camera.AddComponent<SmoothFollowScript>();

		var traffic = new GameObject("CarPrefabManager").AddComponent<CarPrefabManagerScript>();
		traffic.Crusier = TrafficCar("Crusier");
		traffic.Crusier2 = TrafficCar("Crusier2");
		traffic.Lightning = TrafficCar("Lightning");
		traffic.Lightning2 = TrafficCar("Lightning2");
		traffic.Lightning3 = TrafficCar("Lightning3");
		traffic.Panther = TrafficCar("Panther");
		traffic.Raptor = TrafficCar("Raptor");
		traffic.Limo = TrafficCar("Limo");
		traffic.Thunderbolt = TrafficCar("Thunderbolt");

		var coins = new GameObject("CoinManager").AddComponent<CoinManagerScript>();
		coins.Coin = Make("Coin", new Vector3(0, 1, 0));
		coins.Coin.AddComponent<Rigidbody>();
		coins.Coin.AddComponent<CoinScript>();
		coins.Coin.SetActive(false);
		coins.CoinPickupAudioSource = Part<AudioSource>("CoinSound", coins.transform, Vector3.zero);

		var terrain = new GameObject("TerrainManager").AddComponent<TerrainManagerScript>();
		terrain.Terrain1 = Make("Terrain1", new Vector3(0, 0, 0));
		terrain.Terrain2 = Make("Terrain2", new Vector3(0, 0, 100));
		terrain.Terrain3 = Make("Terrain3", new Vector3(-1000, 0, 0));
		terrain.Terrain4 = Make("Terrain4", new Vector3(-2000, 0, 0));
		terrain.Terrain5 = Make("Terrain5", new Vector3(-3000, 0, 0));

		// The two barriers stand at x 24 and 36, either side of the cars' x 30; each box is 100000
		// long centred at z 49000, so it spans z -1000 to 99000.
		foreach (var (name, x) in new[] { ("BarrierLeft", 24f), ("BarrierRight", 36f) })
			Make(name, new Vector3(x, 1, 49000)).AddComponent<BoxCollider>().size = new Vector3(1, 2, 100000);
	}

	static GameObject PlayerCar(string name)
	{
		var car = Make(name, new Vector3(30, 1, 0));
		var body = car.AddComponent<Rigidbody>();
		body.mass = CarMass;
		body.constraints = RigidbodyConstraints.FreezeRotation;
		car.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.2f, 4.2f);
		var script = car.AddComponent<CarScript>();
		script.TireSmokesOn = true;
		// Wheels sit 0.5 below the body centre, 0.8 to either side and 1.4 ahead or behind, all
		// with WheelRadius.
		WheelCollider Wheel(string wheel, float x, float z)
		{
			var w = Part<WheelCollider>(wheel, car.transform, new Vector3(x, -0.5f, z));
			w.radius = WheelRadius;
			return w;
		}
		script.FrontLeftWheel = Wheel("FrontLeftWheel", -0.8f, 1.4f);
		script.FrontRightWheel = Wheel("FrontRightWheel", 0.8f, 1.4f);
		script.RearLeftWheel = Wheel("RearLeftWheel", -0.8f, -1.4f);
		script.RearRightWheel = Wheel("RearRightWheel", 0.8f, -1.4f);
		Make("CameraTarget", car.transform.position, car.transform);
		// The emitters start with emit false; Show lists one as smoke, named with its car, only
		// while a script has set emit.
		Part<ParticleEmitter>("FLBrakePE", car.transform, new Vector3(-0.8f, -0.8f, 1.4f));
		Part<ParticleEmitter>("FRBrakePE", car.transform, new Vector3(0.8f, -0.8f, 1.4f));
		Part<ParticleEmitter>("CrashSmoke", car.transform, new Vector3(0, 0, 2));
		script.BackLightLeft = BackLight("BackLightLeft", car.transform, -0.7f);
		script.BackLightRight = BackLight("BackLightRight", car.transform, 0.7f);
		script.EngineAudioSource = Part<AudioSource>("EngineSound", car.transform, Vector3.zero);
		script.CrashAudioSource = Part<AudioSource>("CrashSound", car.transform, Vector3.zero);
		script.BrakingAudioSource = Part<AudioSource>("BrakingSound", car.transform, Vector3.zero);
		script.Horn1AudioSource = Part<AudioSource>("HornSound", car.transform, Vector3.zero);
		script.BrakingShortAudioSource = Part<AudioSource>("BrakingShortSound", car.transform, Vector3.zero);
		// The car stays inactive, and so unawoken, until CarManagerScript.Awake activates the
		// chosen one.
		car.SetActive(false);
		return car;
	}

	static Renderer BackLight(string name, Transform car, float x)
	{
		var light = Part<Renderer>(name, car, new Vector3(x, 0, -2.1f));
		// A dim red; Show prints both back lights' colours through Lights.
		light.material.color = new Color(0.2f, 0, 0);
		return light;
	}

	static GameObject TrafficCar(string name)
	{
		var car = Make(name, new Vector3(0, 1, 0));
		car.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		var box = car.AddComponent<BoxCollider>();
		// Raising the centre by 0.5 makes the unit-high box span from the car's pivot up to 1
		// above it.
		box.center = new Vector3(0, 0.5f, 0);
		box.size = new Vector3(1.8f, 1, 4);
		var script = car.AddComponent<CarPrefabScript>();
		script.BackLightLeft = BackLight("BackLightLeft", car.transform, -0.7f);
		script.BackLightRight = BackLight("BackLightRight", car.transform, 0.7f);
		// The traffic template stays inactive at the origin.
		car.SetActive(false);
		return car;
	}

	static void Results()
	{
		Camera(new Vector3(0, 1, -10));
		var results = new GameObject("Results").AddComponent<ResultsScript>();
		results.ListOfGUITextObjects = new List<GUIText> {
			Text("CarsPassedHeader", "Cars passed", 0.1f, 0.85f, 30),
			(results.GUITextValueCarsPassed = Text("CarsPassed", "", 0.55f, 0.85f, 30)),
			Text("DistanceHeader", "Distance", 0.1f, 0.75f, 30),
			(results.GUITextValueDistance = Text("Distance", "", 0.55f, 0.75f, 30)),
			Text("CoinsHeader", "Coins", 0.1f, 0.65f, 30),
			(results.GUITextValueCoins = Text("Coins", "", 0.55f, 0.65f, 30)),
			Text("ScoreHeader", "Score", 0.1f, 0.55f, 30),
			(results.GUITextValueScore = Text("Score", "", 0.55f, 0.55f, 30)),
			Text("BestScoreHeader", "Best score", 0.1f, 0.45f, 30),
			(results.GUITextValueBestScore = Text("BestScore", "", 0.55f, 0.45f, 30)),
			(results.GUITextButtonRetry = Text("Retry", "Retry", 0.75f, 0.15f, 40)),
			(results.GUITextButtonBack = Text("Back", "Back", 0.05f, 0.15f, 40)),
		};
		// A default skin, whose styles all have font size 0.
		results.MySkin = new GUISkin();
		results.LoadingScreen = Tex("loading", 256, 128);
	}
}
