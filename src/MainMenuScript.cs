/*
 * Runs the main menu. Update polls touches against GUIText and GUITexture buttons to start the
 * game, open the credits popup, quit, toggle music or open the store listing, while OnGUI draws
 * the credits window and a consent bar from flags those handlers set. Awake uses showCookieDialog
 * to decide whether the consent bar is needed, sets up banner and interstitial ads through
 * AdMobAndroid, and applies the saved music preference to the shared JukeBoxScript instance.
 * Buttons inside the GUI windows only set flags, which OnGUI reads after the window callbacks
 * return. Settings persist through PlayerPrefs keys such as MusicOn and CookiesAccepted.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuScript : MonoBehaviour {
	
	public GUIText GUITextPlayButton;
	/// <summary>
	/// Each StillPressed flag latches once a touch fires its button, so a held finger triggers the
	/// action only once. Update clears it when a lone touch is off the button or all fingers lift.
	/// </summary>
	private bool GUITextPlayButtonStillPressed=false;
	public GUIText GUITextCreditsButton;
	private bool GUITextCreditsButtonStillPressed=false;
	public GUIText GUITextQuitButton;
	private bool GUITextQuitButtonStillPressed=false;
	
	private Color MenuFontColor;

	public GUITexture GUITextureRateButton;
	private bool GUITextureRateButtonStillPressed=false;
	
	public JukeBoxScript JukeBox;
	public GUITexture GUITextureMusicButton;
	public Texture MusicOnTexture;
	public Texture MusicOffTexture;
	private bool GUITextureMusicButtonStillPressed=false;
	
	/// <summary>
	/// Set by the Credits button in Update and cleared by Close inside DoMyWindow; OnGUI draws the
	/// popup while it is true.
	/// </summary>
	private bool CreditsMenuButtonIsClicked=false;
	private float sw;
	private float sh;
	public Rect WindowRect;
	public GUISkin MySkin;
	/// <summary>
	/// Fraction of screen height used for the credits window and its Close button position; Awake
	/// sets it to 0.65.
	/// </summary>
	private float PopUpHeight;
	
	[System.NonSerialized]
	public
	static string IdBanner = "YOUR_ADMOB_BANNER_UNIT_ID";
	
	[System.NonSerialized]
	public
	static string IdInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    [System.NonSerialized]
    public
    static bool BannerInitAndCreated = false;

	/// <summary>
	/// Static, so it survives scene reloads: only the first menu Awake in the process requests an
	/// interstitial.
	/// </summary>
	[System.NonSerialized]
	public
	static bool InterstitialRequested = false;
	
	[System.NonSerialized]
	public
	static int InterstitialCounter = 0;

	[System.NonSerialized]
	public
	static int InterstitialPoppingFrequency;

	[System.NonSerialized]
	public
	static bool InterstitialShownInSelectCar = false;
	
	/// <summary>
	/// Awake turns this on when showCookieDialog returns true, and the OK button turns it off.
	/// </summary>
	public bool drawCookieWindow=false;
	private bool CookieOkButtonIsPressed=false;
	private bool CookieDetailsButtonIsPressed=false;
	private Rect CookieWindowRect;
	public GUISkin SkinCookieWindow;
	public GUISkin SkinCookieWindowDetailsButton;
	public GUISkin SkinCookieWindowOkButton;
	/// <summary>
	/// Multiplier applied to fonts and button insets on a 480x320 screen; a 40-point font becomes
	/// 26.
	/// </summary>
	public float ScaleRatio=0.65f;

	/// <summary>
	/// Refreshes sw and sh for DoMyWindow, draws whichever windows their flags request, then
	/// handles cookie button flags that were set while the window was drawn.
	/// </summary>
	public virtual void OnGUI () {
		sw = Screen.width;
		sh = Screen.height;
		
		if (CreditsMenuButtonIsClicked == true)
			WindowRect = GUI.Window(0, new Rect(sw/2 - (sw*0.5f/2), sh/2 - (sh*0.7f/2), sw*0.5f, sh*PopUpHeight), DoMyWindow, "", MySkin.window);
		
		if (drawCookieWindow==true) {
			// A full-width bar 5% of the screen high at the top. ID 1 keeps it separate from the
			// credits window's ID 0.
			CookieWindowRect=new Rect(0,0,sw,sh*0.05f);
			CookieWindowRect=GUI.Window(1,CookieWindowRect,windowID => DrawCookieWindow(),"",SkinCookieWindow.window);
		}		
		
		// Storing CookiesAccepted=1 makes showCookieDialog return false at once on later launches.
		if (CookieOkButtonIsPressed==true) {
			drawCookieWindow=false;
			PlayerPrefs.SetInt("CookiesAccepted",1);
			CookieOkButtonIsPressed=false;
		}
		
		// Details keeps the bar showing and opens the privacy page in the browser.
		if (CookieDetailsButtonIsPressed==true) {
			drawCookieWindow=true;
			Application.OpenURL("http://www.google.com/intl/en/policies/privacy/partners/");
			CookieDetailsButtonIsPressed=false;
		}
	}
	
	/// <summary>
	/// Fonts and label padding are rewritten on the shared skin on every draw; the smaller sizes
	/// apply only at exactly 480x320.
	/// </summary>
	public virtual void DoMyWindow (int windowID) {
		if(Screen.width==480 && Screen.height==320)
			{MySkin.label.padding.top=18;MySkin.label.fontSize=15;MySkin.button.fontSize=15;}
		else
			{MySkin.label.padding.top=28;MySkin.label.fontSize=22;MySkin.button.fontSize=22;}
		
		// The label fills the whole window, and the Close button is drawn over its lower part.
		GUI.Label (new Rect(0, 0, sw*0.5f, sh*PopUpHeight), "Programming and design:\nTelnevo\n\nCar modelling and design:\nPinewood Model Works\n\nMusic:\nMarta Ellison", MySkin.label);
		
		// Close is centred in the window and is 8% of the screen high, with its top 12% of screen
		// height above the window bottom. At 800x480 its rect is x 160, y 254.4, 80 by 38.4.
		if (GUI.Button (new Rect(sw*0.5f/2 - sw*0.1f/2,sh*PopUpHeight-sh*0.1f*1.2f,sw*0.1f,sh*0.08f),"Close", MySkin.button))
			CreditsMenuButtonIsClicked = false; 
	}
	
	public virtual void DrawCookieWindow(){
		float defaultWidth=800;
		// The font scales with screen width relative to 800 pixels. At 1280 wide, wFactor is 1.6
		// and the font size is (int)(20*1.6*0.9)=28.
		float wFactor=Screen.width/defaultWidth;
		SkinCookieWindow.label.alignment=TextAnchor.MiddleLeft;
		SkinCookieWindow.label.padding.top=(int)(CookieWindowRect.width*0);
		SkinCookieWindow.label.padding.left=(int)(CookieWindowRect.width*0.01f);
		// A right padding of a quarter of the bar keeps the text clear of the two buttons at its
		// right end.
		SkinCookieWindow.label.padding.right=(int)(CookieWindowRect.width*0.25f);
		SkinCookieWindow.label.fontSize=(int)(20*wFactor*0.9f);
				
		string myText="This app use device identifiers to personalise content and ads.";

		GUI.Label (new Rect(0,0,CookieWindowRect.width,CookieWindowRect.height),myText,SkinCookieWindow.label);
		
		// OK spans 91.5% to 99.5% of the bar width and Details 83% to 91%, both at full bar height
		// and with empty text.
		if(GUI.Button(new Rect(CookieWindowRect.width*0.915f,CookieWindowRect.height*0,CookieWindowRect.width*0.08f,CookieWindowRect.height*1.00f),"",SkinCookieWindowOkButton.button))
			CookieOkButtonIsPressed=true;
		
		if(GUI.Button(new Rect(CookieWindowRect.width*0.83f,CookieWindowRect.height*0,CookieWindowRect.width*0.08f,CookieWindowRect.height*1.00f),"",SkinCookieWindowDetailsButton.button))
			CookieDetailsButtonIsPressed=true;
		
	}
	
	/// <summary>
	/// Returns false at once if consent was stored. Otherwise it returns true when the SIM country,
	/// network country or time zone points to a listed country or Europe, and also when any lookup
	/// throws or the time-zone ID is under 10 characters. It returns false only when every lookup
	/// succeeds and none matches.
	/// </summary>
	public virtual bool showCookieDialog () 
	{
		if (PlayerPrefs.GetInt("CookiesAccepted", 0) != 0) { return false;}
		
		
		//----- Europe detection to know wheter the cookie management must be done-----
		    
		          System.Collections.Generic.List<string> ListOfEuropcountryIsoCodes = new System.Collections.Generic.List<string>();
				  // Matched by exact equality against the SIM or network code after it is
				  // upper-cased.
				  ListOfEuropcountryIsoCodes.Add("AT");
				  ListOfEuropcountryIsoCodes.Add("BE");
				  ListOfEuropcountryIsoCodes.Add("BG");
				  ListOfEuropcountryIsoCodes.Add("HR");
				  ListOfEuropcountryIsoCodes.Add("CY");
				  ListOfEuropcountryIsoCodes.Add("CZ");
				  ListOfEuropcountryIsoCodes.Add("DK");
				  ListOfEuropcountryIsoCodes.Add("EE");
				  ListOfEuropcountryIsoCodes.Add("FI");
				  ListOfEuropcountryIsoCodes.Add("FR");
				  ListOfEuropcountryIsoCodes.Add("GF");
				  ListOfEuropcountryIsoCodes.Add("PF");
				  ListOfEuropcountryIsoCodes.Add("TF");
				  ListOfEuropcountryIsoCodes.Add("DE");
				  ListOfEuropcountryIsoCodes.Add("GR");
				  ListOfEuropcountryIsoCodes.Add("HU");
				  ListOfEuropcountryIsoCodes.Add("IE");
				  ListOfEuropcountryIsoCodes.Add("IT");
				  ListOfEuropcountryIsoCodes.Add("LV");
				  ListOfEuropcountryIsoCodes.Add("LT");
				  ListOfEuropcountryIsoCodes.Add("LU");
				  ListOfEuropcountryIsoCodes.Add("MT");
				  ListOfEuropcountryIsoCodes.Add("NL");
				  ListOfEuropcountryIsoCodes.Add("PL");
				  ListOfEuropcountryIsoCodes.Add("PT");
				  ListOfEuropcountryIsoCodes.Add("RO");
				  ListOfEuropcountryIsoCodes.Add("SK");
				  ListOfEuropcountryIsoCodes.Add("SI");
				  ListOfEuropcountryIsoCodes.Add("ES");
				  ListOfEuropcountryIsoCodes.Add("SE");
				  ListOfEuropcountryIsoCodes.Add("ES");
				  ListOfEuropcountryIsoCodes.Add("GB");
		
		// Set by any failed lookup; at the end it makes the method return true, so a device where
		// the checks cannot run still shows the consent bar.
		bool NoAandroidOrIosDetectionsWork=false; 
		
		    // If any call in this block throws, telephonyManager stays null and the flag is set.
		    AndroidJavaObject telephonyManager = null;
		    try{
			AndroidJavaClass jc= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		    AndroidJavaObject currentActivity= jc.GetStatic<AndroidJavaObject>("currentActivity");
		    AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
		    string Context_TELEPHONY_SERVICE = contextClass.GetStatic<string>("TELEPHONY_SERVICE");
		    telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", Context_TELEPHONY_SERVICE);
		    }catch (System.Exception){
			   NoAandroidOrIosDetectionsWork=true;
		    }
		    
		    
		    // With a null telephonyManager this call throws, so it sets the flag instead of
		    // returning.
		    try{
		        string SimCountryIso=telephonyManager.Call<string>("getSimCountryIso");//Returns the ISO country code equivalent for the SIM provider's country code
				
				// Only a two-letter code is checked. An empty or other-length code falls through
				// to the next check without setting the flag.
				if (SimCountryIso != null && SimCountryIso.Length == 2){
		                                                               SimCountryIso = SimCountryIso.ToUpper();
				                                                       for (int i = 0; i < ListOfEuropcountryIsoCodes.Count; i++) {
				                                                       	
				                                                              if (ListOfEuropcountryIsoCodes[i].Equals(SimCountryIso))
					                                                          {	
																				 return true; ///// YES need to display the cookie management dialog -> EUROPE                                     
					                                                          }
				                                                         } 				
				                                                      }
		    }catch (System.Exception){
			   NoAandroidOrIosDetectionsWork=true;
		    }
		
		    try{
                int phoneType = telephonyManager.Call<int>("getPhoneType");
			    int PHONE_TYPE_CDMA = telephonyManager.GetStatic<int>("PHONE_TYPE_CDMA");
			    // On CDMA phones the network-country check is skipped without setting the flag.
			    if (phoneType != PHONE_TYPE_CDMA){//getNetworkCountryIso() not applicable for CDMA Phones
			 
                                  string NetworkCountryIso = telephonyManager.Call<string>("getNetworkCountryIso");//Returns the ISO country code equivalent of the current registered operator's MCC (Mobile Country Code)
				                  if (NetworkCountryIso != null && NetworkCountryIso.Length == 2){
					          	                                                                  NetworkCountryIso = NetworkCountryIso.ToUpper();
					          	                                                                  for (int i = 0; i < ListOfEuropcountryIsoCodes.Count; i++) {
					          	                                                                  	
					          	                                                                        if (ListOfEuropcountryIsoCodes[i].Equals(NetworkCountryIso) == true) 
					          	                                                                           {
																												  return true; ///// YES need to display the cookie management dialog -> EUROPE                                    
					          	                                                                           }
					          	                                                                     }				
				                                                                         }
			                                          }
		    }catch (System.Exception){
			    NoAandroidOrIosDetectionsWork=true;
		    }
		
		
		    //Last chance to detect Europe
		    string tzname = "";
		    try{
		    AndroidJavaClass TimeZoneClass = new AndroidJavaClass("java.util.TimeZone");       //get default timezone
		    AndroidJavaObject TimeZone_current = TimeZoneClass.CallStatic<AndroidJavaObject>("getDefault");
		    tzname = TimeZone_current.Call<string>("getID");
		    tzname = tzname.ToLower();
		    }catch (System.Exception){
		       NoAandroidOrIosDetectionsWork=true;
		    }
		    try{
		         // 'Europe/Paris', lower-cased, contains 'euro' and returns true. 'UTC' is shorter
		         // than 10 characters and only sets the flag.
		         if(tzname.Length>=10) 
				   {
		                if(tzname.Contains("euro")==true){
				                                          return true; ///// YES need to display the cookie management dialog -> EUROPE
				                                         }
				   }else{NoAandroidOrIosDetectionsWork=true;}
		    }catch (System.Exception){
		       NoAandroidOrIosDetectionsWork=true;
		    } 
		
			    try{
		         if(tzname.Length>=10) 
				   {
		                if(tzname.Contains("europe")==true){
				                                            return true; ///// YES need to display the cookie management dialog -> EUROPE
				                                           }
				   }else{NoAandroidOrIosDetectionsWork=true;}
		    }catch (System.Exception){
		       NoAandroidOrIosDetectionsWork=true;
		    } 
		
		
		
		
		
		
		if(NoAandroidOrIosDetectionsWork==true){
												return true; 
		                                       }else{
											         return false; /////No need to display the cookie management dialog
	                                                }

		//----- End of Europe detection to know wheter the cookie management must be done-----
	}
	
	/// <summary>
	/// Decides the consent bar, creates the top-left smart banner and calls hideBanner(false), and
	/// requests an interstitial once per process. It then syncs the music button texture and the
	/// jukebox with MusicOn, which defaults to on.
	/// </summary>
	public virtual void Awake () {		
		if(showCookieDialog()==true)
			drawCookieWindow=true;
		
		AdMobAndroid.createBanner (IdBanner, AdMobAndroidAd.AD_SIZE_SMART_BANNER, AdMobAdPlacement.TOP_LEFT);
		AdMobAndroid.hideBanner (false);
		
		if(InterstitialRequested==false){InterstitialRequested=true;AdMobAndroid.requestInterstital (IdInterstitial);}
		
		PopUpHeight=0.65f;
		
		if(PlayerPrefs.GetInt("MusicOn",1)!=0)
		{GUITextureMusicButton.texture=MusicOnTexture;if(JukeBoxScript.instance!=null)JukeBoxScript.instance.Play();}
		else
			GUITextureMusicButton.texture=MusicOffTexture;
	}
	
	
	
	
	public virtual void Start () {
		// Scaling runs only at exactly 480x320, and Start runs once per scene load, so sizes
		// shrink a single time.
		if(Screen.width==480 && Screen.height==320)
		{
			ScaleLayoutGUITextsForSmallScreen();
			ScaleLayoutGUITexturesForSmallScreen();
		}
			
	}
	
	public virtual void Update () {
		// Every touch is tested against every button. A hit fires the action only when that
		// button's latch is clear.
		foreach (Touch touch in Input.touches) 
		{
			// A single touch off a button clears its pressed flag, so the next touch on it fires
			// again.
			if(GUITextPlayButton.HitTest(touch.position))
			{
				if(GUITextPlayButtonStillPressed==false)
				{
					GUITextPlayButtonStillPressed=true;
					BlinkPlayButtonGUIText();
				}
			}
			else if(Input.touchCount==1)
				GUITextPlayButtonStillPressed=false;
				
			if(GUITextCreditsButton.HitTest(touch.position))
			{
				if(GUITextCreditsButtonStillPressed==false)
				{
					GUITextCreditsButtonStillPressed=true;
					BlinkCreditsButtonGUIText();
				}
			}
			else if(Input.touchCount==1)
				GUITextCreditsButtonStillPressed=false;	
			
			if(GUITextQuitButton.HitTest(touch.position))
			{
				if(GUITextQuitButtonStillPressed==false)
				{
					GUITextQuitButtonStillPressed=true;
					BlinkQuitButtonGUIText();
				}
			}
			else if(Input.touchCount==1)
				GUITextQuitButtonStillPressed=false;
			
			if(GUITextureMusicButton.HitTest(touch.position))
			{
				if(GUITextureMusicButtonStillPressed==false)
				{
					GUITextureMusicButtonStillPressed=true;
					ChangeGUITextureMusicButton();
				}
			}
			else if(Input.touchCount==1)
				GUITextureMusicButtonStillPressed=false;	

			if(GUITextureRateButton.HitTest(touch.position))
			{
				if(GUITextureRateButtonStillPressed==false)
				{
					GUITextureRateButtonStillPressed=true;
					// Records RateButtonPressed=1 in PlayerPrefs, then opens the store listing.
					PlayerPrefs.SetInt("RateButtonPressed",1);
					Application.OpenURL("market://details?id=com.telnevo.laneracer3d");
				}
			}
			else if(Input.touchCount==1)
				GUITextureRateButtonStillPressed=false;
		}
		
		// With no fingers down every latch is released, including after multi-touch, where the
		// per-touch else branches do not run.
		if(Input.touchCount==0){
		    GUITextureMusicButtonStillPressed=false;
			GUITextPlayButtonStillPressed=false;
			GUITextCreditsButtonStillPressed=false;
			GUITextQuitButtonStillPressed=false;
			GUITextureRateButtonStillPressed=false;
		}
	}

	public virtual void BlinkPlayButtonGUIText () {
		// Loads the SelectCar scene immediately.
		Application.LoadLevel("SelectCar");
	}
	
	public virtual void BlinkCreditsButtonGUIText () {
		// Only sets the flag; the popup appears on the next OnGUI pass.
		CreditsMenuButtonIsClicked=true;
	}
	
	public virtual void BlinkQuitButtonGUIText () {
		Application.Quit();
	}
	
	/// <summary>
	/// Flips the saved MusicOn value (missing counts as on), pauses or resumes the jukebox if one
	/// exists, and swaps the button texture to match.
	/// </summary>
	public virtual void ChangeGUITextureMusicButton () {
		if(PlayerPrefs.GetInt("MusicOn",1)!=0)
		{
			 if(JukeBoxScript.instance!=null)JukeBoxScript.instance.Pause();
			GUITextureMusicButton.texture=MusicOffTexture;
			PlayerPrefs.SetInt("MusicOn",0);
		}
		else
		{
			if(JukeBoxScript.instance!=null)JukeBoxScript.instance.Play();
			GUITextureMusicButton.texture=MusicOnTexture;
			PlayerPrefs.SetInt("MusicOn",1);
		}
	}
	
	public virtual void ScaleLayoutGUITextsForSmallScreen () {
		// The (int) cast truncates, so a 25-point font becomes 16 (25*0.65=16.25).
		GUITextQuitButton.fontSize   =(int) (GUITextQuitButton.fontSize    * ScaleRatio);
		GUITextPlayButton.fontSize   =(int) (GUITextPlayButton.fontSize    * ScaleRatio);
		GUITextCreditsButton.fontSize=(int) (GUITextCreditsButton.fontSize * ScaleRatio);
	}
	
	public virtual void ScaleLayoutGUITexturesForSmallScreen () {
		// Rect is a struct, so the inset is copied, shrunk and written back. Only width and height
		// change, and x and y stay as they were.
		Rect MusicButtonInset = GUITextureMusicButton.pixelInset;
		MusicButtonInset.width  = MusicButtonInset.width  * ScaleRatio;
		MusicButtonInset.height = MusicButtonInset.height * ScaleRatio;
		GUITextureMusicButton.pixelInset = MusicButtonInset;
		Rect RateButtonInset = GUITextureRateButton.pixelInset;
		RateButtonInset.width  = RateButtonInset.width  * ScaleRatio;
		RateButtonInset.height = RateButtonInset.height * ScaleRatio;
		GUITextureRateButton.pixelInset = RateButtonInset;
	}
	
}
