/*
 * Runs the car-select screen, where three cars sit side by side and the main camera slides along x
 * to show one of them. Awake restores the car saved under ChosenCar, moves the camera to it, and
 * sets the lock image, the unlock-score label and whether Play is active by comparing the stored
 * best score with that car's prize. The arrow handlers step the camera through the three positions
 * in a ring, saving each new choice. Play or Back then load the game or main scene behind a
 * loading overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SelectCarScript : MonoBehaviour
{
	/// <summary>
	/// Labels whose font sizes are shrunk by ScaleRatio in Start on an exact 480 by 320 screen.
	/// </summary>
	public List<GUIText> ListOfGUITextObjects = new List<GUIText>();
	/// <summary>
	/// Images whose pixel-inset width and height are scaled on that same screen size; their
	/// position is kept.
	/// </summary>
	public List<GUITexture> ListOfGUITextureObjects = new List<GUITexture>();
	
	/// <summary>
	/// Shows LockTexture or UnLockTexture for the car in view.
	/// </summary>
	public GUITexture GUITextureLock;
	
	public GUIText GUITextValuePoints;
	public GUIText GUITextValueUnlockBy;
	
	public GUIText GUITextButtonPlay;
	private bool GUITextButtonPlayStillPressed;
	public GUIText GUITextButtonBack;
	private bool GUITextButtonBackStillPressed;
	public GUITexture GUITextureButtonArrowLeft;
	private bool GUITextureButtonArrowLeftStillPressed;
	public GUITexture GUITextureButtonArrowRight;
	private bool GUITextureButtonArrowRightStillPressed;
	
	public Texture LockTexture;
	public Texture UnLockTexture;
	
	//Menghandle loading screen
	private bool LoadingOn;
	public Texture LoadingScreen;
	
	public GameObject Challenger;
	public GameObject Charger;
	public GameObject Salamander;
	
	/// <summary>
	/// Best-score thresholds per car, set in Awake; Charger's is 0.
	/// </summary>
	private int ChallengerPrize;
	private int ChargerPrize;
	private int SalamanderPrize;
	
	/// <summary>
	/// Camera x for each car, 10 units apart. CameraPos only ever takes one of these three values
	/// or its default 0, which matches Charger.
	/// </summary>
	private float CameraPosCharger = 0;
	private float CameraPosSalamander = 10;
	private float CameraPosChallenger = 20;
	private float CameraPos;
	private Transform TransformCamera;
	
	private Color PlayTextColor;
	
	private float ScaleRatio = 0.65f;
	
	void OnGUI ()
	{		

		// A centred loading overlay drawn in front at depth -10 while a level load started here is
		// running.
		if (LoadingOn == true) {
			GUI.depth = -10;
			GUI.Box (new Rect((Screen.width-LoadingScreen.width)/2,(Screen.height-LoadingScreen.height)/2,LoadingScreen.width,
			                  LoadingScreen.height), LoadingScreen);	
			
		}
		if(Application.isLoadingLevel == false)
			LoadingOn = false;
			
			
	}
	
	void Awake()
	{
		// The static flag outlives this scene, so once it is set later visits skip the ad; the ad
		// is displayed only when it reports it is ready.
		if(MainMenuScript.InterstitialShownInSelectCar == false)
		{
			MainMenuScript.InterstitialShownInSelectCar = true;	
			if(AdMobAndroid.isInterstitalReady())
				AdMobAndroid.displayInterstital();
		}
		
		if(PlayerPrefs.GetInt("MusicOn",1) != 0)
			if(JukeBoxScript.instance != null)
				JukeBoxScript.instance.Play();
			
		ChallengerPrize = 35000;
		SalamanderPrize = 25000;
		ChargerPrize = 0;
	
		// Camera.main must exist here; only its x is changed below, keeping y and z.
		TransformCamera = Camera.main.transform;	
		
		GUITextValuePoints.text = PlayerPrefs.GetInt("BestScoreDesert",0).ToString();		
		
		// A saved name that matches none of the branches leaves CameraPos at 0, which the arrow
		// handlers treat as Charger, and the lock image and Play button keep their scene settings.
		string ChosenCar = PlayerPrefs.GetString("ChosenCar","Charger");		
		if(ChosenCar == "Challenger")
		{
			CameraPos = CameraPosChallenger;
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
			GUITextValueUnlockBy.text = ChallengerPrize.ToString();
			// Strictly greater, so a best score of exactly 35000 leaves the Challenger locked and
			// 35001 unlocks it.
			if(PlayerPrefs.GetInt("BestScoreDesert",0) > ChallengerPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
				
			
		}
			
		else if(ChosenCar == "Charger")
		{
			CameraPos = CameraPosCharger;
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
			GUITextValueUnlockBy.text = ChargerPrize.ToString();
			// Uses >= with a prize of 0, so Charger is unlocked for any best score of 0 or more,
			// including the default 0.
			if(PlayerPrefs.GetInt("BestScoreDesert",0) >= ChargerPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
				
		}
			
		else if(ChosenCar == "Salamander")
		{
			CameraPos = CameraPosSalamander;
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
			GUITextValueUnlockBy.text = SalamanderPrize.ToString();
			// Strict test again: Salamander needs more than 25000.
			if(PlayerPrefs.GetInt("BestScoreDesert",0) > SalamanderPrize)
			{	
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
		}
			
	}
	
	void Start () 
	{
		//HP 3GHash
		if((Screen.width==480 && Screen.height==320))
		{
			ScaleLayoutGUITextsForSmallScreen();
			ScaleLayoutGUITexturesForSmallScreen();
		}
		
	}
	
	void Update () 
	{
		// Each touch is tested against all four buttons. Each flag guards its own button, so a
		// held press fires that button's action once and fires again only after the flag is
		// cleared.
		foreach(Touch touchObject in Input.touches)
		{
			//LEFT
			if(GUITextureButtonArrowLeft.HitTest(touchObject.position))
			{
				if(GUITextureButtonArrowLeftStillPressed == false)
				{
					GUITextureButtonArrowLeftStillPressed = true;
					BlinkGUITextureButtonArrowLeft();	
				}
			}
			
			else if(Input.touchCount == 1)
				GUITextureButtonArrowLeftStillPressed = false;
			
			//RIGHT
			if(GUITextureButtonArrowRight.HitTest(touchObject.position))
			{
				if(GUITextureButtonArrowRightStillPressed == false)
				{
					GUITextureButtonArrowRightStillPressed = true;
					BlinkGUITextureButtonArrowRight();	
				}
			}
			
			else if(Input.touchCount == 1)
				GUITextureButtonArrowRightStillPressed = false;
			
			//PLAY
			if(GUITextButtonPlay.HitTest(touchObject.position))
			{
				if(GUITextButtonPlayStillPressed == false)
				{
					GUITextButtonPlayStillPressed = true;
					BlinkGUITextButtonPlay();	
				}
			}
			
			else if(Input.touchCount == 1)
				GUITextButtonPlayStillPressed = false;
			
			
			//BACK
			if(GUITextButtonBack.HitTest(touchObject.position))
			{
				if(GUITextButtonBackStillPressed == false)
				{
					GUITextButtonBackStillPressed = true;
					BlinkGUITextButtonBack();
				}
			}
			
			else if(Input.touchCount == 1)
				GUITextButtonBackStillPressed = false;
	
		}
		
		//RESET
		if(Input.touchCount == 0)
		{
			GUITextureButtonArrowLeftStillPressed = false;
			GUITextureButtonArrowRightStillPressed = false;
			GUITextButtonPlayStillPressed = false;	
			GUITextButtonBackStillPressed = false;	
		}
			
		
		
	}
	
	public void BlinkGUITextureButtonArrowLeft()
	{
		// Left steps the camera down by 10 and wraps: 0 (Charger) goes to 20 (Challenger), 10
		// (Salamander) goes to 0, and 20 goes to 10. Each branch saves the new choice, refreshes
		// the prize label and lock state, then moves the camera.
		if(CameraPos == CameraPosCharger)
		{
			CameraPos = CameraPosChallenger;
			PlayerPrefs.SetString("ChosenCar","Challenger");
			GUITextValueUnlockBy.text = ChallengerPrize.ToString();
			if(PlayerPrefs.GetInt("BestScoreDesert",0) > ChallengerPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
		}
		
		else if (CameraPos == CameraPosSalamander)
		{
			CameraPos = CameraPosCharger;
			PlayerPrefs.SetString("ChosenCar","Charger");
			GUITextValueUnlockBy.text = ChargerPrize.ToString();
			if(PlayerPrefs.GetInt("BestScoreDesert",0) >= ChargerPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
		}
		
		else if (CameraPos == CameraPosChallenger)
		{
			CameraPos = CameraPosSalamander;
			PlayerPrefs.SetString("ChosenCar","Salamander");
			GUITextValueUnlockBy.text = SalamanderPrize.ToString();
			if(PlayerPrefs.GetInt("BestScoreDesert",0) > SalamanderPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
		}
		
	}
	
	public void BlinkGUITextureButtonArrowRight()
	{
		// Right steps the camera up by 10 and wraps: 0 goes to 10 (Salamander), 10 goes to 20
		// (Challenger), and 20 goes back to 0 (Charger). The unlock tests match those in Awake.
		if(CameraPos == CameraPosCharger)
		{
			CameraPos = CameraPosSalamander;
			PlayerPrefs.SetString("ChosenCar","Salamander");
			GUITextValueUnlockBy.text = SalamanderPrize.ToString();
			if(PlayerPrefs.GetInt("BestScoreDesert",0) > SalamanderPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
		}
		
		else if (CameraPos == CameraPosSalamander)
		{
			CameraPos = CameraPosChallenger;
			PlayerPrefs.SetString("ChosenCar","Challenger");
			GUITextValueUnlockBy.text = ChallengerPrize.ToString();
			if(PlayerPrefs.GetInt("BestScoreDesert",0) > ChallengerPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
		}
		
		else if (CameraPos == CameraPosChallenger)
		{
			CameraPos = CameraPosCharger;
			PlayerPrefs.SetString("ChosenCar","Charger");
			GUITextValueUnlockBy.text = ChargerPrize.ToString();
			if(PlayerPrefs.GetInt("BestScoreDesert",0) >= ChargerPrize)
			{
				GUITextureLock.texture = UnLockTexture;
				GUITextButtonPlay.gameObject.SetActive(true);
			}
			else
			{
				GUITextureLock.texture = LockTexture;
				GUITextButtonPlay.gameObject.SetActive(false);
			}
			
			TransformCamera.position = new Vector3(CameraPos, TransformCamera.position.y, TransformCamera.position.z);
		}
		
	}
	
	public void BlinkGUITextButtonPlay()
	{
		// Play is deactivated for a locked car, so this check keeps a locked car from starting the
		// game.
		if(GUITextButtonPlay.gameObject.activeInHierarchy)
		{
			LoadingOn = true;
			Application.LoadLevel("SceneGame");	
		}
		
	}
	
	/// <summary>
	/// Loads the main scene at once, with the loading overlay shown meanwhile.
	/// </summary>
	public void BlinkGUITextButtonBack()
	{
		LoadingOn = true;
		Application.LoadLevel("Main");	
	}
	
	
	public void ScaleLayoutGUITextsForSmallScreen()
	{
		foreach(GUIText guiTextObject in ListOfGUITextObjects)
		{
			// Truncates after scaling, so a size of 40 becomes 26.
			guiTextObject.fontSize = (int)(guiTextObject.fontSize * ScaleRatio);
		}	
		
	}
	
	public void ScaleLayoutGUITexturesForSmallScreen()
	{
		foreach(GUITexture guiTextureObject in ListOfGUITextureObjects)
		{
			
			// Width and height are scaled in two steps, each building a new Rect that keeps the
			// inset's x and y; a 200 by 100 inset becomes 130 by 65 at the same corner.
			float width = guiTextureObject.pixelInset.width * ScaleRatio;	
			guiTextureObject.pixelInset = new Rect(guiTextureObject.pixelInset.x, guiTextureObject.pixelInset.y, width, guiTextureObject.pixelInset.height);
			
			float height = guiTextureObject.pixelInset.height * ScaleRatio;	
			guiTextureObject.pixelInset = new Rect(guiTextureObject.pixelInset.x, guiTextureObject.pixelInset.y, guiTextureObject.pixelInset.width, height);
		}			
		
	}
	
}
