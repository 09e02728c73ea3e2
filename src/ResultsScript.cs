/*
 * Shows the last run's results. Start copies the run's stats from PlayerPrefs into GUIText labels
 * and raises the stored best score when the run beat it. Update turns touches on Retry and Back
 * into one-shot actions that load the game or car-select scene. OnGUI draws a loading overlay
 * during that load, and also a one-time rate dialog built by DoMyWindow when Awake has flagged it
 * from a retry counter kept in PlayerPrefs. On an exact 480 by 320 screen, label fonts are shrunk
 * before the labels are filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ResultsScript : MonoBehaviour
{
	public List<GUIText> ListOfGUITextObjects = new List<GUIText>();
	
	public GUIText GUITextValueBestScore;
	public GUIText GUITextValueCarsPassed;
	public GUIText GUITextValuePoints;
	public GUIText GUITextValueDistance;
	public GUIText GUITextValueCoins;
	public GUIText GUITextValueScore;
	
	public GUIText GUITextButtonBack;
	private bool GUITextButtonBackStillPressed;
	public GUIText GUITextButtonRetry;
	private bool GUITextButtonRetryStillPressed;
	
	//Menghandle loading screen
	private bool LoadingOn;
	public Texture LoadingScreen;
	
	//Menangani rate dialog
	private bool ShowRateDialog;
	private bool RatePopUpMenuCloseButtonIsClicked;
	
	private float sw;
	private float sh;
	public Rect WindowRect;
	public GUISkin MySkin;
	
	//HP 3GHash
	private float ScaleRatio = 0.65f;
	
	void OnGUI ()
	{		
		sw = Screen.width;
		sh = Screen.height;
		// The dialog sits a quarter of the screen in from the left and top, half the width and 0.4
		// of the height; at 800 by 480 that is x 200, y 120, 400 by 192.
		if(ShowRateDialog && !RatePopUpMenuCloseButtonIsClicked)
			WindowRect = GUI.Window (0, new Rect (((sw/2)-(sw*0.25f)), (sh/2)-(sh*0.25f), sw*0.5f, sh*0.4f), DoMyWindow, "", MySkin.window);
	
		if (LoadingOn == true) {
			// Depth -10 draws this box in front of GUI at a higher depth; the texture is centred
			// with integer maths, so a 512 wide image on an 800 wide screen starts at x 144.
			GUI.depth = -10;
			GUI.Box (new Rect((Screen.width-LoadingScreen.width)/2,(Screen.height-LoadingScreen.height)/2,LoadingScreen.width,
			                  LoadingScreen.height), LoadingScreen);	
			
		}
		// Cleared on any frame with no level load running, so the overlay only covers a load a
		// button started.
		if(Application.isLoadingLevel == false)
			LoadingOn = false;
			
			
	}
	
	void DoMyWindow (int windowID) {
        
		// Font sizes are written into MySkin on each draw of the window; the smaller set is used
		// only for an exact 480 by 320 screen.
		if((Screen.width==480 && Screen.height==320)){
			//IMPORTANT: set font size to smaller size
			MySkin.label.fontSize = 20;
			MySkin.button.fontSize = 15;
			GUI.Label (new Rect(0,0,sw*0.5f, sh*0.4f), "If you like this game, please rate it!",MySkin.label);
		}
		
		else {		
			//IMPORTANT: set font size to bigger size
			MySkin.label.fontSize = 28;
			MySkin.button.fontSize = 22;
			GUI.Label (new Rect(0,0,sw*0.5f, sh*0.4f), "If you like this game,\nplease rate it!",MySkin.label);
		}
		
		// Rects are inside the window, whose centre is at sw*0.25. Rate ends and Close begins a
		// third of a button width either side of that centre, both at sh*0.28 down. At sw 800,
		// Rate spans x 93 to 173 and Close spans 227 to 307.
		if(GUI.Button (new Rect(((sw*0.5f)/2)-(sw*0.1f)-(sw*0.1f/3), (sh*0.4f)-(sh*0.1f*1.2f),sw*0.1f, sh*0.08f),"Rate",MySkin.button))
			Application.OpenURL("market://details?id=com.example.laneracer3d");
		else if (GUI.Button (new Rect(((sw*0.5f)/2)+(sw*0.1f/3), (sh*0.4f)-(sh*0.1f*1.2f),sw*0.1f, sh*0.08f),"Close",MySkin.button))
			RatePopUpMenuCloseButtonIsClicked = true;
		
    }
	
	void Awake()
	{
		AdMobAndroid.displayInterstital();
		if(PlayerPrefs.GetInt("MusicOn",1) != 0)
			if(JukeBoxScript.instance != null)
				JukeBoxScript.instance.Play();
			
		// The counter reaches 20 on the twentieth Retry press. The next time this screen opens it
		// shows the dialog and moves the counter to 21, which BlinkGUITextButtonRetry never
		// increments and which never equals 20 again, so the dialog appears once.
		if(PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter",0) == 20)
		{
			ShowRateDialog = true;
			PlayerPrefs.SetInt("ResultsMenuRetryButtonPressedCounter", 21);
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
		
		GUITextValueCarsPassed.text = PlayerPrefs.GetInt("CarsPassed",0).ToString();
		GUITextValueDistance.text = PlayerPrefs.GetFloat("TravelledDistance",0).ToString("F0");
		GUITextValueCoins.text = PlayerPrefs.GetInt("Coins",0).ToString();
		
		GUITextValueScore.text = PlayerPrefs.GetInt("Score",0).ToString();
		// The best score only rises when the run strictly beats it: a Score of 1200 against a
		// stored 900 stores and shows 1200.
		if(PlayerPrefs.GetInt("Score",0) > PlayerPrefs.GetInt("BestScoreDesert",0))
			PlayerPrefs.SetInt("BestScoreDesert", PlayerPrefs.GetInt("Score",0)); 
		GUITextValueBestScore.text = PlayerPrefs.GetInt("BestScoreDesert",0).ToString();
		
		
	}
	
	void Update () 
	{
		// The StillPressed flags make each button fire once per touch. A flag resets when the
		// only touch is off the button or when no touches remain.
		foreach(Touch touchObject in Input.touches)
		{
			//reset
			if(GUITextButtonRetry.HitTest(touchObject.position))
			{
				if(GUITextButtonRetryStillPressed == false)
				{
					GUITextButtonRetryStillPressed = true;
					BlinkGUITextButtonRetry();	
				}
			}
			
			else if(Input.touchCount == 1)
				GUITextButtonRetryStillPressed = false;
			
			//BACK
			if(GUITextButtonBack.HitTest(touchObject.position))
			{
				if(GUITextButtonBackStillPressed == false)
				{
					GUITextButtonBackStillPressed = true;
					// Back goes through a coroutine that waits half a second before loading, while
					// Retry loads at once.
					StartCoroutine (BlinkGUITextButtonBack());
				}
			}
			
			else if(Input.touchCount == 1)
				GUITextButtonBackStillPressed = false;
			
		}
		
		//RESET
		if(Input.touchCount == 0)
		{
			GUITextButtonRetryStillPressed = false;	
			GUITextButtonBackStillPressed = false;	
		}	
		
	}
	
	public void BlinkGUITextButtonRetry()
	{
		if(PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter",0) < 20)
			PlayerPrefs.SetInt("ResultsMenuRetryButtonPressedCounter", PlayerPrefs.GetInt("ResultsMenuRetryButtonPressedCounter",0) + 1);
		LoadingOn = true;
		Application.LoadLevel("SceneGame");
	}
	
	public IEnumerator BlinkGUITextButtonBack()
	{	
		yield return new WaitForSeconds(0.5f);
		LoadingOn = true;
		Application.LoadLevel("SelectCar");
		
	}
	
	public void ScaleLayoutGUITextsForSmallScreen()
	{
		foreach(GUIText guiTextObject in ListOfGUITextObjects)
		{
			// The product is truncated, so a font size of 30 becomes 19.
			guiTextObject.fontSize = (int)(guiTextObject.fontSize * ScaleRatio);
		}	
		
	}

	public void ScaleLayoutGUITexturesForSmallScreen()
	{
		
		
	}
	
}
