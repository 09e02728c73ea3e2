/*
 * Drives a wheel-collider car along a three-lane road and keeps a HUD showing speed, score and
 * best score. Awake reads the music and SFX preferences, shrinks the HUD on a 480x320 screen and
 * finds the particle emitters; Start puts the car in the middle lane and tunes torque, braking and
 * friction for the chosen car. Each Update derives speed from front-left wheel rpm, sets engine
 * pitch through ShiftGears, turns touches into the Down flag and adds up distance and score.
 * FixedUpdate turns Down, tilt or input axes into motor, brake, steering, sideways impulses and
 * suspension tilt. OnCollisionEnter sets Crash, which FixedUpdate handles once by braking and
 * starting EndGame; EndGame saves the run to PlayerPrefs and loads the Results scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable] 
public class CarScript : MonoBehaviour
{
	/// <summary>
	/// Front wheels steer and brake, and rear wheels get motor torque and brake. FrontLeftWheel.rpm
	/// alone feeds CurrentSpeed, and the two front wheels feed EngineRPM.
	/// </summary>
	public WheelCollider FrontLeftWheel, FrontRightWheel;
	public WheelCollider RearLeftWheel, RearRightWheel;

	/// <summary>
	/// Header texts are only resized for small screens, while the value texts are rewritten at run
	/// time.
	/// </summary>
	public GUIText GUITextHeaderBestScore;
	public GUIText GUITextHeaderCurrentSpeed;
	public GUIText GUITextHeaderScore;
	public GUIText GUITextValueBestScore;
	public GUIText GUITextValueCurrentSpeed;
	public GUIText GUITextValueScore;
	
	float CenterOfMass;
	/// <summary>
	/// Recomputed and rounded to a whole number in every Update, then read by FixedUpdate to choose
	/// between braking and driving.
	/// </summary>
	public float CurrentSpeed;
	bool IsBraking;
	/// <summary>
	/// Assigned only when ChosenCar matches one of the three names in Start; otherwise the
	/// inspector value stays and is used as the divisor in the brake formula.
	/// </summary>
	public float MaxSpeed;
	float TurningAmountProcent;
	float TurningAmount;
	float EngineTorque;
	float MaxBrakeTorque;
	float SideWaysImpulseForce;
	/// <summary>
	/// Lane x positions; only index 1, the middle lane, is read, to place the car in Start.
	/// </summary>
	List<float> ListOfLanes = new List<float>();
	
	/// <summary>
	/// Chooses which control branch FixedUpdate runs and whether Update polls touches.
	/// </summary>
	public bool Android;
	public GUITexture GUITextureBrakeButton;
	public GUITexture GUITextureGasButton;
	public GUITexture GUITextureLeftButton;
	public GUITexture GUITextureRightButton;
	/// <summary>
	/// On Android these are cleared in every Update, Down is set from touches, and FixedUpdate sets
	/// Left or Right from device tilt.
	/// </summary>
	bool Up;
	bool Down;
	bool Left;
	bool Right;
	
	/// <summary>
	/// FLBrakePE and FRBrakePE are looked up only when this is set and stay null otherwise, so
	/// every use of them is guarded by this flag.
	/// </summary>
	public bool TireSmokesOn;
	ParticleEmitter FLBrakePE;
	ParticleEmitter FRBrakePE;
	ParticleEmitter CrashSmoke;
	
	public AudioSource EngineAudioSource;
	public AudioSource CrashAudioSource;
	public AudioSource BrakingAudioSource;
	public AudioSource Horn1AudioSource;
	public AudioSource BrakingShortAudioSource;
	
	/// <summary>
	/// These latch the last non-zero Horizontal axis direction and stay set after the axis returns
	/// to zero.
	/// </summary>
	bool IsLefting;
	bool IsRighting;
	
	/// <summary>
	/// Ratios run from highest to lowest, an order that ShiftGears depends on when it searches
	/// upward for higher gears and downward for lower ones.
	/// </summary>
	public float[] GearRatio;
	public int CurrentGear;
	public float MaxEngineRPM;
	public float MinEngineRPM;
	public float EngineRPM;
	
	public GUITexture GUITextureMusicButton;
	public Texture MusicOnTexture;
	public Texture MusicOffTexture;
	int MusicOn;
	/// <summary>
	/// Debounce flags, so a held touch on a button toggles it only once.
	/// </summary>
	bool GUITextureMusicButtonStillPressed;
	
	public GUITexture GUITextureSFXButton;
	public Texture SFXOnTexture;
	public Texture SFXOffTexture;
	bool GUITextureSFXButtonStillPressed;
	
	public GUITexture GUITextureBackButton;
	
	public Renderer BackLightLeft;
	public Renderer BackLightRight;
	
	/// <summary>
	/// The speed text turns red above this value.
	/// </summary>
	public int SpeedRedLimit;
	public int NumberOfCarsPassedClose;
	public int NumberOfCarsPassed;
	public int NumberOfCoinsGathered;
	public float NumberOfSecondsInRedZoneCurrent;
	public float NumberOfSecondsInRedZoneWhole;
	public float AverageSpeed;
	public int Level;
	public float TravelledDistance;
	public int PointsFromCarsPassed;
	int TravelledDistancePrevious;
	int PointsPrevious;
	/// <summary>
	/// Set by OnCollisionEnter; FixedUpdate acts on it once, guarded by
	/// CrashBlockExecutedAlreadyOnce.
	/// </summary>
	public bool Crash;
	int BestScore;
	
	SmoothFollowScript CameraScriptHandle;
	/// <summary>
	/// Stays false until the first frame with no touches, so a touch still held from the previous
	/// scene does not brake.
	/// </summary>
	public bool CalledFirstTime;
	/// <summary>
	/// The speed text is rewritten only when the rounded speed changes.
	/// </summary>
	public float SpeedPrevious;
	
	float TimeWhenSpeedCrossedRedLimit;
	float TimeWhereSpeedWasAboveRedLimit;
	/// <summary>
	/// Tracks the red-zone state so the text colour is set only on transitions, not in every frame.
	/// </summary>
	bool SpeedIsInRedZone;
	public int Score;
	
	public void Awake()
	{
		Android = CarManagerScript.Android;
		// After this line Android is always true, whatever CarManagerScript holds, so FixedUpdate
		// takes the touch-and-tilt branch.
		Android = true;
		
		// Only this exact resolution is scaled; all other sizes keep their layout.
		if(Screen.width == 480 && Screen.height == 320)
		{
			ScaleLayoutGUITextsForSmallScreen();
			ScaleLayoutGUITexturesForSmallScreen();
		}
		
		AdMobAndroid.requestInterstital(MainMenuScript.IdInterstitial);
		
		// A missing "MusicOn" key reads as 1, so music counts as on by default; the same default
		// is used for "SFX".
		if(PlayerPrefs.GetInt("MusicOn", 1) != 0)
		{
			GUITextureMusicButton.texture = MusicOnTexture;
			// The jukebox is played only when its instance exists.
			if(Android)
				if(JukeBoxScript.instance != null) JukeBoxScript.instance.Play();	
		}
		else GUITextureMusicButton.texture = MusicOffTexture;
		
		if(PlayerPrefs.GetInt("SFX", 1) != 0) GUITextureSFXButton.texture = SFXOnTexture;
		else GUITextureSFXButton.texture = SFXOffTexture;
		
		if(TireSmokesOn)
		{
		 	// GameObject.Find matches by exact name, so these objects must exist in the scene or
		 	// the property access fails.
		 	FLBrakePE = GameObject.Find("FLBrakePE").particleEmitter;
			FRBrakePE = GameObject.Find("FRBrakePE").particleEmitter;
		}
		
		CrashSmoke = GameObject.Find("CrashSmoke").particleEmitter;
		
		// Shows the value stored under "BestScoreDesert", or 0 if the key is missing; this class
		// never writes that key.
		GUITextValueBestScore.text = PlayerPrefs.GetInt("BestScoreDesert", 0).ToString();
	}
	
	float KaannoksenMaksimiKulma;
	float LerpinKaantymisKerroin;

	float BrakingStopVelocity;
	float SuspensionLower;
	float SuspensionHigher;
	bool BrakingColorSet;
	
	public void Start()
	{
		// Lanes are 3.7 units apart; the car starts at x 30.0, y 1, z 0.
		ListOfLanes.Add(26.3f);
		ListOfLanes.Add(30.0f);
		ListOfLanes.Add(33.7f);
		transform.position = new Vector3(ListOfLanes[1],1,0);
		
		// The main camera must carry a SmoothFollowScript and the scene must contain a
		// CameraTarget object.
		CameraScriptHandle = (SmoothFollowScript) Camera.main.GetComponent(typeof(SmoothFollowScript));
		CameraScriptHandle.Target = GameObject.Find("CameraTarget").transform;
		
		// ShiftGears uses these limits to decide when to change gear.
		MaxEngineRPM = 1450;
		MinEngineRPM = 1000;
		EngineRPM = 0;
		CurrentGear = 0;
		GearRatio = new float[] { 4.5f, 3.8f, 3.0f, 2.45f };
		
		SpeedRedLimit = 100;
		
		// ChosenCar is compared by exact string. Challenger gets torque 300, brake 100, impulse
		// 300 and stiffness 3; Charger gets 100, 90, 150 and 1; Salamander gets 200, 95, 200 and
		// 2.
		if(CarManagerScript.ChosenCar == "Challenger")
		{
			CenterOfMass = 0;
			transform.rigidbody.centerOfMass = new Vector3(0, CenterOfMass, 0);
			// An initial 10 along z starts the car moving forward without waiting for motor
			// torque.
			transform.rigidbody.velocity = new Vector3(0, 0, 10);
			
			MaxSpeed = 100;
			TurningAmountProcent = 1.0f;
			TurningAmount = 15;
			EngineTorque = 300;
			MaxBrakeTorque = 100;
			SideWaysImpulseForce = 300;
			
			// WheelFrictionCurve is a struct, so the copy must be assigned back to the wheel or
			// the new stiffness is lost.
			WheelFrictionCurve FrontLeftFriction = FrontLeftWheel.sidewaysFriction;
			FrontLeftFriction.stiffness = 3;
			FrontLeftWheel.sidewaysFriction = FrontLeftFriction;

			WheelFrictionCurve FrontRightFriction = FrontRightWheel.sidewaysFriction;
			FrontRightFriction.stiffness = 3;
			FrontRightWheel.sidewaysFriction = FrontRightFriction;
			
			WheelFrictionCurve RearLeftFriction = RearLeftWheel.sidewaysFriction;
			RearLeftFriction.stiffness = 3;
			RearLeftWheel.sidewaysFriction = RearLeftFriction;

			WheelFrictionCurve RearRightFriction = RearRightWheel.sidewaysFriction;
			RearRightFriction.stiffness = 3;
			RearRightWheel.sidewaysFriction = RearRightFriction;
		}
		else if(CarManagerScript.ChosenCar == "Charger")
		{
			CenterOfMass = 0;
			transform.rigidbody.centerOfMass = new Vector3(0, CenterOfMass, 0);
			transform.rigidbody.velocity = new Vector3(0, 0, 10);
			
			MaxSpeed = 100;
			TurningAmountProcent = 1.0f;
			TurningAmount = 15;
			EngineTorque = 100;
			MaxBrakeTorque = 90;
			SideWaysImpulseForce = 150;
			
			WheelFrictionCurve FrontLeftFriction = FrontLeftWheel.sidewaysFriction;
			FrontLeftFriction.stiffness = 1;
			FrontLeftWheel.sidewaysFriction = FrontLeftFriction;

			WheelFrictionCurve FrontRightFriction = FrontRightWheel.sidewaysFriction;
			FrontRightFriction.stiffness = 1;
			FrontRightWheel.sidewaysFriction = FrontRightFriction;
			
			WheelFrictionCurve RearLeftFriction = RearLeftWheel.sidewaysFriction;
			RearLeftFriction.stiffness = 1;
			RearLeftWheel.sidewaysFriction = RearLeftFriction;

			WheelFrictionCurve RearRightFriction = RearRightWheel.sidewaysFriction;
			RearRightFriction.stiffness = 1;
			RearRightWheel.sidewaysFriction = RearRightFriction;
		}
		else if(CarManagerScript.ChosenCar == "Salamander")
		{
			CenterOfMass = 0;
			transform.rigidbody.centerOfMass = new Vector3(0, CenterOfMass, 0);
			transform.rigidbody.velocity = new Vector3(0, 0, 10);
	
			MaxSpeed = 100;
			TurningAmountProcent = 1.0f;
			TurningAmount = 15;
			EngineTorque = 200;
			MaxBrakeTorque = 95;
			SideWaysImpulseForce = 200;
			
			WheelFrictionCurve FrontLeftFriction = FrontLeftWheel.sidewaysFriction;
			FrontLeftFriction.stiffness = 2;
			FrontLeftWheel.sidewaysFriction = FrontLeftFriction;

			WheelFrictionCurve FrontRightFriction = FrontRightWheel.sidewaysFriction;
			FrontRightFriction.stiffness = 2;
			FrontRightWheel.sidewaysFriction = FrontRightFriction;
			
			WheelFrictionCurve RearLeftFriction = RearLeftWheel.sidewaysFriction;
			RearLeftFriction.stiffness = 2;
			RearLeftWheel.sidewaysFriction = RearLeftFriction;

			WheelFrictionCurve RearRightFriction = RearRightWheel.sidewaysFriction;
			RearRightFriction.stiffness = 2;
			RearRightWheel.sidewaysFriction = RearRightFriction;
		}
		
		// These are set for every car, whichever branch above ran.
		KaannoksenMaksimiKulma = 15;
		LerpinKaantymisKerroin = 10;
		// Brake torque is released whenever forward z velocity drops below this value, so braking
		// never brings the car to a stop.
		BrakingStopVelocity = 8;
		// While braking, the front suspension drops to 0.16 and the rear rises to 0.24, against
		// 0.2 when driving.
		SuspensionLower = 0.16f;
		SuspensionHigher = 0.24f;
	}
	
	/// <summary>
	/// Shrink factor for small screens; a font size of 30 becomes (int)19.5, which is 19.
	/// </summary>
	float ScaleRatio = 0.65f;
	
	public void Update()
	{
		// 2πr times rpm gives the distance per minute, times 60 gives it per hour, and /1000
		// scales it; the result is then multiplied by 1.6. For r 0.4 and rpm 500 this gives
		// 2.513*500*60/1000 = 75.4, times 1.6 = 120.6, rounded to 121. Negative rpm gives a
		// negative speed.
		CurrentSpeed = 2*Mathf.PI*FrontLeftWheel.radius*FrontLeftWheel.rpm*60/1000 * 1.6f;
		CurrentSpeed = Mathf.Round(CurrentSpeed);
		
		// The SFX preference is read in every frame, so toggling it starts or stops the engine
		// sound at once.
		if(EngineAudioSource != null)
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
			{
				if(!EngineAudioSource.isPlaying) EngineAudioSource.Play();
				
				// EngineRPM is the average front rpm times the current ratio; ShiftGears may then
				// change the gear used in the next frame.
				EngineRPM = ((FrontLeftWheel.rpm + FrontRightWheel.rpm)/2)*GearRatio[CurrentGear];
				ShiftGears();
				
				// Pitch is |RPM/1450| + 0.1, so 725 RPM gives 0.6, and any RPM at or above 1450 is
				// clamped to 1.1.
				EngineAudioSource.pitch = Mathf.Abs(EngineRPM/MaxEngineRPM) + 0.1f;
				
				if(EngineAudioSource.pitch > 1.1f)
					EngineAudioSource.pitch = 1.1f;
			}
			else if(EngineAudioSource.isPlaying && PlayerPrefs.GetInt("SFX", 1) == 0)
				EngineAudioSource.Stop();
		
		if(Android)
		{
			// All four flags are cleared in each frame; this loop only ever sets Down back to
			// true.
			Up = false;
			Down = false;
			Left = false;
			Right = false;
			
			foreach(Touch TouchObject in Input.touches)
			{
				//music button
				if(GUITextureMusicButton.HitTest(TouchObject.position))
				{
					// The toggle fires only on the first frame of a touch; the flag is cleared
					// when a single touch lies elsewhere or when no touches remain.
					if(!GUITextureMusicButtonStillPressed)
					{
						GUITextureMusicButtonStillPressed = true;
						ChangeGUITextureMusicButton();
					}
				}
				
				else if(Input.touchCount == 1) GUITextureMusicButtonStillPressed = false;
	
			
		
				//back button
				if(GUITextureBackButton.HitTest(TouchObject.position))
					Application.LoadLevel("SelectCar");
				
				//sfx button
				if(GUITextureSFXButton.HitTest(TouchObject.position))
				{
					if(!GUITextureSFXButtonStillPressed)
					{
						GUITextureSFXButtonStillPressed = true;
						StartCoroutine(ChangeGUITextureSFXButton());
					}
				}
				
				else if(Input.touchCount == 1) GUITextureSFXButtonStillPressed = false;
				
				// Once CalledFirstTime is set, any touch in the lower three quarters of the screen
				// brakes.
				if(!CalledFirstTime) Down = false;
				else if(TouchObject.position.y < (0.75f*Screen.height)) Down = true;
			}
			// With no touches, the first-run gate opens and both button debounces reset.
			if(Input.touchCount == 0)
			{
				if(!CalledFirstTime)
					CalledFirstTime = true;
				GUITextureMusicButtonStillPressed = false;
				GUITextureSFXButtonStillPressed = false;
			}
		}
		
		// Distance grows by speed*dt/10, so one second at 100 adds 10.
		TravelledDistance += CurrentSpeed*Time.deltaTime/10;
		
		if(SpeedPrevious != CurrentSpeed)
		{	
			GUITextValueCurrentSpeed.text = CurrentSpeed.ToString();
			SpeedPrevious = CurrentSpeed;
		}
		
		// The colour changes only when the speed crosses the limit; speed exactly at 100 counts as
		// outside the red zone.
		if(CurrentSpeed > SpeedRedLimit)
		{
			if(!SpeedIsInRedZone)
			{
				SpeedIsInRedZone = true;
				GUITextValueCurrentSpeed.material.color = Color.red;
			}	
		}
		else
		{
			if(SpeedIsInRedZone)
			{
				SpeedIsInRedZone = false;
				GUITextValueCurrentSpeed.material.color = Color.white;
			}	
		}
		
		// For example, 500 distance, 4 cars and 2 coins give 500 + 1000 + 700 = 2200; the cast
		// truncates any fraction of distance.
		Score = (int) (TravelledDistance + NumberOfCarsPassed*250 + NumberOfCoinsGathered*350);
		GUITextValueScore.text = Score.ToString("F0");
	}
	
	bool CrashBlockExecutedAlreadyOnce;
	
	/// <summary>
	/// Started once from the crash block in FixedUpdate. It switches the camera to look at its
	/// target, swaps the brake sounds, waits 2 s, releases the brakes, stores the run, then waits 4
	/// s more before loading Results, 6 s in all.
	/// </summary>
	public IEnumerator EndGame()
	{
		CameraScriptHandle.LookAtTarget = true;
		
		// The looping brake sound is stopped and the short one is played in its place.
		if(BrakingAudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && BrakingAudioSource.isPlaying) BrakingAudioSource.Stop();
		if(BrakingShortAudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && !BrakingShortAudioSource.isPlaying) BrakingShortAudioSource.Play();
		
		yield return new WaitForSeconds(2);
		
		// Releases the 45 crash brake torque set by FixedUpdate, so the wreck can keep rolling.
		FrontLeftWheel. brakeTorque = 0;
		FrontRightWheel.brakeTorque = 0;
		RearLeftWheel.  brakeTorque = 0;
		RearRightWheel. brakeTorque = 0;
		
		// These keys hold the run's totals; the best-score key is not updated here.
		PlayerPrefs.SetInt("CarsPassed", NumberOfCarsPassed);
		PlayerPrefs.SetFloat("TravelledDistance", TravelledDistance);
		PlayerPrefs.SetInt("Coins", NumberOfCoinsGathered);
		PlayerPrefs.SetInt("Score", Score);
		
		yield return new WaitForSeconds(4);
		 
		Application.LoadLevel("Results");
	}
	
	/// <summary>
	/// Brake smoke and the brake sound need forward z velocity above 12; a hit from ahead counts as
	/// a crash only above a relative speed of 5.
	/// </summary>
	float BrakingDustVelocityLimit = 12.0f;
	float CollisionImpactLimit = 5.0f;
	
	public void FixedUpdate()
	{
		if(Android)
		{
			// Runs only once per crash: it zeroes motor and steering, brakes all four wheels at
			// 45, shows red lights, stops the smoke and starts EndGame.
			if(Crash) //CrashBlock:
			{
				if(!CrashBlockExecutedAlreadyOnce)
				{
					CrashBlockExecutedAlreadyOnce = true;
					
					RearLeftWheel. motorTorque = 0;
					RearRightWheel.motorTorque = 0;
					FrontLeftWheel. steerAngle = 0;
					FrontRightWheel.steerAngle = 0;
					
					float CrashBrakeTorque = 45;
					FrontLeftWheel. brakeTorque = CrashBrakeTorque;
					FrontRightWheel.brakeTorque = CrashBrakeTorque;
					RearLeftWheel.  brakeTorque = CrashBrakeTorque;
					RearRightWheel. brakeTorque = CrashBrakeTorque;
					
					if(!BrakingColorSet) // set back light color2 = red
					{
						BackLightLeft. material.SetColor("_Color", Color.red);
						BackLightRight.material.SetColor("_Color", Color.red);
						BrakingColorSet = true;
					}
					
					// These emitters are only assigned when TireSmokesOn is set.
					if(TireSmokesOn)
					{
						FLBrakePE.emit = false;
						FRBrakePE.emit = false;
					}

					StartCoroutine(EndGame());
				}	
			}
			else 
			{
				// Recomputed in every physics step from the Down flag set in Update.
				IsBraking = false;
		
				// With no brake touch all brakes are released; with a touch, braking applies only
				// while speed is positive.
				if(!Down) 
				{
					FrontLeftWheel. brakeTorque = 0;
					FrontRightWheel.brakeTorque = 0;
					RearLeftWheel.  brakeTorque = 0;
					RearRightWheel. brakeTorque = 0;
				}
				else if(CurrentSpeed > 0) IsBraking = true; 
				else IsBraking = false;
					
				if(IsBraking)
				{
					if(!BrakingColorSet) // set back light color2 = red
					{
						BackLightLeft. material.SetColor("_Color", Color.red);
						BackLightRight.material.SetColor("_Color", Color.red);
						BrakingColorSet = true;
					}
					
					// Torque scales with the square of the speed fraction: with MaxBrakeTorque
					// 100, speed 50 of 100 gives 100*0.25 = 25, and full speed gives 100.
					FrontLeftWheel. brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					FrontRightWheel.brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					RearLeftWheel.  brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					RearRightWheel. brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					
					RearLeftWheel. motorTorque = 0;
					RearRightWheel.motorTorque = 0;
					
					// Overrides the torque set just above, releasing the brakes at low speed.
					if(rigidbody.velocity.z < BrakingStopVelocity)
					{
						FrontLeftWheel. brakeTorque = 0;
						FrontRightWheel.brakeTorque = 0;
						RearLeftWheel.  brakeTorque = 0;
						RearRightWheel. brakeTorque = 0;
					}
					
					// Front dips and rear rises while braking.
					FrontLeftWheel. suspensionDistance = SuspensionLower;
					FrontRightWheel.suspensionDistance = SuspensionLower;
					 RearLeftWheel. suspensionDistance = SuspensionHigher;
					 RearRightWheel.suspensionDistance = SuspensionHigher;
				}
				else if(!IsBraking)
				{
					// BrakingColorSet makes the material change only on transitions, not in every
					// step.
					if(BrakingColorSet) // set back light color2 = light red
					{
						BackLightLeft. material.SetColor("_Color", new Color(0.2f, 0, 0));
						BackLightRight.material.SetColor("_Color", new Color(0.2f, 0, 0));
						BrakingColorSet = false;
					}
					
					// In FixedUpdate, deltaTime is the fixed step, so with torque 300 and a step
					// of 0.02 each rear wheel gets 6.
					if(CurrentSpeed < MaxSpeed) // not exceeding this speed 
					{
						RearLeftWheel. motorTorque = EngineTorque * Time.deltaTime;
						RearRightWheel.motorTorque = EngineTorque * Time.deltaTime;
					}
					else if(CurrentSpeed >= MaxSpeed)
					{
						RearLeftWheel. motorTorque = 0;
						RearRightWheel.motorTorque = 0;
					}
					
					FrontLeftWheel. brakeTorque = 0;
					FrontRightWheel.brakeTorque = 0;
					RearLeftWheel.  brakeTorque = 0;
					RearRightWheel. brakeTorque = 0;
					
					// Resetting to 0.2 in each step means the tilt offsets below are applied from
					// a fresh base rather than piling up.
					FrontLeftWheel. suspensionDistance = 0.2f;
					FrontRightWheel.suspensionDistance = 0.2f;
					RearLeftWheel.  suspensionDistance = 0.2f;
					RearRightWheel. suspensionDistance = 0.2f;
				}
				 
				// Tilt exactly 0 counts as right, so one of Left or Right is always set in this
				// branch.
				if(Input.acceleration.x < 0) 
				{
					Left = true;
					Right = false;
				}
				else 
				{
					Left = false;
					Right = true;
				}
				
				float SuspensionStep = 0.12f;
				
				if(Left)
				{		
					// The double negation cancels, so the angle is K*x*50*dt; for x -0.3, K 15 and
					// a step of 0.02 it is -4.5 degrees. The Right branch uses the same formula.
					FrontLeftWheel.steerAngle = (-KaannoksenMaksimiKulma*-Input.acceleration.x*50)*Time.deltaTime;
					FrontRightWheel.steerAngle = (-KaannoksenMaksimiKulma*-Input.acceleration.x*50)*Time.deltaTime;
					
					// The impulse points toward the tilt side; for x -0.3, SideWaysImpulseForce
					// 300 and a step of 0.02 it is 0.3*150*300*0.02 = 270 to the left.
					if(!IsBraking) 
						rigidbody.AddForce(Vector3.left * -Input.acceleration.x*150 * SideWaysImpulseForce*Time.deltaTime, ForceMode.Impulse);
					
					// For x -0.3 the offset is 0.12*0.3*5 = 0.18, so from the 0.2 base the left
					// wheel gets 0.38 and the right gets 0.02.
					FrontLeftWheel. suspensionDistance = FrontLeftWheel. suspensionDistance + SuspensionStep * -Input.acceleration.x * 5;
					FrontRightWheel.suspensionDistance = FrontRightWheel.suspensionDistance - SuspensionStep * -Input.acceleration.x * 5;
				}
				
				if(Right)
				{
					FrontLeftWheel.steerAngle = (-KaannoksenMaksimiKulma*-Input.acceleration.x*50)*Time.deltaTime;
					FrontRightWheel.steerAngle = (-KaannoksenMaksimiKulma*-Input.acceleration.x*50)*Time.deltaTime;
					
					if(!IsBraking) 
						rigidbody.AddForce(Vector3.right * Input.acceleration.x*150 * SideWaysImpulseForce*Time.deltaTime, ForceMode.Impulse);

					// This mirrors the left case: positive tilt raises the right front and lowers
					// the left front by the same offset.
					FrontLeftWheel.  suspensionDistance = FrontLeftWheel. suspensionDistance - SuspensionStep * Input.acceleration.x * 5;
					FrontRightWheel. suspensionDistance = FrontRightWheel.suspensionDistance + SuspensionStep * Input.acceleration.x * 5;
				}
				
				if(!Left && !Right)
				{
					FrontLeftWheel.steerAngle = 0;
					FrontRightWheel.steerAngle = 0;
				}
				
				// Only called under the flag, because the emitters are null when it is off.
				if(TireSmokesOn) SetBrakeSmokeEffects();
			}
		}
		
		if(!Android)
		{
			if(Crash) //CrashBlock:
			{
				if(!CrashBlockExecutedAlreadyOnce)
				{
					CrashBlockExecutedAlreadyOnce = true;
					
					RearLeftWheel. motorTorque = 0;
					RearRightWheel.motorTorque = 0;
					FrontLeftWheel. steerAngle = 0;
					FrontRightWheel.steerAngle = 0;
					
					float CrashBrakeTorque = 45;
					FrontLeftWheel. brakeTorque = CrashBrakeTorque;
					FrontRightWheel.brakeTorque = CrashBrakeTorque;
					RearLeftWheel.  brakeTorque = CrashBrakeTorque;
					RearRightWheel. brakeTorque = CrashBrakeTorque;
					
					if(!BrakingColorSet) // set back light color2 = red
					{
						BackLightLeft. material.SetColor("_Color", Color.red);
						BackLightRight.material.SetColor("_Color", Color.red);
						BrakingColorSet = true;
					}
					
					if(TireSmokesOn)
					{
						FLBrakePE.emit = false;
						FRBrakePE.emit = false;
					}

					StartCoroutine(EndGame());
				}	
			}
			else 
			{
				// && binds tighter than ||, so this brakes when the Vertical axis points against
				// the current direction of travel.
				if(CurrentSpeed > 0 && Input.GetAxis("Vertical") < 0 || 
					CurrentSpeed < 0 && Input.GetAxis("Vertical") > 0) IsBraking = true; 
				else IsBraking = false;
					
				if(IsBraking)
				{
					if(!BrakingColorSet) // set back light color2 = red
					{
						BackLightLeft. material.SetColor("_Color", Color.red);
						BackLightRight.material.SetColor("_Color", Color.red);
						BrakingColorSet = true;
					}
					
					FrontLeftWheel. brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					FrontRightWheel.brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					RearLeftWheel.  brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					RearRightWheel. brakeTorque = MaxBrakeTorque*((CurrentSpeed/MaxSpeed)*(CurrentSpeed/MaxSpeed));
					
					RearLeftWheel. motorTorque = 0;
					RearRightWheel.motorTorque = 0;
					
					if(rigidbody.velocity.z < BrakingStopVelocity)
					{
						FrontLeftWheel. brakeTorque = 0;
						FrontRightWheel.brakeTorque = 0;
						RearLeftWheel.  brakeTorque = 0;
						RearRightWheel. brakeTorque = 0;
					}
			
					// Lerp by deltaTime eases the suspension toward the braking targets over many
					// steps, instead of jumping as the Android branch does.
					FrontLeftWheel. suspensionDistance = Mathf.Lerp(FrontLeftWheel. suspensionDistance, SuspensionLower, Time.deltaTime);
					FrontRightWheel.suspensionDistance = Mathf.Lerp(FrontRightWheel.suspensionDistance, SuspensionLower, Time.deltaTime);
					 RearLeftWheel. suspensionDistance = Mathf.Lerp( RearLeftWheel. suspensionDistance, SuspensionHigher, Time.deltaTime);
					 RearRightWheel.suspensionDistance = Mathf.Lerp( RearRightWheel.suspensionDistance, SuspensionHigher, Time.deltaTime);
				}
				else if(!IsBraking)
				{
					if(BrakingColorSet) // set back light color2 = light red
					{
						BackLightLeft. material.SetColor("_Color", new Color(0.2f, 0, 0));
						BackLightRight.material.SetColor("_Color", new Color(0.2f, 0, 0));
						BrakingColorSet = false;
					}
					
					if(CurrentSpeed < MaxSpeed) // not exceeding this speed 
					{
						RearLeftWheel. motorTorque = EngineTorque * Time.deltaTime;
						RearRightWheel.motorTorque = EngineTorque * Time.deltaTime;
					}
					else if(CurrentSpeed >= MaxSpeed)
					{
						RearLeftWheel. motorTorque = 0;
						RearRightWheel.motorTorque = 0;
					}
					
					FrontLeftWheel. brakeTorque = 0;
					FrontRightWheel.brakeTorque = 0;
					RearLeftWheel.  brakeTorque = 0;
					RearRightWheel. brakeTorque = 0;
					
					FrontLeftWheel. suspensionDistance = 0.2f;
					FrontRightWheel.suspensionDistance = 0.2f;
					RearLeftWheel.  suspensionDistance = 0.2f;
					RearRightWheel. suspensionDistance = 0.2f;
				}
				
				// Full axis input gives 15 times -1 = -15 degrees with TurningAmount 15.
				FrontLeftWheel.steerAngle = TurningAmount * Input.GetAxis("Horizontal");
				FrontRightWheel.steerAngle = TurningAmount * Input.GetAxis("Horizontal");
				
				// For SideWaysImpulseForce 300 and a step of 0.02 the impulse is 300*15*0.02 = 90;
				// at zero axis no impulse is applied.
				if(Input.GetAxis("Horizontal") < 0)
				{
					IsLefting = true;
					IsRighting = false;
					
					if(!IsBraking) 
						rigidbody.AddForce(Vector3.left * SideWaysImpulseForce*15 *  Time.deltaTime, ForceMode.Impulse);
				}
				else if(Input.GetAxis("Horizontal") > 0)
				{
					IsLefting = false;
					IsRighting = true;
					
					if(!IsBraking) 
						rigidbody.AddForce(Vector3.right * SideWaysImpulseForce*15 * Time.deltaTime, ForceMode.Impulse);
				}
			
				// The latched IsLefting or IsRighting chooses the side, but the axis value sets
				// the size, so at zero axis the offset is zero.
				if(!IsBraking)
				{
					float SuspensionStep = 0.1f;
					
					if(IsLefting)
					{
						// Axis -1 gives the left wheel 0.2 + 0.1 = 0.3 and the right wheel 0.2 -
						// 0.1 = 0.1.
						FrontLeftWheel.suspensionDistance = FrontLeftWheel.suspensionDistance + SuspensionStep * -Input.GetAxis("Horizontal");
						FrontRightWheel.suspensionDistance = FrontRightWheel.suspensionDistance - SuspensionStep * -Input.GetAxis("Horizontal");
					}
					else if(IsRighting)
					{
						FrontLeftWheel.suspensionDistance = FrontLeftWheel.suspensionDistance - SuspensionStep * Input.GetAxis("Horizontal");
						FrontRightWheel.suspensionDistance = FrontRightWheel.suspensionDistance + SuspensionStep * Input.GetAxis("Horizontal");
					}
				}
					
				if(TireSmokesOn) SetBrakeSmokeEffects();
			}		
		}
	}
	
	/// <summary>
	/// Needs TireSmokesOn, since FLBrakePE and FRBrakePE are assigned only then; both FixedUpdate
	/// branches call it only under that flag.
	/// </summary>
	public void SetBrakeSmokeEffects()
	{
		// Smoke and the looping brake sound run only while braking above 12 forward; otherwise
		// both are switched off in every call.
		if(IsBraking && rigidbody.velocity.z > BrakingDustVelocityLimit)
		{
			if(BrakingAudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && !BrakingAudioSource.isPlaying) BrakingAudioSource.Play();
			
			FLBrakePE.emit = true;
			FRBrakePE.emit = true;
		}
		else
		{
			if(BrakingAudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && BrakingAudioSource.isPlaying) BrakingAudioSource.Stop();
			
			FLBrakePE.emit = false;
			FRBrakePE.emit = false;
		}
	}
	
	/// <summary>
	/// Terrain contacts are ignored. A non-terrain contact counts only if the other object's rear
	/// edge, its center z minus half its bounds depth, lies ahead of this car's z. Above
	/// CollisionImpactLimit both cars crash; below it the horn plays when Random.value is under
	/// 0.9.
	/// </summary>
	public void OnCollisionEnter(Collision other)
	{
		if(other.collider.name != "Terrain1" && other.collider.name != "Terrain2")
		{
			if(other.transform.position.z - other.collider.bounds.size.z/2.0f > rigidbody.position.z)
			{
				if(other.relativeVelocity.magnitude > CollisionImpactLimit)
				{
					// Clearing the FreezeRotationY bit lets the car spin about the vertical axis
					// after impact.
					rigidbody.constraints = rigidbody.constraints & (~RigidbodyConstraints.FreezeRotationY);
				
					Crash = true;
					CrashSmoke.emit = true; 
					
					if(CrashAudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && !CrashAudioSource.isPlaying) CrashAudioSource.Play();
					
					// A non-barrier obstacle must carry a Rigidbody and a CarPrefabScript, since
					// both are dereferenced here.
					if(other.collider.name != "BarrierLeft" && other.collider.name != "BarrierRight")
					{						
						other.collider.rigidbody.constraints = other.collider.rigidbody.constraints & (~RigidbodyConstraints.FreezeRotationY);
						CarPrefabScript OtherCarScript = (CarPrefabScript) other.gameObject.GetComponent("CarPrefabScript");
						OtherCarScript.Crash = true;
					}
				}
				else
				{
					if(Horn1AudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && !(Random.value >= 0.9f) && !Horn1AudioSource.isPlaying) Horn1AudioSource.Play();
				}
			}
		}
		
		// Barriers end the run at any impact speed and from any position, so a slow hit from ahead
		// also takes this path.
		if(other.collider.name == "BarrierLeft" || other.collider.name == "BarrierRight")
		{			
			rigidbody.constraints = rigidbody.constraints & (~RigidbodyConstraints.FreezeRotationY);
		
			Crash = true;
			CrashSmoke.emit = true; 
			
			if(CrashAudioSource != null && PlayerPrefs.GetInt("SFX", 1) != 0 && !CrashAudioSource.isPlaying) CrashAudioSource.Play();
		}
	}
	
	/// <summary>
	/// Does the same touch handling as Update, except that Down is set by any touch at all, with no
	/// CalledFirstTime gate and no screen-height test.
	/// </summary>
	public void DetectAndroidGameScreenTouchEvents()
	{
		Up = false;
		Down = false;
		Left = false;
		Right = false;
		
		foreach(Touch TouchObject in Input.touches)
		{
			//music button
			if(GUITextureMusicButton.HitTest(TouchObject.position))
			{
				if(!GUITextureMusicButtonStillPressed)
				{
					GUITextureMusicButtonStillPressed = true;
					ChangeGUITextureMusicButton();
				}
			}
			else if(Input.touchCount == 1) GUITextureMusicButtonStillPressed = false;

			//back button
			if(GUITextureBackButton.HitTest(TouchObject.position))
				Application.LoadLevel("SelectCar");
			
			//sfx button
			if(GUITextureSFXButton.HitTest(TouchObject.position))
			{
				if(!GUITextureSFXButtonStillPressed)
				{
					GUITextureSFXButtonStillPressed = true;
					StartCoroutine(ChangeGUITextureSFXButton());
				}
			}
			
			else if(Input.touchCount == 1) GUITextureSFXButtonStillPressed = false;

			if(Input.touchCount > 0) Down = true;
		}
		if(Input.touchCount == 0) 
		{
			GUITextureMusicButtonStillPressed = false;
			GUITextureSFXButtonStillPressed = false;
		}
	}
	
	/// <summary>
	/// Flips the stored preference and the jukebox; unlike Awake, it needs JukeBoxScript.instance
	/// to be non-null.
	/// </summary>
	public void ChangeGUITextureMusicButton()
	{
		if(PlayerPrefs.GetInt("MusicOn", 1) != 0)
		{
			JukeBoxScript.instance.Pause();
			GUITextureMusicButton.texture = MusicOffTexture;
			PlayerPrefs.SetInt("MusicOn", 0);
		}
		else
		{
			JukeBoxScript.instance.Play();
			GUITextureMusicButton.texture = MusicOnTexture;
			PlayerPrefs.SetInt("MusicOn", 1);
		}
	}
	
	/// <summary>
	/// The toggle happens on the coroutine's first step; the 0.5 s wait that follows holds nothing
	/// back, since StartCoroutine returns without waiting.
	/// </summary>
	public IEnumerator ChangeGUITextureSFXButton()
	{ 
		if(PlayerPrefs.GetInt("SFX", 1) != 0)
		{
			GUITextureSFXButton.texture = SFXOffTexture; 
			PlayerPrefs.SetInt("SFX", 0);
		}
		else
		{
			GUITextureSFXButton.texture = SFXOnTexture;
			PlayerPrefs.SetInt("SFX", 1);
		}
		
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Each size is truncated to an int after scaling.
	/// </summary>
	public void ScaleLayoutGUITextsForSmallScreen()
	{
		GUITextValueBestScore.fontSize = (int) (GUITextValueBestScore.fontSize * ScaleRatio);
		GUITextValueCurrentSpeed.fontSize = (int) (GUITextValueCurrentSpeed.fontSize * ScaleRatio);
		GUITextValueScore.fontSize = (int) (GUITextValueScore.fontSize * ScaleRatio);
		
		GUITextHeaderBestScore.fontSize = (int) (GUITextHeaderBestScore.fontSize * ScaleRatio);
		GUITextHeaderCurrentSpeed.fontSize = (int) (GUITextHeaderCurrentSpeed.fontSize * ScaleRatio);
		GUITextHeaderScore.fontSize = (int) (GUITextHeaderScore.fontSize * ScaleRatio);
		
	}
	
	/// <summary>
	/// pixelInset is a Rect struct, so each copy is scaled and assigned back. Only width and height
	/// change, so the buttons shrink toward their inset origin.
	/// </summary>
	public void ScaleLayoutGUITexturesForSmallScreen()
	{
		Rect MusicButtonInset = GUITextureMusicButton.pixelInset;
		MusicButtonInset.width = MusicButtonInset.width * ScaleRatio;
		MusicButtonInset.height = MusicButtonInset.height * ScaleRatio;
		GUITextureMusicButton.pixelInset = MusicButtonInset;
		Rect SFXButtonInset = GUITextureSFXButton.pixelInset;
		SFXButtonInset.width = SFXButtonInset.width * ScaleRatio;
		SFXButtonInset.height = SFXButtonInset.height * ScaleRatio;
		GUITextureSFXButton.pixelInset = SFXButtonInset;
		
		Rect BackButtonInset = GUITextureBackButton.pixelInset;
		BackButtonInset.width = BackButtonInset.width * ScaleRatio;
		BackButtonInset.height = BackButtonInset.height * ScaleRatio;
		GUITextureBackButton.pixelInset = BackButtonInset;
		
		Rect LeftButtonInset = GUITextureLeftButton.pixelInset;
		LeftButtonInset.width = LeftButtonInset.width * ScaleRatio;
		LeftButtonInset.height = LeftButtonInset.height * ScaleRatio;
		GUITextureLeftButton.pixelInset = LeftButtonInset;
		Rect RightButtonInset = GUITextureRightButton.pixelInset;
		RightButtonInset.width = RightButtonInset.width * ScaleRatio;
		RightButtonInset.height = RightButtonInset.height * ScaleRatio;
		GUITextureRightButton.pixelInset = RightButtonInset;
		
		Rect BrakeButtonInset = GUITextureBrakeButton.pixelInset;
		BrakeButtonInset.width = BrakeButtonInset.width * ScaleRatio;
		BrakeButtonInset.height = BrakeButtonInset.height * ScaleRatio;
		GUITextureBrakeButton.pixelInset = BrakeButtonInset;
	}
	
	/// <summary>
	/// When EngineRPM is at or above 1450, takes the first ratio that keeps front-left rpm times
	/// ratio below 1450; at rpm 400 that is 1800, 1520, then 1200, so gear 2. When EngineRPM is at
	/// or below 1000, searches from the top for a product above 1000; at rpm 300 that is 735, 900,
	/// then 1140, so gear 1. If no ratio fits, the gear stays the same.
	/// </summary>
	public void ShiftGears()
	{
		int AppropriateGear;
		
		if(EngineRPM >= MaxEngineRPM)
		{
			AppropriateGear = CurrentGear;
			
			for(int i=0;i<GearRatio.Length;i++)
			{
				if(FrontLeftWheel.rpm * GearRatio[i] < MaxEngineRPM) 
				{
					AppropriateGear = i;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		}
		
		if(EngineRPM <= MinEngineRPM)
		{
			AppropriateGear = CurrentGear;
			
			for(int j= GearRatio.Length-1;j>=0;j--)
			{
				if(FrontLeftWheel.rpm * GearRatio[j] > MinEngineRPM)
				{
					AppropriateGear = j;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		}
	}
}
