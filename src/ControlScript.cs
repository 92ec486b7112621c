/*
 * Runs the game's menus, vehicle spawning and session flow from a single scene. Start copies
 * Inspector settings into static fields, which outlive scene reloads, seeds PlayerPrefs defaults,
 * and sets up ads, analytics and the free or premium UI. Menu handlers switch NGUI panels under
 * the object tagged "NGUI" and spawn preview vehicles. OnGUI spawns the playable vehicle once
 * vehicleIndex is set and no vehicle exists. Update watches that vehicle for falls, empty fuel or
 * full damage, runs the game-over and premium popup flow, and sends escape to the open panel's
 * back handler. Leaving play, respawning and applying settings all reload the scene, and
 * FixedUpdate glides the camera between menu poses.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start publishes the latest loaded instance through Instance, and much of the state it sets up is
/// mirrored into statics so other scripts can read it without a reference.
/// </summary>
public class ControlScript : MonoBehaviour
{
	/// <summary>
	/// Ad unit and analytics identities per store; AdmobID, AnalyticsID and AnalyticsApp choose
	/// between the Amazon and Google Play sets using the Amazon flag.
	/// </summary>
	public const string AppleAdmob = "<ios-admob-ad-unit-id>";
	public const string AppleAnalyticsID = "<ios-analytics-tracking-id>";
	public const string AppleAnalyticsApp = "Stunt Car Driving Sim iOS";

	public const string GooglePlayAdmob = "<googleplay-admob-ad-unit-id>";
	public const string GooglePlayAnalyticsID = "<googleplay-analytics-tracking-id>";
	public const string GooglePlayAnalyticsApp = "Stunt Car Driving Sim Android";
    
	public const string AmazonAdmob = "<amazon-admob-ad-unit-id>";
	public const string AmazonAnalyticsID = "<amazon-analytics-tracking-id>";
	public const string AmazonAnalyticsApp = "Stunt Car Driving Sim Amazon";

	public const string WindowsAdmob = "<windows-admob-ad-unit-id>";
	public const string WindowsAnalyticsID = "<windows-analytics-tracking-id>";
	public const string WindowsAnalyticsApp = "Stunt Car Driving Sim Windows";

	/// <summary>
	/// Selects the Amazon identities and store links instead of the Google Play ones in the
	/// selectors, in Start and in MultiplayerAppLink.
	/// </summary>
	public bool Amazon;

	/// <summary>
	/// Inspector switch that Start copies to the static premiumVersion. When it is set, ads, the
	/// banner subscription, the premium popup and the free-version UI changes are all skipped.
	/// </summary>
	public bool premiumVersionToggle;
	/// <summary>
	/// Frame time in milliseconds scaled by Time.timeScale, set each Update; for example 0.02 s at
	/// timeScale 0.5 gives 10.
	/// </summary>
	public static float delta;
	/// <summary>
	/// Unscaled frame time in milliseconds; 0.02 s gives 20.
	/// </summary>
	public static float frameDelta;
	/// <summary>
	/// Fixed step times 100, set in FixedUpdate; a 0.02 s step gives 2.
	/// </summary>
	public static float fixedDelta;
	/// <summary>
	/// When set, OnGUI's spawn branch never runs, and Update shows the HUD as soon as the camera
	/// has a target.
	/// </summary>
	public bool noMenu;
	public bool noHud;
	/// <summary>
	/// Prefab behind the current spawn or preview. While it is non-null OnGUI will not spawn
	/// another vehicle, so StartGame and startMultiPlayer clear it to hand over to OnGUI.
	/// </summary>
	private GameObject vehicle;
	/// <summary>
	/// Live instance: the vehicle select or garage preview, or the driven vehicle. Update, Respawn
	/// and BacktoMenu reach its VehicleParent through newVehicleScript.
	/// </summary>
	private GameObject newVehicle;
	private VehicleParent newVehicleScript;
	/// <summary>
	/// Index into vehicles for OnGUI to spawn. -1 means nothing has been requested, which holds on
	/// a plain load until StartGame, a respawn or the multiplayer path sets it.
	/// </summary>
	private int vehicleIndex = -1;
	/// <summary>
	/// Indexed by the sparse vehicle ids used throughout this class (0, 2, 3, 5, 6, 7, 11, 13, 14,
	/// 16, 17), so it needs at least 18 entries.
	/// </summary>
	public GameObject[] vehicles;
	/// <summary>
	/// Vehicle id in that same numbering. GetVehicleName rewrites it from vehicleSelection as a
	/// side effect, so every caller of GetVehicleName also moves it.
	/// </summary>
	public int currentVehicle;
	public static Vector3 spawnPoint;
	/// <summary>
	/// Spawn position OnGUI uses. It is overwritten with the selected map's spawn before each
	/// single-player spawn.
	/// </summary>
	public Vector3 spawnPointSet    = new Vector3(0,7,30);
	public Vector3 spawnRotation    = Vector3.forward;
	/// <summary>
	/// Static copy of spawnRotation. Update also uses it to face a vehicle that it resets after a
	/// fall.
	/// </summary>
	public static Vector3 spawnRot;
	public Transform mainCam;
	public static Transform cam;
	public static CameraScript camScript;
	public Transform rocketJump;
	public static RocketJump jumpScript;
	/// <summary>
	/// Passed to each spawned vehicle's autoShift.
	/// </summary>
	private bool automaticShift = true;
	public GameObject title;
	public bool setBoostPower = true;
	/// <summary>
	/// Passed to each spawned vehicle. With setBoostPower on, values 2, 3 and 4 make OnGUI raise
	/// the vehicle's boost burn rate or power to fixed minimums.
	/// </summary>
	private int boostType;
	/// <summary>
	/// Height below which Update moves the vehicle back to the active map's spawn.
	/// </summary>
	public float fallLimit = -50;

        public bool useMetricUnits;
        public static bool metricUnits;

	public Transform hud;
	public Material[] hudBoostMaterials;
	private HUDScript hudScript;
	public static Material[] boostMaterials;

	public Transform tireMarkObject;
	public static Transform tireMark;
	/// <summary>
	/// Tire mark settings, copied to the statics below in Start.
	/// </summary>
	public int tireMarkLengthSet    = 100;
	public int tireMarkQualitySet   = 10;
	public int tireMarkTimeSet      = 10000;
	public static int tireMarkLength;
	public static int tireMarkQuality;
	public static int tireMarkTime;

	/// <summary>
	/// Input Manager axis and button names. Start copies each one to its matching static field;
	/// restartButton is also read directly in Update.
	/// </summary>
	public string accelAxis         = "Accel";
	public string gasAxis           = "Gas";
	public string brakeAxis         = "Brake";
	public string steerAxis         = "Horizontal";
	public string flipAxis          = "Vertical";
	public string rollAxis          = "Roll";
	public string boostButton       = "Boost";
	public string ebrakeButton      = "EBrake";
	public string upShiftButton     = "UpShift";
	public string downShiftButton   = "DownShift";
	public string camAxisX          = "CameraX";
	public string camAxisY          = "CameraY";
	public string changeCamModeButton = "Camera Mode";
	public string changeCamPosButton = "Camera Pos";
	public string lookBackButton    = "Fire2";
	public string resetButton       = "Reset";
	public string respawnButton     = "Respawn";
	public string restartButton     = "Restart";

	public static string accelAxisStatic;
	public static string gasAxisStatic;
	public static string brakeAxisStatic;
	public static string steerAxisStatic;
	public static string flipAxisStatic;
	public static string rollAxisStatic;
	public static string boostButtonStatic;
	public static string ebrakeButtonStatic;
	public static string upShiftButtonStatic;
	public static string downShiftButtonStatic;
	public static string camAxisXStatic;
	public static string camAxisYStatic;
	public static string changeCamModeButtonStatic;
	public static string changeCamPosButtonStatic;
	public static string lookBackButtonStatic;
	public static string resetButtonStatic;
	public static string respawnButtonStatic;
	public static string restartButtonStatic;

	public bool adShown;
	public bool adLoaded;
	/// <summary>
	/// Click URL from the last banner event. The literal "default" means none has arrived yet, and
	/// the IAS handlers then open moreGamesLink instead.
	/// </summary>
	public string adURL = "default";

	public Material skyboxMaterial;
	public GameObject realSky;
	/// <summary>
	/// Set by GraphicsToggle. SettingsBack then saves the level and reloads the scene.
	/// </summary>
	public bool settingsChanged;
	/// <summary>
	/// Set from OnGUI while escape is held in game. Update acts on it after 0.2 s.
	/// </summary>
	public bool backButton;
	public float backButtonTimer;
	public float escapeTimer;

	/// <summary>
	/// Static so it survives the reload that BackToGarage starts. After that reload, Update opens
	/// the online garage once the Loading panel is hidden.
	/// </summary>
	private static bool QuitToGarage    = false;
	/// <summary>
	/// Set when the garage is reached by that return path, for other scripts to read.
	/// </summary>
	public static bool LoginFromGarage  = false;

	public GameObject tankFireButton;
	public GameObject tankTutorial;

	/// <summary>
	/// Pose the camera glides to in vehicle select, and the point it orbits afterwards; both are
	/// driven by FixedUpdate.
	/// </summary>
	public Transform camTargetVS;
	public Transform camLookAtVS;
	public bool moveCamVS;
	public bool moveCamDefault;
	public bool moveCamGarage;
	public bool orbitCamVS;
	public int vehicleSelection;
	/// <summary>
	/// Where the vehicle select preview spawns and the direction it faces.
	/// </summary>
	public Vector3 spawnPointVS = new Vector3(-65, 28, -228);
	public Vector3 spawnRotationVS = new Vector3(100, 0, -145f);
	/// <summary>
	/// Camera pose that FixedUpdate returns to while moveCamDefault is set.
	/// </summary>
	private Vector3 camPosDefault = new Vector3(30,10,-20);
	private Quaternion camRotDefault = Quaternion.Euler(11.8f,7,1);
	/// <summary>
	/// Camera pose, and preview vehicle pose, for the online garage.
	/// </summary>
	private Vector3 camPosGarage = new Vector3(253.5f,1.78f,-37);
	private Quaternion camRotGarage = Quaternion.Euler(14,143,1);
	private Vector3 vehiclePosGarage = new Vector3(256,0,-48);
	private Quaternion vehicleRotGarage = Quaternion.Euler(0,16,0);

	/// <summary>
	/// Static flag that Respawn sets before a reload. Start then keeps currentVehicleStatic, and
	/// OnGUI starts play with that vehicle instead of showing the menu.
	/// </summary>
	public static bool respawning = false;
	public static string moreGamesLink = "http://www.games-portal.example/tag/unity";
	/// <summary>
	/// When set, Update saves a screenshot every screenshotTimerMax seconds.
	/// </summary>
	public static bool screenshotOption = false;
	public static float screenshotTimer = 0f;
	public static float screenshotTimerMax = 4F;

	/// <summary>
	/// Vehicle id kept across reloads. Start overwrites it with the Inspector value unless a
	/// respawn is in progress.
	/// </summary>
	public static int currentVehicleStatic = 2;
	/// <summary>
	/// Quality level 0 to 2, mirrored from PlayerPrefs. Level 0 also swaps the skybox and drops
	/// shadows and scenery extras at spawn.
	/// </summary>
	public static int graphicsLevel = 0;
	/// <summary>
	/// Colour used on single-player vehicles; it survives reloads. In online views ApplyColour
	/// replaces it with the stored colour of the selected vehicle.
	/// </summary>
	public static Color vehicleColour = Color.white;
	/// <summary>
	/// Switched by the mode button in vehicle select. Free play on the classic map removes the
	/// pickups at spawn, and the help text reports the highscore as disabled.
	/// </summary>
	public static bool challengeMode = false;
	public static string premiumLink = "https://play.google.com/store/apps/details?id=com.example.stuntsimulator";
	/// <summary>
	/// True until the first game over of a run has raised the premium popup, or until the player
	/// opts out or premium is on. While it is true, Update shows the popup instead of the game-over
	/// screen.
	/// </summary>
	public static bool firstGameOver = true;
	public static bool premiumVersion = false;

	public string AppVersion = "1.0";
	/// <summary>
	/// Set in Start on every load.
	/// </summary>
	public static ControlScript Instance;

	/// <summary>
	/// Activated by ModeSelect and by the garage return path; OnlineLobbyBack deactivates it.
	/// </summary>
	public GameObject PhotonObject;

	public bool multiPlayer;
	/// <summary>
	/// Vehicle id read from the MultiPlayerVehicle preference when a match starts.
	/// </summary>
	public int multiPlayerVehicle;
	public GameObject[] multiPlayerVehicles;

	/// <summary>
	/// Scenery shown only while the online garage is open.
	/// </summary>
	public GameObject GarageObjects;

	/// <summary>
	/// Highest vehicleSelection slot. The left and right handlers wrap between 0 and this value,
	/// which matches the eleven slots GetVehicleName knows.
	/// </summary>
	public int maxVehicles = 10;
	/// <summary>
	/// Countdown to the premium popup. -1 means idle, a positive value counts down each Update, and
	/// the first value in (-1, 0] shows the popup once and parks the timer at -1.
	/// </summary>
	public float popupTimer = -1f;
	public float maxPopupTimer = 1f;
	public Color multiPlayerColour = Color.gray;

    /// <summary>
    /// Ad unit for this build's store; any build not flagged Amazon gets the Google Play unit.
    /// </summary>
    public string AdmobID() {
		if ( Amazon )
		{
			return AmazonAdmob;
		}
		else
		{
			return GooglePlayAdmob;
		}
	}

	/// <summary>
	/// Analytics tracking id chosen the same way as AdmobID.
	/// </summary>
	public string AnalyticsID() {
		if ( Amazon )
		{
			return AmazonAnalyticsID;
		}
		else
		{
			return GooglePlayAnalyticsID;
		}
	}

	/// <summary>
	/// App name reported to analytics, chosen the same way.
	/// </summary>
	public string AnalyticsApp() {
		if ( Amazon )
		{
			return AmazonAnalyticsApp;
		}
		else
		{
			return GooglePlayAnalyticsApp;
		}
	}

	public MapSelection mapSelection;
	/// <summary>
	/// Chosen map. MapSelectLeft and MapSelectRight flip between the two values, and OnGUI uses the
	/// choice to pick the spawn point and map objects.
	/// </summary>
	public enum MapSelection {
		FOGArena,
		BlockFort
	};

	/// <summary>
	/// Per-map spawn points, used by OnGUI at spawn and by Update when a vehicle falls below
	/// fallLimit.
	/// </summary>
	public Vector3 FOGArenaSpawn = new Vector3(0, 7, 30);
	public GameObject ClassicMap;

	public Vector3 BlockMapSpawn = new Vector3(130, 7, 700);
	public GameObject BlockMap;

	/// <summary>
	/// Last averaged FPS. It is kept between intervals so the label colour holds steady.
	/// </summary>
	public float fpsTemp;

	/// <summary>
	/// Seconds over which frame rates are averaged for the FPS label.
	/// </summary>
	public float updateInterval = 0.5F; 
	
	private float accum   = 0; // FPS accumulated over the interval
	private float frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	private void OnEnable()
	{
		// Subscribes only in the free version. OnDisable unsubscribes under the same test, so
		// premiumVersionToggle has to stay the same while the component is enabled to keep
		// subscribe and unsubscribe paired.
		if ( !premiumVersionToggle ) {
			MoreGamers.OnBannerReceived += HandleBannerReceived;
		}
	}

	private void OnDisable()
	{
		if ( !premiumVersionToggle ) {
			MoreGamers.OnBannerReceived -= HandleBannerReceived;
		}
	}

	/// <summary>
	/// Keeps the click URL of the latest banner for IASMainMenu and IASGameOver.
	/// </summary>
	void HandleBannerReceived (object sender, MG.Events.EventBannerArgs args)
	{
		adURL = args.ClickURL;
	}

	private void Start ()
	{
		// Store-specific links for the more-games and premium buttons; these statics are
		// reassigned on every load.
		if ( !Amazon ) {
			moreGamesLink = "https://play.google.com/store/apps/developer?id=ExamplePublisher";
			premiumLink = "https://play.google.com/store/apps/details?id=com.example.stuntsimulator";
		}
		else {
			moreGamesLink = "amzn://apps/android?s=ExamplePublisher";
			premiumLink = "amzn://apps/android?p=com.example.stuntsimulator";
        }

		// Hides the notifications setting and stores it as disabled on every start.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("NotificationsButton").gameObject.SetActive(false);
		PlayerPrefs.SetString("Notifications", "Disabled");

		// Analytics
		Analytics ga = GameObject.Find("MoreGamers Listener").GetComponent<Analytics>(); 
		if ( !ga ) {
			// Reuses the Analytics component on the listener object or adds one, then gives it
			// this store's identity. An object with that name must exist in the scene.
			ga = GameObject.Find ("MoreGamers Listener").AddComponent <Analytics>();
		}
		ga.trackingID = AnalyticsID();
		ga.appName = AnalyticsApp();
		ga.appVersion = AppVersion;

		// The inspector vehicle is copied to the static field, and the static is copied back below.
		// That keeps both the same for the title and colour choices below. A respawn keeps the
		// static, so the vehicle that was played spawns again.
		if ( !respawning ) { currentVehicleStatic = currentVehicle; }

		// Registers HandleNotification as the callback for incoming push messages.
		GameThrive.Init("<gamethrive-app-id>", "<google-project-number>", HandleNotification);
		if ( !PlayerPrefs.HasKey("Notifications") ) {
			PlayerPrefs.SetString("Notifications", "Enabled");
			GameThrive.SendTag("Notifications", "Enabled");
        }

		//Set static variables to the same as the public ones in the Inspector
		Instance = this;
		// Start runs again after each reload, so Instance and every static below are reassigned on
		// each load.
		premiumVersion = premiumVersionToggle;
		// Reads back the value fixed above, so a respawn restores the vehicle that was being
		// played before the reload.
		currentVehicle = currentVehicleStatic;
		accelAxisStatic = accelAxis;
		gasAxisStatic = gasAxis;
		brakeAxisStatic = brakeAxis;
		steerAxisStatic = steerAxis;
		flipAxisStatic = flipAxis;
		rollAxisStatic = rollAxis;
		boostButtonStatic = boostButton;
		ebrakeButtonStatic = ebrakeButton;
		upShiftButtonStatic = upShiftButton;
		downShiftButtonStatic = downShiftButton;
		camAxisXStatic = camAxisX;
		camAxisYStatic = camAxisY;
		changeCamModeButtonStatic = changeCamModeButton;
		changeCamPosButtonStatic = changeCamPosButton;
		lookBackButtonStatic = lookBackButton;
		resetButtonStatic = resetButton;
		respawnButtonStatic = respawnButton;
		restartButtonStatic = restartButton;
		spawnPoint = spawnPointSet;
		spawnRot = spawnRotation;
		cam = mainCam;
		boostMaterials = hudBoostMaterials;
		metricUnits = useMetricUnits;
		tireMark = tireMarkObject;
		tireMarkLength = tireMarkLengthSet;
		tireMarkQuality = tireMarkQualitySet;
		tireMarkTime = tireMarkTimeSet;

		// The camera and HUD are optional. rocketJump is not, because its component is fetched
		// without a check.
		if( cam ){
			camScript = cam.GetComponent<CameraScript>();
		}
		if( hud ){
			hudScript = hud.GetComponent<HUDScript>();
		}
		jumpScript = rocketJump.GetComponent<RocketJump>();

		if ( !premiumVersion ) {
			// Free version only: set up ads and preload an interstitial, which StartGame, Respawn
			// and OnGUI's respawn path show later.
			AdmobAd.Instance().Init(AdmobID());
			AdmobAd.Instance().LoadInterstitialAd(true);
        }

		//Setup Highscore, Graphics, Sounds and Statistics
		if( !PlayerPrefs.HasKey("Highscore") ){
			PlayerPrefs.SetInt("Highscore", 0);
		}
		if( !PlayerPrefs.HasKey("GraphicsLevel") ){
			// Default graphics level 2, which the labels call High.
			PlayerPrefs.SetInt("GraphicsLevel", 2);
		}
		if( !PlayerPrefs.HasKey("AudioLevel") ){
			// AudioLevel is applied directly as the listener volume; 0 mutes. SoundToggle stores 0
			// or 1.
			PlayerPrefs.SetInt("AudioLevel", 0);
		}
		if( !PlayerPrefs.HasKey("PremiumPopup") ){
			PlayerPrefs.SetInt("PremiumPopup", 0);
		}
		// A player who chose not to see the premium popup again starts every run with
		// firstGameOver false.
		if ( PlayerPrefs.GetInt("PremiumPopup") == 1 ) {
			firstGameOver = false;
		}
		// Play counters per vehicle. OnGUI increments them on each single-player spawn, and
		// Statistics compares them.
		if( !PlayerPrefs.HasKey("RWDCar") ){
			PlayerPrefs.SetInt("RWDCar", 0);
		}
		if( !PlayerPrefs.HasKey("Bike") ){
			PlayerPrefs.SetInt("Bike", 0);
		}
		if( !PlayerPrefs.HasKey("MonoBike") ){
			PlayerPrefs.SetInt("MonoBike", 0);
		}
		if( !PlayerPrefs.HasKey("Limo") ){
			PlayerPrefs.SetInt("Limo", 0);
		}
		if( !PlayerPrefs.HasKey("Mini") ){
			PlayerPrefs.SetInt("Mini", 0);
		}
		if( !PlayerPrefs.HasKey("MonsterTruck") ){
			PlayerPrefs.SetInt("MonsterTruck", 0);
		}
		if( !PlayerPrefs.HasKey("Tank") ){
			PlayerPrefs.SetInt("Tank", 0);
		}
		if( !PlayerPrefs.HasKey("3Wheeler") ){
			PlayerPrefs.SetInt("3Wheeler", 0);
		}
		if( !PlayerPrefs.HasKey("Racer") ){
			PlayerPrefs.SetInt("Racer", 0);
		}
		if( !PlayerPrefs.HasKey("MuscleCar") ){
			PlayerPrefs.SetInt("MuscleCar", 0);
		}
		if( !PlayerPrefs.HasKey("SportsCar") ){
			PlayerPrefs.SetInt("SportsCar", 0);
		}
		// Counters shown in Statistics.
		if( !PlayerPrefs.HasKey("CoinWins") ){
			PlayerPrefs.SetInt("CoinWins", 0);
		}
		if( !PlayerPrefs.HasKey("CoinBest") ){
			PlayerPrefs.SetInt("CoinBest", 0);
		}
		if( !PlayerPrefs.HasKey("InfectionSurvivorWins") ){
			PlayerPrefs.SetInt("InfectionSurvivorWins", 0);
		}
		if( !PlayerPrefs.HasKey("InfectionZombieWins") ){
			PlayerPrefs.SetInt("InfectionZombieWins", 0);
		}
		if( !PlayerPrefs.HasKey("MultiPlayerVehicle") ){
			// Online vehicle id; 0 is the RWD Car.
			PlayerPrefs.SetInt("MultiPlayerVehicle", 0);
		}
		// The graphics level and volume come from preferences on every load.
		graphicsLevel = PlayerPrefs.GetInt("GraphicsLevel");
		AudioListener.volume = PlayerPrefs.GetInt("AudioLevel");
		// If the stored level differs from the active quality, the loading panel is shown, the
		// level is applied and the scene reloads. On the next load the two match, so this happens
		// once per change.
		if( QualitySettings.GetQualityLevel() != graphicsLevel){
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("LoadingGraphics").gameObject.SetActive(true);
			QualitySettings.SetQualityLevel(graphicsLevel, false);
			Application.LoadLevel(Application.loadedLevel);
		}
		// Low quality replaces the skybox material with the realSky object.
		if( graphicsLevel == 0 ){
			RenderSettings.skybox = null;
			realSky.gameObject.SetActive(true);
		}
		UILabel HighscoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("Highscore").GetComponent<UILabel>();
		// "n0" adds group separators and no decimals; for example 12345 shows as 12,345 under an
		// English culture.
		HighscoreLabel.text = "Highscore:\n" + PlayerPrefs.GetInt("Highscore").ToString("n0");
		if( !PlayerPrefs.HasKey("UpdatesPopup") ){
			// Seeds the last-seen version that CloseDailyBonusPopup compares against.
			PlayerPrefs.SetString("UpdatesPopup", "1.0");
		}

		//Setup MoreGames listener
		MoreGamers MoreGamersObject = GameObject.Find("MoreGamers Listener").GetComponent<MoreGamers>();
		if ( !MoreGamersObject ) {
			MoreGamersObject = GameObject.Find ("MoreGamers Listener").AddComponent<MoreGamers>();
		}

		if ( !premiumVersion ) {
			UILabel MoreGamersLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("TitleFree").transform.Find("Label").gameObject.GetComponent<UILabel>();
			// Free version: the title text and game id depend on the vehicle this build starts
			// with. An id with no branch here, such as 17, keeps the label's scene text and the
			// component's existing id.
			if( currentVehicle == 0 ){
				MoreGamersLabel.text = "Stunt Car Driving Simulator";
				MoreGamersObject.m_moreGamersGameID = "44";
			} else if( currentVehicle == 2 ){
				MoreGamersLabel.text = "Stunt Bike Simulator";
				MoreGamersObject.m_moreGamersGameID = "45";
			}else if( currentVehicle == 3 ){
				MoreGamersLabel.text = "Stunt MonoBike Simulator";
				MoreGamersObject.m_moreGamersGameID = "56";
			}else if( currentVehicle == 5 ){
				MoreGamersLabel.text = "Stunt Limo Simulator";
				MoreGamersObject.m_moreGamersGameID = "57";
			}else if( currentVehicle == 6 ){
				MoreGamersLabel.text = "Stunt Mini Simulator";
				MoreGamersObject.m_moreGamersGameID = "58";
			}else if( currentVehicle == 7 ){
				MoreGamersLabel.text = "Stunt Monster Truck Simulator";
				MoreGamersObject.m_moreGamersGameID = "46";
			}else if( currentVehicle == 11 ){
				MoreGamersLabel.text = "Stunt Tank Simulator";
				MoreGamersObject.m_moreGamersGameID = "61";
			}else if( currentVehicle == 13 ){
				MoreGamersLabel.text = "Stunt 3-Wheeler Simulator";
				MoreGamersObject.m_moreGamersGameID = "59";
			}else if( currentVehicle == 14 ){
				MoreGamersLabel.text = "Stunt Racing Simulator";
				MoreGamersObject.m_moreGamersGameID = "60";
			}else if( currentVehicle == 16 ){
				MoreGamersLabel.text = "Stunt Muscle Car Simulator";
				MoreGamersObject.m_moreGamersGameID = "32";
			}


			// The title text also becomes the prefix for every analytics event sent by the link
			// and ad handlers.
			ga.newLevelAnalyticsEventPrefix = MoreGamersLabel.text;

			// Swaps in the free retry button.
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("RetryButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("RetryButtonFree").gameObject.SetActive(true);

			UILabel QuickSelectLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("Title").transform.Find("ChangeColour").GetComponent<UILabel>();
			// Vehicle and colour switching are premium features here: the arrows and the mode and
			// colour controls are hidden, the premium button shown, and challenge mode is forced
			// on.
			QuickSelectLabel.text = "Only available in Premium Version";
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("RightArrow").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("LeftArrow").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ColourButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("PremiumButton").gameObject.SetActive(true);
			challengeMode = true;

			//Show Banner Advert
			if ( !premiumVersion ) {
				MG.Utils.Singleton<MoreGamers>.Instance.banner(MG.Enums.BannerSize.Leaderboard);
			}
			// The free Muscle Car build starts yellow; this runs on every load.
			if( currentVehicleStatic == 16 ){
				vehicleColour = Color.yellow;
            }
		} else {
			// Premium: no premium popup and no internal ad backgrounds.
			firstGameOver = false;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("IASBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("IASBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("IASBG").gameObject.SetActive(false);
		}
	}
	
	private void Update ()
	{
		// The garage return path from BackToGarage: waits for the Loading panel to close, opens
		// the garage and reactivates the Photon object.
		if ( QuitToGarage && !GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.activeSelf ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
			OnlineGarage();
			QuitToGarage = false;
			PhotonObject.SetActive(true);
			LoginFromGarage = true;
        }

		// The FPS counter runs only while the ping label is visible, and startMultiPlayer is what
		// turns that label on.
		if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.activeSelf ) {
			UILabel FPSLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").GetComponent<UILabel>();
			// Sums per-frame rates and averages them every updateInterval. For example, 30 frames
			// of 1/60 s at timeScale 1 add up to 1800, and 1800 / 30 shows FPS: 60. timeleft
			// starts at 0, so the first frame reports at once.
			timeleft -= Time.deltaTime;
			accum += Time.timeScale/Time.deltaTime;
			++frames;
			
			// Interval ended - update GUI text and start new interval
			if( timeleft <= 0.0 )
			{
				FPSLabel.text = "FPS: " + (accum/frames).ToString("n0");
				fpsTemp = (accum/frames);
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}

			// Colour bands: above 19 is white, above 9 up to 19 is yellow, and 9 or below is red.
			if ( fpsTemp > 19 ) {
				FPSLabel.color = Color.white;
			} else if ( fpsTemp > 9 ) {
				FPSLabel.color = Color.yellow;
			} else {
				FPSLabel.color = Color.red;
			}
		}

		// Because OnGUI keeps setting the flag while escape is held, the timer runs until it
		// reaches 0.2 s. Then the flag resets and single player returns to the menu; in a match
		// nothing further happens.
		if ( backButton ) {
			backButtonTimer += Time.deltaTime;
			if ( backButtonTimer >= 0.2F ) {
				backButton = false;
				backButtonTimer = 0;
				if ( !multiPlayer ) {
					BacktoMenu();
                }
			}
        }

		// With the 4 s maximum, a screenshot is saved on the first frame after more than 4 s have
		// accumulated, and the count restarts from 0.
		if( screenshotOption ){
			screenshotTimer += Time.deltaTime;
			if( screenshotTimer > screenshotTimerMax ){
				StartCoroutine( ScreenshotManager.Save("Screenshot", "StuntCarSimScreenshots", false) );
				screenshotTimer = 0;
			}
		}

		delta = (Time.deltaTime*1000)*Time.timeScale;
		frameDelta = Time.deltaTime*1000;

		// Restart reloads at normal speed. respawning is not set, so the new load shows the menu
		// instead of spawning.
		if (Input.GetButtonDown(restartButton) ){
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
		}

		if( newVehicle ){
			// Fall reset: move to the spawn of whichever map object is active, face spawnRot, stop
			// all motion and mark the vehicle as crashing.
			if( newVehicle.transform.position.y < fallLimit ){
				if ( ClassicMap.activeSelf ) {
					newVehicle.rigidbody.MovePosition(FOGArenaSpawn);
				} else if ( BlockMap.activeSelf ) {
					newVehicle.rigidbody.MovePosition(BlockMapSpawn);
				}
				newVehicle.rigidbody.MoveRotation(Quaternion.LookRotation(spawnRot, Vector3.up));
				newVehicle.rigidbody.velocity = Vector3.zero;
				newVehicle.rigidbody.angularVelocity = Vector3.zero;
				newVehicleScript.crashing = true;
			}
			// Shows the game-over screen once per run. It needs the GameOver panel still hidden
			// and the HUD visible, and it is skipped while firstGameOver is true, because the
			// block below handles that case.
			if ( newVehicleScript.fuel <= 0 || newVehicleScript.damage >= 1 ) {
				if ( !firstGameOver ) {
					if( GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.activeSelf == false ){
						if( hud.gameObject.activeSelf ){
							UILabel FailedReasonLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("FailedReason").transform.Find("Label").GetComponent<UILabel>();
							if ( newVehicleScript.fuel <= 0 ) {
								FailedReasonLabel.text = "Out of fuel!";
							} else {
								FailedReasonLabel.text = "Too much damage!";
							}

							GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
							GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.SetActive(true);
							hud.gameObject.SetActive(false);

							// Total is score plus survival time. The label rounds it, but the
							// highscore is stored truncated: 1200 + 45.7 shows 1,246 but saves
							// 1245.
							float totalScore = newVehicleScript.score + newVehicleScript.survivalTime;
							UILabel TotalScoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("TotalScoreText").transform.Find("Label").GetComponent<UILabel>();
							TotalScoreLabel.text = "Total Score:\n" + totalScore.ToString("n0");
							if( totalScore > PlayerPrefs.GetInt("Highscore") ){
								PlayerPrefs.SetInt("Highscore", (int)totalScore);
							}

							UILabel HighscoreLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").transform.Find("HighScoreText").transform.Find("Label").GetComponent<UILabel>();
							HighscoreLabel.text = "HighScore:\n" + PlayerPrefs.GetInt("Highscore").ToString("n0");
							
							// Releases all held controls so no input stays latched behind the
							// game-over panel.
							newVehicleScript.GasPedalOff();
							newVehicleScript.BrakePedalOff();
							newVehicleScript.LeftOff();
							newVehicleScript.RightOff();
							newVehicleScript.BoostOff();
						}
					}
				}
			}
			if ( newVehicleScript.fuel <= 0 || newVehicleScript.damage >= 1 ) {
				// First game over of the run: hide the game UI and start the popup countdown. On
				// later frames firstGameOver is false but the HUD stays hidden, so the game-over
				// screen waits until ClosePremiumPopup shows the HUD again.
				if ( firstGameOver ) {
					GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
					hud.gameObject.SetActive(false);
					popupTimer = maxPopupTimer;
					firstGameOver = false;
                }
            }
			// With maxPopupTimer 1, the timer drops below 0 after about a second of frames. The
			// first value in (-1, 0] then shows the popup and parks the timer at -1.
			if ( popupTimer > 0 ) {
				popupTimer -= Time.deltaTime;
            }
			if ( popupTimer <= 0 && popupTimer > -1 ) {
				popupTimer = -1;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("PremiumPopup").gameObject.SetActive(true);
            }
		}

		// With noMenu set, the HUD appears once the camera has a target and follows that target.
		if( hud && noMenu && !noHud && !hud.gameObject.activeSelf && camScript.target ){
			hud.gameObject.SetActive(true);
			hudScript.target = camScript.target;
			hudScript.Start();
		}
		// Escape goes to the first visible panel in this order. On the main menu it quits, and on
		// the mode select it closes the login popup first if that is open.
		if ( Input.GetKeyDown("escape") ) {
			if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.activeSelf ) {
				Application.Quit();
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.activeSelf ) {
				if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.activeSelf == false ) {
					ModeSelectBack();
				} else {
					LoginBack();
                }
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.activeSelf ) {
				SettingsBack();
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.activeSelf ) {
				VehicleSelectBack();
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").gameObject.activeSelf ) {
				StatisticsBack();
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").gameObject.activeSelf ) {
				CloseDailyBonusPopup();
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.activeSelf ) {
				OnlineModeBack();
			} else if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.activeSelf ) {
				OnlineGarageBack();
			}
		}
	}

	/// <summary>
	/// Sets the static respawn flag and reloads, so OnGUI in the new scene spawns the same vehicle
	/// straight into play. The lines after LoadLevel still run in this call, so newVehicleScript
	/// must be set.
	/// </summary>
	public void Respawn () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);

		respawning = true;
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
		hud.gameObject.SetActive(false);
		if ( !premiumVersion ) {
			AdmobAd.Instance().ShowInterstitialAd();
		}
		newVehicleScript.GasPedalOff();
		newVehicleScript.BrakePedalOff();
		newVehicleScript.LeftOff();
		newVehicleScript.RightOff();
		newVehicleScript.BoostOff();
	}

	public void BackToGarage () {
		// The static QuitToGarage makes Update open the garage after the reload that BacktoMenu
		// starts.
		QuitToGarage = true;
		BacktoMenu();
	}

	public void BacktoMenu () {
		// Needs a spawned vehicle, because tempScore and the control calls go through
		// newVehicleScript.
		newVehicleScript.tempScore = 0;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameOver").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(true);
		UILabel label = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").transform.Find("Label").GetComponent<UILabel>();
		label.text = "Loading";
		Time.timeScale = 1;
		if ( !premiumVersion ) {
			AdmobAd.Instance().DestroyBannerAd();
		}

		//If multiplayer is on return to normal before changing level
		if ( multiPlayer ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeTimerLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeCountdown").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("GoLabel").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerUpdateLabel").gameObject.SetActive(false);
			multiPlayer = false;
		}

		// Reloading resets the scene; only statics and PlayerPrefs carry over.
		Application.LoadLevel(Application.loadedLevel);
		hud.gameObject.SetActive(false);
		newVehicleScript.GasPedalOff();
		newVehicleScript.BrakePedalOff();
		newVehicleScript.LeftOff();
		newVehicleScript.RightOff();
		newVehicleScript.BoostOff();
	}

	public void StartGame () {
		// Hands over from preview to play. Destroying the preview and clearing vehicle let OnGUI
		// spawn vehicles[vehicleIndex] on the chosen map. Unity removes the destroyed preview
		// after the current frame's updates, and from then on newVehicle compares equal to null.
		Destroy(newVehicle);
		camScript.enabled = true;
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(true);
		if ( !premiumVersion ) {
			AdmobAd.Instance().ShowInterstitialAd();
		}

		// The tank (id 11) gets its fire button and tutorial.
		if( currentVehicle == 11 ){
			tankFireButton.SetActive(true);
			tankTutorial.SetActive(true);
		}
		moveCamVS = false;
		orbitCamVS = false;
		vehicle = null;
	}

	public void VehicleSelect (){
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.SetActive(true);

		// Refresh Mode
		if ( mapSelection == MapSelection.BlockFort ) {
			challengeMode = false;
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnlyHelp").gameObject.SetActive(true);
		} else if ( mapSelection == MapSelection.FOGArena ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("FreeRoamOnlyHelp").gameObject.SetActive(false);
			if ( !premiumVersion ) {
				challengeMode = true;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(true);
			} else {
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").gameObject.SetActive(true);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButtonFree").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelpFree").gameObject.SetActive(false);
			}
		}

		// The follow camera is off while FixedUpdate glides the view to the preview and orbits it.
		camScript.enabled = false;
		moveCamVS = true;
		moveCamDefault = false;
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		// Assigning vehicle keeps OnGUI from spawning while the preview exists.
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, spawnPointVS, Quaternion.LookRotation(spawnRotationVS, Vector3.up)) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		UILabel label = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		// Maps the vehicle id back to its vehicleSelection slot, the inverse of GetVehicleName;
		// for example id 11 gives slot 6 and the name Tank. An id with no branch leaves the slot
		// and label as they were.
		if( currentVehicle == 0 ){
			vehicleSelection = 0;
			label.text = "RWD Car";
		}
		if( currentVehicle == 2 ){
			vehicleSelection = 1;
			label.text = "Bike";
		}
		if( currentVehicle == 3 ){
			vehicleSelection = 2;
			label.text = "MonoBike";
		}
		if( currentVehicle == 5 ){
			vehicleSelection = 3;
			label.text = "Limo";
		}
		if( currentVehicle == 6 ){
			vehicleSelection = 4;
			label.text = "Mini";
		}
		if( currentVehicle == 7 ){
			vehicleSelection = 5;
			label.text = "Monster Truck";
		}
		if( currentVehicle == 11 ){
			vehicleSelection = 6;
			label.text = "Tank";
		}
		if( currentVehicle == 13 ){
			vehicleSelection = 7;
			label.text = "3 Wheeler";
		}
		if( currentVehicle == 14 ){
			vehicleSelection = 8;
			label.text = "Racer";
		}
		if( currentVehicle == 16 ){
			vehicleSelection = 9;
			label.text = "Muscle Car";
		}
		if( currentVehicle == 17 ){
			vehicleSelection = 10;
			label.text = "Sports Car";
		}
		// The vehicle select panel is active at this point, so ApplyColour paints the preview with
		// the static vehicleColour.
		ApplyColour();
		UILabel ModeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel HelpLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").transform.Find("Label").GetComponent<UILabel>();
		UISprite HelpSprite = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").GetComponent<UISprite>();
		// Sets the mode button and help text from challengeMode, the same way ModeToggle does.
		if ( challengeMode ) {
			ModeLabel.text = "Challenge Mode";
			HelpLabel.text = "Highscore Enabled";
			HelpSprite.color = new Color(0,0.75f,0,1);
		} else {
			ModeLabel.text = "Free-roam Mode";
			HelpLabel.text = "Highscore Disabled";
			HelpSprite.color = new Color(0.6f,0.6f,0.6f,1);
		}
	}

	public void BuyPremiumVersion () {
		// Opens the premium store page and logs the click from vehicle select.
		Application.OpenURL (premiumLink);
		Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": Premium Link", "ButtonClicked", "Vehicle Select", -1);
	}

	public void BuyPremiumVersionPopup () {
		// Opens the premium store page, logs the click from the popup and closes the popup.
		Application.OpenURL (premiumLink);
		Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": Premium Link", "ButtonClicked", "Popup", -1);
		ClosePremiumPopup();
	}

	/// <summary>
	/// Showing the HUD again lets Update raise the game-over screen if the vehicle is still out of
	/// fuel or wrecked.
	/// </summary>
	public void ClosePremiumPopup () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PremiumPopup").gameObject.SetActive(false);
		firstGameOver = false;
		hud.gameObject.SetActive(true);
	}

	public void DoNotShowPremiumPopup () {
		// Stored opt-out, read by Start so later runs skip the popup.
		PlayerPrefs.SetInt("PremiumPopup", 1);
		ClosePremiumPopup();
	}
	
	public void ModeToggle () {
		// Flips challengeMode and refreshes the mode button and help text.
		challengeMode = !challengeMode;
		UILabel ModeLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel HelpLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").transform.Find("Label").GetComponent<UILabel>();
		UISprite HelpSprite = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("ModeHelp").GetComponent<UISprite>();
		if ( challengeMode ) {
			ModeLabel.text = "Challenge Mode";
			HelpLabel.text = "Highscore Enabled";
			HelpSprite.color = new Color(0,0.75f,0,1);
		} else {
			ModeLabel.text = "Free-roam Mode";
			HelpLabel.text = "Highscore Disabled";
			HelpSprite.color = new Color(0.6f,0.6f,0.6f,1);
		}
	}
	public void ModeSelect () {
		// Shows the mode select and starts the Photon object. Both multiplayer buttons are made
		// unclickable here.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
		
		//Activate PhotonController
		if ( !PhotonObject.activeSelf ) {
			PhotonObject.SetActive(true);
        }

		UIButton MultiPlayerOnlineButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").GetComponent<UIButton>();
		MultiPlayerOnlineButton.isEnabled = false;
		UIButton MultiPlayerLocalButton = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerLocalButton").GetComponent<UIButton>();
		MultiPlayerLocalButton.isEnabled = false;
	}
	
	private void ModeSelectMultiPlayerLocal ()
	{
	}
	
	private void ModeSelectMultiPlayerOnline ()
	{
		// Online start path: hides the mode select, shows the controller panel and enters a match
		// through startMultiPlayer.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PhotonController").gameObject.SetActive(true);
		startMultiPlayer();
	}

	private void LoginButton () {
		// Closes the login popup and then hides the mode select.
		LoginBack();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
	}

	public void LoginBack () {
		// Closes the login popup and its error, and re-enables the colliders on the mode select
		// buttons so they accept clicks again.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginPopup").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("LoginError").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("SinglePlayerButton").gameObject.collider.enabled = true;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MultiPlayerOnlineButton").gameObject.collider.enabled = true;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("MenuButton").gameObject.collider.enabled = true;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").transform.Find("StatsButton").gameObject.collider.enabled = true;
	}

	public void CloseDailyBonusPopup () {
		// Also shows the updates popup once per new version: the stored UpdatesPopup string is
		// replaced by the matchmaker's version when the popup is shown.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles").gameObject.SetActive(true);
		if ( PlayerPrefs.GetString("UpdatesPopup") != RandomMatchmaker.Instance.versionNumber ) {
			PlayerPrefs.SetString("UpdatesPopup", RandomMatchmaker.Instance.versionNumber);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("UpdatesPopup").gameObject.SetActive(true);
		}
	}

	public void OpenUpdatesPopup () {
		// Opens the updates popup on demand, marks the version as seen and sets the FAQ scroll
		// panel's depth to 0.
		PlayerPrefs.SetString("UpdatesPopup", RandomMatchmaker.Instance.versionNumber);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("UpdatesPopup").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").transform.Find("FAQList").transform.Find("Scroll View").GetComponent<UIPanel>().depth = 0;
	}

	private void ModeSelectBack () {
		// Returns from the mode select to the main menu.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(true);
	}

	public void OnlineModeBack () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}

	public void ShowCurrentVehicle () {
		// Lobby preview: hides every model, shows the one for the saved MultiPlayerVehicle, syncs
		// vehicleSelection and the name, then paints the model through ApplyColour. A saved id
		// with no branch leaves all models hidden.
		Transform shownCar = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles");
		UILabel vehicleName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("VehicleName").GetComponent<UILabel>();
		shownCar.transform.Find("RWDCar").gameObject.SetActive(false);
		shownCar.transform.Find("Lotus").gameObject.SetActive(false);
		shownCar.transform.Find("Monowheel").gameObject.SetActive(false);
		shownCar.transform.Find("Endear").gameObject.SetActive(false);
		shownCar.transform.Find("Monster Truck").gameObject.SetActive(false);
		shownCar.transform.Find("MuscleCar").gameObject.SetActive(false);
		shownCar.transform.Find("Limo").gameObject.SetActive(false);
		shownCar.transform.Find("Tank").gameObject.SetActive(false);
		shownCar.transform.Find("Racer").gameObject.SetActive(false);
		shownCar.transform.Find("Mini").gameObject.SetActive(false);
		shownCar.transform.Find("Bike").gameObject.SetActive(false);

		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 0 ) {
			shownCar.transform.Find("RWDCar").gameObject.SetActive(true);
			vehicleSelection = 0;
			vehicleName.text = "RWD Car";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 2 ) {
			shownCar.transform.Find("Bike").gameObject.SetActive(true);
			vehicleSelection = 1;
			vehicleName.text = "Bike";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 3 ) {
			shownCar.transform.Find("Monowheel").gameObject.SetActive(true);
			vehicleSelection = 2;
			vehicleName.text = "MonoBike";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 5 ) {
			shownCar.transform.Find("Limo").gameObject.SetActive(true);
			vehicleSelection = 3;
			vehicleName.text = "Limo";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 6 ) {
			shownCar.transform.Find("Mini").gameObject.SetActive(true);
			vehicleSelection = 4;
			vehicleName.text = "Mini";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 7 ) {
			shownCar.transform.Find("Monster Truck").gameObject.SetActive(true);
			vehicleSelection = 5;
			vehicleName.text = "Monster Truck";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 11 ) {
			shownCar.transform.Find("Tank").gameObject.SetActive(true);
			vehicleSelection = 6;
			vehicleName.text = "Tank";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 13 ) {
			shownCar.transform.Find("Endear").gameObject.SetActive(true);
			vehicleSelection = 7;
			vehicleName.text = "3 Wheeler";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 14 ) {
			shownCar.transform.Find("Racer").gameObject.SetActive(true);
			vehicleSelection = 8;
			vehicleName.text = "Racer";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 16 ) {
			shownCar.transform.Find("MuscleCar").gameObject.SetActive(true);
			vehicleSelection = 9;
			vehicleName.text = "Muscle Car";
		}
		if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 17 ) {
			shownCar.transform.Find("Lotus").gameObject.SetActive(true);
			vehicleSelection = 10;
			vehicleName.text = "Sports Car";
		}
		ApplyColour();
	}

	public void OnlineGarage () {
		// Opens the garage on the saved online vehicle. The camera glides to the garage pose, the
		// scenery appears and a preview is spawned. That vehicle is owned, so the lock overlays
		// are hidden.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.SetActive(true);
		camScript.enabled = false;
		moveCamDefault = false;
		moveCamGarage = true;
		GarageObjects.SetActive(true);
		// vehicles is indexed by the saved id, so the preference has to hold one of the known ids.
		currentVehicle = PlayerPrefs.GetInt("MultiPlayerVehicle");
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, vehiclePosGarage, vehicleRotGarage) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		UILabel label = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		if( currentVehicle == 0 ){
			vehicleSelection = 0;
			label.text = "RWD Car";
		}
		if( currentVehicle == 2 ){
			vehicleSelection = 1;
			label.text = "Bike";
		}
		if( currentVehicle == 3 ){
			vehicleSelection = 2;
			label.text = "MonoBike";
		}
		if( currentVehicle == 5 ){
			vehicleSelection = 3;
			label.text = "Limo";
		}
		if( currentVehicle == 6 ){
			vehicleSelection = 4;
			label.text = "Mini";
		}
		if( currentVehicle == 7 ){
			vehicleSelection = 5;
			label.text = "Monster Truck";
		}
		if( currentVehicle == 11 ){
			vehicleSelection = 6;
			label.text = "Tank";
		}
		if( currentVehicle == 13 ){
			vehicleSelection = 7;
			label.text = "3 Wheeler";
		}
		if( currentVehicle == 14 ){
			vehicleSelection = 8;
			label.text = "Racer";
		}
		if( currentVehicle == 16 ){
			vehicleSelection = 9;
			label.text = "Muscle Car";
		}
		if( currentVehicle == 17 ){
			vehicleSelection = 10;
			label.text = "Sports Car";
		}
		ApplyColour();
		ShowVehicleStats(label.text);
		RefreshColourButton();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
	}

	public void OnlineGarageBack () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(false);
		// If the Photon peer is still in the lobby, the lobby reopens. Otherwise a connection-lost
		// error with code 408 is shown.
		if ( PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(true);
		} else {
			UILabel ErrorCode = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorCode").gameObject.GetComponent<UILabel>();
			UILabel ErrorMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").transform.Find("ErrorMessage").gameObject.GetComponent<UILabel>();
			ErrorCode.text = "Error: 408";
			ErrorMessage.text = "Connection Lost.";
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ErrorPopup").gameObject.SetActive(true);
		}
		// Closes both upgrade popups, glides the camera back, hides the garage scenery, removes
		// the preview and refreshes the lobby model.
		CloseAppearancePopup();
		CloseTuningPopup();
		moveCamGarage = false;
		moveCamDefault = true;
		GarageObjects.SetActive(false);
		Destroy(newVehicle);
		ShowCurrentVehicle();
	}

	public void OnlineGarageLeft () {
		// Steps one slot left, wrapping from 0 to maxVehicles; slot 0 becomes 10, the Sports Car
		// with id 17. GetVehicleName sets currentVehicle to the new id before the preview spawns.
		Destroy(newVehicle);
		// The previous id is kept so that a locked choice does not become the current vehicle.
		int oldVehicleIndex = currentVehicleStatic;
		UILabel vehicleName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		UILabel vehiclePriceLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").transform.Find("BuyLabel").GetComponent<UILabel>();
		vehicleSelection--;
		if (vehicleSelection < 0){
			vehicleSelection = maxVehicles;
		}
		vehicleName.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, vehiclePosGarage, vehicleRotGarage) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		ApplyColour();
		ShowVehicleStats(vehicleName.text);
		RefreshColourButton();
		// Owned: the choice is saved as the online vehicle. Locked: the overlays and price appear
		// and currentVehicle returns to the old id. vehicleIndex and vehicleSelection stay on the
		// shown vehicle, which is what BuyVehicle uses.
		if ( OnlineVehicleManager.Instance.isUnlocked(vehicleName.text) ) {
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(true);
			currentVehicle = oldVehicleIndex;
			currentVehicleStatic = oldVehicleIndex;
			vehiclePriceLabel.text = "Buy:\n" + OnlineVehicleManager.Instance.GetPrice(vehicleName.text);
		}
	}

	public void OnlineGarageRight () {
		// Same as OnlineGarageLeft but stepping right; slot 10 wraps to 0, the RWD Car.
		Destroy(newVehicle);
		int oldVehicleIndex = currentVehicleStatic;
		UILabel vehicleName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		UILabel vehiclePriceLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").transform.Find("BuyLabel").GetComponent<UILabel>();
		vehicleSelection++;
		if (vehicleSelection > maxVehicles){
			vehicleSelection = 0;
		}
		vehicleName.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, vehiclePosGarage, vehicleRotGarage) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		ApplyColour();
		ShowVehicleStats(vehicleName.text);
		RefreshColourButton();
		if ( OnlineVehicleManager.Instance.isUnlocked(vehicleName.text) ) {
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(true);
			currentVehicle = oldVehicleIndex;
			currentVehicleStatic = oldVehicleIndex;
			vehiclePriceLabel.text = "Buy:\n" + OnlineVehicleManager.Instance.GetPrice(vehicleName.text);
        }
	}

	/// <summary>
	/// Fixed ratings per display name for the garage stats panel; a name that is not in the table
	/// shows zeros.
	/// </summary>
	private void ShowVehicleStats(string vehicleName) {
		UILabel accelerationLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleStats").transform.Find("Scroll View").transform.Find("Acceleration").GetComponent<UILabel>();
		UILabel topSpeedLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleStats").transform.Find("Scroll View").transform.Find("TopSpeed").GetComponent<UILabel>();
		UILabel handlingLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("VehicleStats").transform.Find("Scroll View").transform.Find("Handling").GetComponent<UILabel>();
		int acceleration = 0;
		int topSpeed = 0;
		int handling = 0;
		if ( vehicleName == "RWD Car" ) {
			acceleration = 4;
			topSpeed = 5;
			handling = 5;
		}
		if ( vehicleName == "Bike" ) {
			acceleration = 7;
			topSpeed = 7;
			handling = 8;
		}
		if ( vehicleName == "MonoBike" ) {
			acceleration = 5;
			topSpeed = 2;
			handling = 6;
		}
		if ( vehicleName == "Limo" ) {
			acceleration = 3;
			topSpeed = 5;
			handling = 4;
		}
		if ( vehicleName == "Mini" ) {
			acceleration = 6;
			topSpeed = 4;
			handling = 6;
		}
		if ( vehicleName == "Monster Truck" ) {
			acceleration = 5;
			topSpeed = 3;
			handling = 3;
		}
		if ( vehicleName == "Tank" ) {
			acceleration = 4;
			topSpeed = 3;
			handling = 6;
		}
		if ( vehicleName == "3 Wheeler" ) {
			acceleration = 4;
			topSpeed = 4;
			handling = 5;
		}
		if ( vehicleName == "Racer" ) {
			acceleration = 10;
			topSpeed = 9;
			handling = 8;
		}
		if ( vehicleName == "Muscle Car" ) {
			acceleration = 5;
			topSpeed = 6;
			handling = 5;
		}
		if ( vehicleName == "Sports Car" ) {
			acceleration = 6;
			topSpeed = 8;
			handling = 6;
		}
		accelerationLabel.text = "Acceleration: " + acceleration;
		topSpeedLabel.text = "Top Speed: " + topSpeed;
		handlingLabel.text = "Handling: " + handling;
	}

	public void BuyVehicle () {
		UILabel PurchasePopupLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").transform.Find("Title").GetComponent<UILabel>();
		UILabel PurchasePopupMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").transform.Find("Message").GetComponent<UILabel>();
		// Buys the vehicle in the current slot if the balance covers its price. For example, a
		// balance of 500 against a price of 800 reports that 300 more is needed. On success the
		// shown vehicle, through vehicleIndex, becomes current and is saved as the online vehicle.
		if ( CurrencyManager.Instance.CheckBalance() >= OnlineVehicleManager.Instance.GetPrice(GetVehicleName()) ) {
			OnlineVehicleManager.Instance.BuyVehicle(GetVehicleName());
			currentVehicle = vehicleIndex;
			currentVehicleStatic = vehicleIndex;
			PlayerPrefs.SetInt("MultiPlayerVehicle", currentVehicle);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(true);
			PurchasePopupLabel.text = "Purchased!";
			PurchasePopupMessage.text = "Congratulations!\nYou now own the " + GetVehicleName();
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.SetActive(false);
		} else {
			int moneyRequired = OnlineVehicleManager.Instance.GetPrice(GetVehicleName()) - CurrencyManager.Instance.CheckBalance();
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(true);
			PurchasePopupLabel.text = "Can't afford!";
			PurchasePopupMessage.text = "Sorry, you need " + moneyRequired + " more to unlock the " + GetVehicleName();
		}
	}

	public void RefreshColourButton () {
		// The colour button appears only when this vehicle's BasicPaint upgrade level is nonzero.
		if ( OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), "BasicPaint") == 0 ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("ColourChange").gameObject.SetActive(false);
		} else {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("ColourChange").gameObject.SetActive(true);
		}
	}

	public void OpenAppearancePopup () {
		// The upgrade popup opens only while the lock overlay is hidden, which the garage handlers
		// tie to the vehicle being owned.
		if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.activeSelf == false ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
			RefreshAppearancePage();
		}
	}

	public void CloseAppearancePopup () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").gameObject.SetActive(false);
		RefreshColourButton();
	}

	public void RefreshAppearancePage () {
		// Each row's object name serves as the upgrade key, so row names must match the upgrade
		// names. Level 0 shows the cost and buy button; any other level shows the purchased state.
		Transform appearanceList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("UpgradeList").transform.Find("Scroll View");
		Transform Basic_Paint = appearanceList.transform.Find("BasicPaint");

		Transform[] view = { Basic_Paint };
		for(int i = 0; i < view.Length; i++)
		{
			if ( OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), view[i].name) == 0 ) {
				view[i].transform.Find("Purchased").gameObject.SetActive(false);
				view[i].transform.Find("Tip").gameObject.SetActive(false);
				view[i].transform.Find("Cost").gameObject.SetActive(true);
				view[i].transform.Find("BuyButton").gameObject.SetActive(true);
			} else {
				view[i].transform.Find("Purchased").gameObject.SetActive(true);
				view[i].transform.Find("Tip").gameObject.SetActive(true);
				view[i].transform.Find("Cost").gameObject.SetActive(false);
				view[i].transform.Find("BuyButton").gameObject.SetActive(false);
			}
		}
		return;
	}

	public void BuyUpgrade (string upgradeName) {
		// Clears both credit warnings, then asks OnlineVehicleManager to apply the named upgrade
		// to the vehicle in the current slot.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
		OnlineVehicleManager.Instance.ApplyUpgrade(GetVehicleName(), upgradeName);
	}

	public void OpenTuningPopup () {
		// Same lock check as OpenAppearancePopup.
		if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("UpgradesLocked").gameObject.activeSelf == false ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.SetActive(true);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(false);
			RefreshTuningPage();
		}
	}

	public void CloseTuningPopup () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").gameObject.SetActive(false);
	}

	public void RefreshTuningPage () {
		// For each of the four tuning rows, buttons 1 to 5 are disabled and then only the one
		// matching the current level is enabled, with its cost shown; level 6 shows Purchased
		// instead. Level 3 leaves only BuyButton3 enabled, and level 0 enables none and leaves
		// Purchased and Cost as they were.
		Transform tuningList = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("UpgradeList").transform.Find("Scroll View");
		Transform TopSpeed = tuningList.transform.Find("TopSpeed");
		Transform Acceleration = tuningList.transform.Find("Acceleration");
		Transform Handling = tuningList.transform.Find("Handling");
		Transform Brakes = tuningList.transform.Find("Brakes");

		Transform[] view = { TopSpeed, Acceleration, Handling, Brakes };
		for(int i = 0; i < view.Length; i++)
		{
			for(int j = 1; j < 7; j++)
			{
				if ( j < 6 ) {
					view[i].transform.Find("BuyButton" + j).gameObject.GetComponent<UIButton>().isEnabled = false;
				}
				if ( OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), view[i].name) == j && j < 6 ) {
					Debug.Log ("Enabling button " + j);
					view[i].transform.Find("Purchased").gameObject.SetActive(false);
					view[i].transform.Find("Cost").gameObject.SetActive(true);
					view[i].transform.Find("BuyButton" + j).gameObject.GetComponent<UIButton>().isEnabled = true;
					UILabel CostLabel = view[i].transform.Find("Cost").GetComponent<UILabel>();
					CostLabel.text = OnlineVehicleManager.Instance.GetUpgradeCost (GetVehicleName(), view[i].name) + " Credits";
				} else if ( OnlineVehicleManager.Instance.GetUpgradeLevel(GetVehicleName(), view[i].name) == j && j == 6 ) {
					view[i].transform.Find("Purchased").gameObject.SetActive(true);
					view[i].transform.Find("Cost").gameObject.SetActive(false);
				}
			}
		}
		return;
	}

	public void ClosePurchasePopup () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PurchasePopup").gameObject.SetActive(false);
	}

	private void OnlineLobbyBack () {
		// Leaves the lobby only outside a match, and deactivates the Photon object when it does.
		if ( !multiPlayer ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
			PhotonObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
		}
	}
	private void DisconnectedBack () {
		// After a disconnect, a match in progress goes back to the menu through a reload;
		// otherwise the mode select reopens.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("DisconnectPopup").gameObject.SetActive(false);
		if ( !multiPlayer ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
		} else {
			BacktoMenu();
		}
	}

	public void FAQPage () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").gameObject.SetActive(true);
	}
	
	public void FAQBack () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FAQ").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}

	public void MapSelect ()
	{
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(true);
		MapSelectRefresh();
	}

	public void MapSelectBack (){
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}

	public void MapSelectLeft () {
		// With only two maps, left and right both toggle between them.
		if ( mapSelection == MapSelection.FOGArena ) {
			mapSelection = MapSelection.BlockFort;
		} else if ( mapSelection == MapSelection.BlockFort ) {
			mapSelection = MapSelection.FOGArena;
		}
		MapSelectRefresh();
	}

	public void MapSelectRight () {
		if ( mapSelection == MapSelection.FOGArena ) {
			mapSelection = MapSelection.BlockFort;
		} else if ( mapSelection == MapSelection.BlockFort ) {
			mapSelection = MapSelection.FOGArena;
		}
		MapSelectRefresh();
	}

	private void MapSelectRefresh (){
		// Shows the chosen map's background and name. Block Arena also shows the free-roam-only
		// notice.
		UILabel MapNameLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("MapName").transform.Find("Label").gameObject.GetComponent<UILabel>();
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Classic").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Blocks").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(false);
		if ( mapSelection == MapSelection.FOGArena ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Classic").gameObject.SetActive(true);
			MapNameLabel.text = "Classic Map";
		} else if ( mapSelection == MapSelection.BlockFort ) {
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("LevelBG").transform.Find("Blocks").gameObject.SetActive(true);
			MapNameLabel.text = "Block Arena";
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MapSelect").transform.Find("FreeRoamOnly").gameObject.SetActive(true);
		}
	}

	public void VehicleSelectBack () {
		// Returns to the main menu, glides the camera back and removes the preview. vehicle stays
		// set, so OnGUI still does not spawn anything.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(true);
		moveCamDefault = true;
		moveCamVS = false;
		orbitCamVS = false;
		Destroy(newVehicle);
	}

	private string GetVehicleName () {
		// Maps vehicleSelection 0 to 10 onto vehicle ids 0, 2, 3, 5, 6, 7, 11, 13, 14, 16, 17 and
		// their display names, setting currentVehicle on the way. A slot out of range returns
		// "Null" and leaves currentVehicle alone.
		string TempString = string.Empty;
		if ( vehicleSelection == 0 ) {
			currentVehicle = 0;
			TempString = "RWD Car";
		} else if ( vehicleSelection == 1 ) {
			currentVehicle = 2;
			TempString = "Bike";
		} else if ( vehicleSelection == 2 ) {
			currentVehicle = 3;
			TempString = "MonoBike";
		} else if ( vehicleSelection == 3 ) {
			currentVehicle = 5;
			TempString = "Limo";
		} else if ( vehicleSelection == 4 ) {
			currentVehicle = 6;
			TempString = "Mini";
		} else if ( vehicleSelection == 5 ) {
			currentVehicle = 7;
			TempString = "Monster Truck";
		} else if ( vehicleSelection == 6 ) {
			currentVehicle = 11;
			TempString = "Tank";
		} else if ( vehicleSelection == 7 ) {
			currentVehicle = 13;
			TempString = "3 Wheeler";
		} else if ( vehicleSelection == 8 ) {
			currentVehicle = 14;
			TempString = "Racer";
		} else if ( vehicleSelection == 9 ) {
			currentVehicle = 16;
			TempString = "Muscle Car";
		} else if ( vehicleSelection == 10 ) {
			currentVehicle = 17;
			TempString = "Sports Car";
		} else {
			TempString = "Null";
		}
		return TempString;
	}

	private void VehicleSelectLeft () {
		// Vehicle select preview, one slot left, wrapping like the garage; no ownership check is
		// made here.
		Destroy(newVehicle);
		UILabel vehicleName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		vehicleSelection--;
		if (vehicleSelection < 0){
			vehicleSelection = maxVehicles;
		}
		vehicleName.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, spawnPointVS, Quaternion.LookRotation(spawnRotationVS, Vector3.up)) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		ApplyColour();
	}

	private void VehicleSelectRight () {
		// One slot right, wrapping from maxVehicles back to 0.
		Destroy(newVehicle);
		UILabel vehicleName = GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").transform.Find("VehicleName").transform.Find("Label").GetComponent<UILabel>();
		vehicleSelection++;
		if (vehicleSelection > maxVehicles){
			vehicleSelection = 0;
		}
		vehicleName.text = GetVehicleName();
		vehicleIndex = currentVehicle;
		currentVehicleStatic = currentVehicle;
		vehicle = vehicles[vehicleIndex];
		newVehicle = Instantiate(vehicle, spawnPointVS, Quaternion.LookRotation(spawnRotationVS, Vector3.up)) as GameObject;
		newVehicleScript = newVehicle.GetComponent<VehicleParent>();
		ApplyColour();
	}

	public void VehicleSelectColour () {
		// Cycles white, black, blue, cyan, gray, green, magenta, red, yellow and back to white.
		// Outside vehicle select the stored online colour name moves on; inside vehicle select the
		// static vehicleColour does. A value not in the cycle stays as it is.
		if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.activeSelf == false ) {
			if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "White" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Black");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Black" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Blue");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Blue" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Cyan");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Cyan" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Gray");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Gray" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Green");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Green" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Magenta");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Magenta" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Red");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Red" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "Yellow");
			} else if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Yellow" ) {
				OnlineVehicleManager.Instance.SetColour(GetVehicleName(), "White");
			}
		} else {
			if ( vehicleColour == Color.white ){
				vehicleColour = Color.black;
			}
			else if ( vehicleColour == Color.black ){
				vehicleColour = Color.blue;
			}
			else if ( vehicleColour == Color.blue ){
				vehicleColour = Color.cyan;
			}
			else if ( vehicleColour == Color.cyan ){
				vehicleColour = Color.gray;
			}
			else if ( vehicleColour == Color.gray ){
				vehicleColour = Color.green;
			}
			else if ( vehicleColour == Color.green ){
				vehicleColour = Color.magenta;
			}
			else if ( vehicleColour == Color.magenta ){
				vehicleColour = Color.red;
			}
			else if ( vehicleColour == Color.red ){
				vehicleColour = Color.yellow;
			}
			else if ( vehicleColour == Color.yellow ){
				vehicleColour = Color.white;
			}
		}
		ApplyColour();
	}

	public void ApplyColour () {
		// Paints a vehicle with vehicleColour. Outside vehicle select, unless a single-player game
		// is running, the colour comes from the stored colour of the selected vehicle. The target
		// is then the PlayerCar object in a match, or the lobby model while the garage is closed;
		// in every other case it is newVehicle.
		GameObject tempNewVehicle = newVehicle;
		if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("VehicleSelect").gameObject.activeSelf == false ) {
			bool colourSave = true;
			// In a running single-player game, the static colour picked in vehicle select is kept.
			if ( multiPlayer == false ) {
				if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.activeSelf == true ) {
					colourSave = false;
				}
			}
			if ( colourSave ) {
				// An unrecognised stored name leaves vehicleColour unchanged.
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "White" ) {
					vehicleColour = Color.white;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Black" ) {
					vehicleColour = Color.black;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Blue" ) {
					vehicleColour = Color.blue;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Cyan" ) {
					vehicleColour = Color.cyan;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Gray" ) {
					vehicleColour = Color.gray;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Green" ) {
					vehicleColour = Color.green;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Magenta" ) {
					vehicleColour = Color.magenta;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Red" ) {
					vehicleColour = Color.red;
				}
				if ( OnlineVehicleManager.Instance.GetColour(GetVehicleName()) == "Yellow" ) {
					vehicleColour = Color.yellow;
				}
				if ( multiPlayer ) {
					tempNewVehicle = GameObject.FindGameObjectWithTag("PlayerCar");
				}
				Transform shownCar = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles");
				// Garage closed and no match: paint the lobby display model for the saved online
				// vehicle.
				if ( GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").gameObject.activeSelf == false && multiPlayer == false ) {
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 0 ) {
						tempNewVehicle = shownCar.transform.Find("RWDCar").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 2 ) {
						tempNewVehicle = shownCar.transform.Find("Bike").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 3 ) {
						tempNewVehicle = shownCar.transform.Find("Monowheel").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 5 ) {
						tempNewVehicle = shownCar.transform.Find("Limo").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 6 ) {
						tempNewVehicle = shownCar.transform.Find("Mini").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 7 ) {
						tempNewVehicle = shownCar.transform.Find("Monster Truck").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 11 ) {
						tempNewVehicle = shownCar.transform.Find("Tank").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 13 ) {
						tempNewVehicle = shownCar.transform.Find("Endear").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 14 ) {
						tempNewVehicle = shownCar.transform.Find("Racer").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 16 ) {
						tempNewVehicle = shownCar.transform.Find("MuscleCar").gameObject;
					}
					if ( PlayerPrefs.GetInt("MultiPlayerVehicle") == 17 ) {
						tempNewVehicle = shownCar.transform.Find("Lotus").gameObject;
					}
				}
			}
		}
		// Ids below 12 share a "Renderer" child, and the tank also paints its turret. Ids 13, 14,
		// 16 and 17 have their own part lists, and 12 and 15 are not painted.
		if( currentVehicle < 12 ){
			tempNewVehicle.transform.Find("Renderer").renderer.material.color = vehicleColour;
			if( currentVehicle == 11 ){
				tempNewVehicle.transform.Find("Turret").transform.Find("Cube").renderer.material.color = vehicleColour;
			}
		}else if( currentVehicle == 13 ){
			tempNewVehicle.transform.Find("brakelights").renderer.material.color = Color.red;
			tempNewVehicle.transform.Find("Model").transform.Find("black").renderer.material.color = Color.black;
			tempNewVehicle.transform.Find("Model").transform.Find("blinkerleft").renderer.material.color = Color.yellow;
			tempNewVehicle.transform.Find("Model").transform.Find("blinkerright").renderer.material.color = Color.yellow;
			tempNewVehicle.transform.Find("Model").transform.Find("body").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("doorleft").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("doorright").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("exhaust").renderer.material.color = Color.gray;
			tempNewVehicle.transform.Find("Model").transform.Find("front").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("front2").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("frontbumper").renderer.material.color = Color.white;
			tempNewVehicle.transform.Find("Model").transform.Find("gray").renderer.material.color = Color.gray;
			tempNewVehicle.transform.Find("Model").transform.Find("handles").renderer.material.color = Color.gray;
			tempNewVehicle.transform.Find("Model").transform.Find("hatch").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("headlights").renderer.material.color = Color.white;
			tempNewVehicle.transform.Find("Model").transform.Find("hood").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("Model").transform.Find("licenseplate").renderer.material.color = Color.yellow;
			tempNewVehicle.transform.Find("Model").transform.Find("mirrors").renderer.material.color = Color.cyan;
			tempNewVehicle.transform.Find("Model").transform.Find("rearbumper").renderer.material.color = Color.white;
			tempNewVehicle.transform.Find("Model").transform.Find("reverselights").renderer.material.color = Color.white;
			tempNewVehicle.transform.Find("Model").transform.Find("trim").renderer.material.color = Color.gray;
			// The windows are cyan unless the body is cyan, in which case they turn white.
			if( vehicleColour != Color.cyan ){
				tempNewVehicle.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.cyan;
			}else{
				tempNewVehicle.transform.Find("Model").transform.Find("windows").renderer.material.color = Color.white;
			}
		}else if( currentVehicle == 14 ){
			tempNewVehicle.transform.Find("frontwingdetail").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("body").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("mirrors").renderer.material.color = Color.cyan;
			tempNewVehicle.transform.Find("rearwingsupport").renderer.material.color = vehicleColour;
			tempNewVehicle.transform.Find("grille").renderer.material.color = Color.black;
			tempNewVehicle.transform.Find("steeringwheel").renderer.material.color =  Color.black;
			tempNewVehicle.transform.Find("detail").renderer.material.color =  Color.black;
		}else if( currentVehicle == 16 ){
			// On this model the body colour sits on the second material.
			tempNewVehicle.transform.Find("CorvetteCR7").renderer.materials[1].color = vehicleColour;
		}else if( currentVehicle == 17 ){
			tempNewVehicle.transform.Find("CarBody").renderer.material.color = vehicleColour;
		}
	}

	public void MultiplayerAppLink () {
		string link = string.Empty;
		// Opens the multiplayer app's store page for this build's store and logs the click.
		if ( !Amazon ) {
			link = "https://play.google.com/store/apps/details?id=com.example.stuntcardrivingsimulator";
		}
		else {
			link = "amzn://apps/android?p=com.example.stuntcardrivingsimulator";
		}
		Application.OpenURL(link);
		Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": Multiplayer Button", "ButtonClicked", null, -1);
	}

	private void MoreGamesMainMenu () {
		// Opens the store link chosen in Start and logs the source as the main menu.
		Application.OpenURL (moreGamesLink);
		Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": More Games", "ButtonClicked", "Main Menu", -1);
	}
	
	private void MoreGamesGameOver () {
		// Same link, logged from the game-over screen.
		Application.OpenURL (moreGamesLink);
		Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": More Games", "ButtonClicked", "Game Over", -1);
	}

	private void IASMainMenu () {
		// Opens the latest banner's click URL and logs it. Before any banner event adURL is
		// "default", so the more-games page opens instead and no event is sent.
		if ( adURL != "default" ) {
			Application.OpenURL (adURL);
			Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": Internal Advertisements", "AdClicked", adURL + " - Main Menu", -1);
		} else {
			Application.OpenURL (moreGamesLink);
		}
	}
	
	private void IASGameOver () {
		// Same as IASMainMenu, logged from the game-over screen.
		if ( adURL != "default" ) {
			Application.OpenURL (adURL);
			Analytics.gua.sendEventHit(Analytics.Instance.newLevelAnalyticsEventPrefix + ": Internal Advertisements", "AdClicked", adURL + " - Game Over", -1);
		} else {
			Application.OpenURL (moreGamesLink);
		}
	}
	
	private void Settings ()
	{
		// Opens settings and fills each label from current state: graphicsLevel, the listener
		// volume and the stored Notifications string.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.SetActive(true);
		UILabel GraphicsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("GraphicsButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel SoundLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("SoundButton").transform.Find("Label").GetComponent<UILabel>();
		UILabel NotificationsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("NotificationsButton").transform.Find("Label").GetComponent<UILabel>();
		if ( graphicsLevel == 0 ){
			GraphicsLabel.text = "Graphics Quality: Low";
		}else if( graphicsLevel == 1 ){
			GraphicsLabel.text = "Graphics Quality: Good";
		}else{
			GraphicsLabel.text = "Graphics Quality: High";
		}
		if( AudioListener.volume == 0 ){
			SoundLabel.text = "Sound Effects:\nOff";
		}else{
			SoundLabel.text = "Sound Effects:\nOn";
		}

		if ( PlayerPrefs.GetString("Notifications") == "Enabled" ) {
			NotificationsLabel.text = "Notifications:\nOn";
		} else {
			NotificationsLabel.text = "Notifications:\nOff";
		}
	}

	private void SettingsBack (){
		// A changed graphics level is saved and applied by reloading with the ApplyChanges panel
		// shown; without a change it simply returns to the main menu.
		if ( settingsChanged ){
			settingsChanged = false;
			PlayerPrefs.SetInt("GraphicsLevel", graphicsLevel);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("ApplyChanges").gameObject.SetActive(true);
			Application.LoadLevel(Application.loadedLevel);
		}else{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(true);
		}
	}

	public void Statistics () {
		// The favourite is the highest play count, starting from the RWD Car's count. A later
		// vehicle replaces it only when strictly higher, so ties stay with the earlier one: Bike
		// 5, Tank 5 and RWDCar 3 show Bike.
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").gameObject.SetActive(true);
		UILabel StatsLabel1 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").transform.Find("StatsLabel1").GetComponent<UILabel>();
		int favouriteCount = PlayerPrefs.GetInt("RWDCar");
		if ( PlayerPrefs.GetInt("Bike") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("Bike");
			StatsLabel1.text = "Favourite Vehicle:\nBike";
		}
		if ( PlayerPrefs.GetInt("MonoBike") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("MonoBike");
			StatsLabel1.text = "Favourite Vehicle:\nMonoBike";
		}
		if ( PlayerPrefs.GetInt("Limo") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("Limo");
			StatsLabel1.text = "Favourite Vehicle:\nLimo";
		}
		if ( PlayerPrefs.GetInt("Mini") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("Mini");
			StatsLabel1.text = "Favourite Vehicle:\nMini";
		}
		if ( PlayerPrefs.GetInt("MonsterTruck") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("MonsterTruck");
			StatsLabel1.text = "Favourite Vehicle:\nMonster Truck";
		}
		if ( PlayerPrefs.GetInt("Tank") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("Tank");
			StatsLabel1.text = "Favourite Vehicle:\nTank";
		}
		if ( PlayerPrefs.GetInt("3Wheeler") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("3Wheeler");
			StatsLabel1.text = "Favourite Vehicle:\n3 Wheeler";
		}
		if ( PlayerPrefs.GetInt("Racer") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("Racer");
			StatsLabel1.text = "Favourite Vehicle:\nRacer";
		}
		if ( PlayerPrefs.GetInt("MuscleCar") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("MuscleCar");
			StatsLabel1.text = "Favourite Vehicle:\nMuscle Car";
		}
		if ( PlayerPrefs.GetInt("SportsCar") > favouriteCount ) {
			favouriteCount = PlayerPrefs.GetInt("SportsCar");
			StatsLabel1.text = "Favourite Vehicle:\nSports Car";
		}
		UILabel StatsLabel2 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").transform.Find("CoinWins").GetComponent<UILabel>();
		// Coin statistics are read straight from their preferences.
		StatsLabel2.text = "Coin Wins:\n" + PlayerPrefs.GetInt("CoinWins");
		UILabel StatsLabel3 = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").transform.Find("CoinBest").GetComponent<UILabel>();
		StatsLabel3.text = "Best Coin Score:\n" + PlayerPrefs.GetInt("CoinBest");
	}

	public void StatisticsBack () {
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("Stats").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("ModeSelect").gameObject.SetActive(true);
	}

	private void GraphicsToggle ()
	{
		// Steps 0 to 2 and back to 0, skipping 1: 0 + 1 becomes 2, and 2 + 1 wraps to 0. The
		// quality changes at once and is saved when SettingsBack reloads.
		graphicsLevel += 1;
		if( graphicsLevel == 1 ){
			graphicsLevel = 2;
		}
		if ( graphicsLevel == 3 ){
			graphicsLevel = 0;
		}
		UILabel GraphicsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("GraphicsButton").transform.Find("Label").GetComponent<UILabel>();
		if ( graphicsLevel == 0 ){
			GraphicsLabel.text = "Graphics Quality: Low";
		}else if( graphicsLevel == 1 ){
			GraphicsLabel.text = "Graphics Quality: Good";
		}else{
			GraphicsLabel.text = "Graphics Quality: High";
		}
		QualitySettings.SetQualityLevel(graphicsLevel, false);
		settingsChanged = true;
	}

	private void SoundToggle ()
	{
		// Flips the volume between 0 and 1 and stores it as an int for Start to reapply.
		AudioListener.volume = 1-AudioListener.volume;
		PlayerPrefs.SetInt("AudioLevel", (int)AudioListener.volume);
		UILabel SoundLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("SoundButton").transform.Find("Label").GetComponent<UILabel>();
		if( AudioListener.volume == 0 ){
			SoundLabel.text = "Sound Effects:\nOff";
		}else{
			SoundLabel.text = "Sound Effects:\nOn";
		}
	}

	public void NotificationsToggle () {
		UILabel NotificationsLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("NotificationsButton").transform.Find("Label").GetComponent<UILabel>();
		// Flips the stored Notifications string and sends the same value as a push tag.
		if ( PlayerPrefs.GetString("Notifications") == "Enabled" ) {
			PlayerPrefs.SetString("Notifications", "Disabled");
			GameThrive.SendTag("Notifications", "Disabled");
			NotificationsLabel.text = "Notifications:\nOff";
		} else {
			PlayerPrefs.SetString("Notifications", "Enabled");
			GameThrive.SendTag("Notifications", "Enabled");
			NotificationsLabel.text = "Notifications:\nOn";
		}
	}

	private void ScreenshotSaved () {}

	private void Fire ()
	{
		// Tank only: fires through the first object found with the name Turret.
		if ( currentVehicle == 11 ) {
			GameObject Turret = GameObject.Find ("Turret");
			EvtenoTurret TurretControl = Turret.GetComponent<EvtenoTurret>();
			TurretControl.Fire ();
		}
	}

	public void startMultiPlayer() {
		// Enters an online match on the saved online vehicle. It swaps the in-game buttons for the
		// multiplayer ones, shows ping, FPS and the player list, and turns challenge mode off.
		// Clearing vehicle lets OnGUI look for the PlayerCar object.
		multiPlayer = true;
		camScript.enabled = true;
		multiPlayerVehicle = PlayerPrefs.GetInt("MultiPlayerVehicle");
		vehicleIndex = multiPlayerVehicle;
		currentVehicle = multiPlayerVehicle;
		currentVehicleStatic = multiPlayerVehicle;
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(true);

		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PingLabel").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("FPSLabel").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GameModeLabel").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("ResetButton").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("MenuButton").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").transform.Find("CameraButton").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MenuButtonMultiplayer").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("CameraButtonMultiplayer").gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("GarageButtonMultiplayer").gameObject.SetActive(true);
		challengeMode = false;

		if( currentVehicleStatic == 11 ){
			tankFireButton.SetActive(true);
			tankTutorial.SetActive(true);
		}
		moveCamVS = false;
		orbitCamVS = false;
		vehicle = null;
	}

	public void DisableMobileControls() {
		Debug.Log("Disabling controls");
		// Releases every held control when a vehicle script exists.
		if ( newVehicleScript != null ) {
			newVehicleScript.GasPedalOff();
			newVehicleScript.BrakePedalOff();
			newVehicleScript.LeftOff();
			newVehicleScript.RightOff();
			newVehicleScript.BoostOff();
		}
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		// Push callback registered in Start; shows the message on the main menu's
		// UpdateNotification label.
		Debug.Log ("HandleNotification: " + message);

		GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("UpdateNotification").gameObject.SetActive(true);
		UILabel Label = GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").transform.Find("UpdateNotification").transform.Find("Label").GetComponent<UILabel>();
		Label.text = message;
	}

	void FixedUpdate () {
		// Camera glides: each fixed step covers 10% of the remaining distance, so a 10 unit gap is
		// 9 after one step and under 0.01 after 66 steps, about 1.3 s at a 0.02 s step. Only the
		// height is checked to end a glide.
		fixedDelta = Time.fixedDeltaTime*100;
		if ( moveCamVS ) {
			if ( mainCam.position.y < camTargetVS.position.y - 0.01f ) {
				mainCam.position = Vector3.Lerp(mainCam.position,camTargetVS.position,0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation,camTargetVS.rotation,0.1f);
			} else {
				moveCamVS = false;
			}
			// The orbit is switched on during the glide to the vehicle select pose, so it runs
			// both during and after it.
			orbitCamVS = true;
		}
		if ( orbitCamVS ) {
			// Orbits by facing the look-at point and sliding right 1.5 units per second; inside
			// FixedUpdate, Time.deltaTime returns the fixed step.
			mainCam.LookAt(camLookAtVS);
			mainCam.Translate(Vector3.right * Time.deltaTime * 1.5f);
		}

		if ( moveCamGarage ) {
			// The garage glide ends once the camera is within 0.01 above the garage height, so it
			// has to start above it.
			if ( mainCam.position.y > camPosGarage.y + 0.01f ) {
				mainCam.position = Vector3.Lerp(mainCam.position,camPosGarage,0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation,camRotGarage,0.1f);
			} else {
				moveCamGarage = false;
			}
		}

		if ( moveCamDefault ) {
			// The default glide works from either side, then hands the camera back to camScript.
			if ( mainCam.position.y > camPosDefault.y + 0.01f ) {
				mainCam.position = Vector3.Lerp(mainCam.position,camPosDefault,0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation,camRotDefault,0.1f);
			} else if ( mainCam.position.y < camPosDefault.y - 0.01f ) {
				mainCam.position = Vector3.Lerp(mainCam.position,camPosDefault,0.1f);
				mainCam.rotation = Quaternion.Slerp(mainCam.rotation,camRotDefault,0.1f);
			} else {
				moveCamDefault = false;
				camScript.enabled = true;
			}
		}
	}

	private void OnGUI ()
	{
		// Spawns the playable vehicle when one is requested and none exists: vehicle is null, the
		// menu is allowed and newVehicle is gone. OnGUI can run several times a frame, and setting
		// vehicle here closes this test after the first spawn.
		if( !vehicle && noMenu == false && newVehicle == null ){
			//Start Game
			if ( respawning ) {
				// Respawn path: skip the menu and show the in-game UI with the vehicle kept from
				// before the reload.
				respawning = false;
				vehicleIndex = currentVehicle;
				currentVehicleStatic = currentVehicle;
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("MainMenu").gameObject.SetActive(false);
				GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.SetActive(true);
				if( currentVehicle == 11 ){
					tankFireButton.SetActive(true);
					tankTutorial.SetActive(true);
				}
				if ( !premiumVersion ) {
					AdmobAd.Instance().ShowInterstitialAd();
				}
			}
			// -1 means nothing has been requested, as on a plain load into the menu.
			if( vehicleIndex != -1 ){
				vehicle = vehicles[vehicleIndex];
				if ( multiPlayer == false ) {
					// Single player spawns on the chosen map; Block Fort swaps the map objects
					// first.
					if ( mapSelection == MapSelection.FOGArena ) {
						spawnPointSet = FOGArenaSpawn;
					} else if ( mapSelection == MapSelection.BlockFort ) {
						ClassicMap.SetActive(false);
						BlockMap.SetActive(true);
						spawnPointSet = BlockMapSpawn;
					}
					newVehicle = Instantiate(vehicle, spawnPointSet, Quaternion.LookRotation(spawnRotation, Vector3.up)) as GameObject;
					// Counts one play for this vehicle, which Statistics reads.
					if ( currentVehicle == 0 ) {
						PlayerPrefs.SetInt("RWDCar", PlayerPrefs.GetInt("RWDCar") + 1);
					}
					if ( currentVehicle == 2 ) {
						PlayerPrefs.SetInt("Bike", PlayerPrefs.GetInt("Bike") + 1);
					}
					if ( currentVehicle == 3 ) {
						PlayerPrefs.SetInt("MonoBike", PlayerPrefs.GetInt("MonoBike") + 1);
					}
					if ( currentVehicle == 5 ) {
						PlayerPrefs.SetInt("Limo", PlayerPrefs.GetInt("Limo") + 1);
					}
					if ( currentVehicle == 6 ) {
						PlayerPrefs.SetInt("Mini", PlayerPrefs.GetInt("Mini") + 1);
					}
					if ( currentVehicle == 7 ) {
						PlayerPrefs.SetInt("MonsterTruck", PlayerPrefs.GetInt("MonsterTruck") + 1);
					}
					if ( currentVehicle == 11 ) {
						PlayerPrefs.SetInt("Tank", PlayerPrefs.GetInt("Tank") + 1);
					}
					if ( currentVehicle == 13 ) {
						PlayerPrefs.SetInt("3Wheeler", PlayerPrefs.GetInt("3Wheeler") + 1);
					}
					if ( currentVehicle == 14 ) {
						PlayerPrefs.SetInt("Racer", PlayerPrefs.GetInt("Racer") + 1);
					}
					if ( currentVehicle == 16 ) {
						PlayerPrefs.SetInt("MuscleCar", PlayerPrefs.GetInt("MuscleCar") + 1);
					}
					if ( currentVehicle == 17 ) {
						PlayerPrefs.SetInt("SportsCar", PlayerPrefs.GetInt("SportsCar") + 1);
					}
				} else {
					// In a match the vehicle is created elsewhere and tagged PlayerCar. If it does
					// not exist yet, vehicle is cleared so the next OnGUI call tries again.
					newVehicle = GameObject.FindGameObjectWithTag("PlayerCar");
					if ( newVehicle == null ) { vehicle = null; }
					vehicleColour = Color.white;
				}
				if ( newVehicle != null ) {
					newVehicleScript = newVehicle.GetComponent<VehicleParent>();
					Debug.Log("newVehicleScript: " + newVehicleScript);
					// Copies shift mode and boost type onto the new vehicle before ApplyColour
					// paints it.
					newVehicleScript.autoShift = automaticShift;
					newVehicleScript.boostType = boostType;
					ApplyColour();
					// Free play on the classic map removes the pickups.
					if( challengeMode == false && multiPlayer == false && mapSelection == MapSelection.FOGArena ){
						GameObject.Find("StandardPickups").gameObject.SetActive(false);
					}
					// Low quality drops the vehicle's shadow and, in single player, the ball pit
					// balls and the cones.
					if( graphicsLevel == 0 ){
						if ( multiPlayer ) {
							newVehicle.transform.Find("PhotonToggle").transform.Find("Shadow").gameObject.SetActive(false);
						} else {
							newVehicle.transform.Find("Shadow").gameObject.SetActive(false);
							GameObject.Find ("Ballpit").gameObject.transform.Find("Balls").gameObject.SetActive(false);
							GameObject.Find ("Cones").gameObject.SetActive(false);
						}
					}
					if( setBoostPower ){
						// Raises boost burn rate and power to minimums for boost types 2 to 4. For
						// example, type 4 with burn rate 1 and power 1.5 ends at 3 and 2.
						if( boostType == 2 ){
							newVehicleScript.boostBurnRate = Mathf.Max(5,newVehicleScript.boostBurnRate);
							newVehicleScript.boostPower = Mathf.Max(0.8f,newVehicleScript.boostPower);
						}
						if( boostType == 3 ){
							newVehicleScript.boostBurnRate = Mathf.Max(3,newVehicleScript.boostBurnRate);
						}
						if( boostType == 4 ){
							newVehicleScript.boostBurnRate = Mathf.Max(3,newVehicleScript.boostBurnRate);
							newVehicleScript.boostPower = Mathf.Max(2,newVehicleScript.boostPower);
						}
					}

					// Points the camera, rocket jump and HUD at the new vehicle and restarts the
					// camera and HUD so they pick it up.
					camScript.target = newVehicle.transform;
					jumpScript.target = newVehicle.transform;
					camScript.Start();
					if( hud && !noHud){
						hud.gameObject.SetActive(true);
						hudScript.target = newVehicle.transform;
						hudScript.Start();
					}
					if( title ){
						// The title is hidden once play starts.
						title.SetActive(false);
					}
				}
			}
		}else if( GameObject.FindGameObjectWithTag("NGUI").transform.Find("InGame").gameObject.activeSelf ){
			//Clicked back button
			if ( Input.GetKey("escape") ) {
				// Holding escape keeps setting the flag, and Update acts on it 0.2 s later.
				backButton = true;
				Debug.Log ("Back");
			}
		}
	}
}
