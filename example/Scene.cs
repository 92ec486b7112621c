/*
 * Build turns the string tables into object trees through Make. It makes the NGUI panels under one
 * tagged root, then the garage pages, then vehicle prefabs held out of the scene with Host.Prefab
 * along with their hidden lobby models, and last the managers and the GameController whose
 * ControlScript fields it fills. Make looks each name up under its parent before creating it, so
 * paths that share a prefix extend objects made earlier. Setup is called last, once every field is
 * set, so it may overwrite any of them.
 */
using System;
using UnityEngine;

// The host's part: builds, in code, the scene that the free edition ships with. It holds just the
// objects that the game looks up, with blank placeholders for art. A path "A/B" makes B a child
// of A; a leading '-' on a name starts it inactive; after '#' come its widgets and parts:
// L label, B button, S sprite, P panel, C collider, R renderer (R2 with two materials); after
// '=' comes the label's text.
public static class Scene
{
	// The inspector values of this build's ControlScript (another edition); run on every build.
	public static Action<ControlScript> Setup;

	/// <summary>
	/// Root children are made in this order, and Program prints the panels in that order. Only the
	/// first path to make an object decides whether it starts active; later paths through it keep
	/// that state, whatever their '-'.
	/// </summary>
	static readonly string[] ngui = {
		"MainMenu/Highscore#L", "MainMenu/IASBG", "MainMenu/TitleFree/Label#L", "MainMenu/-UpdateNotification/Label#L",
		"-Settings/GraphicsButton/Label#L", "-Settings/SoundButton/Label#L", "-Settings/NotificationsButton/Label#L", "-Settings/IASBG",
		"-ApplyChanges", "-LoadingGraphics", "-Loading/Label#L",
		"-ModeSelect/SinglePlayerButton#C", "-ModeSelect/MultiPlayerOnlineButton#BC", "-ModeSelect/MultiPlayerLocalButton#B",
		"-ModeSelect/MenuButton#C", "-ModeSelect/StatsButton#C", "-ModeSelect/-LoginPopup", "-ModeSelect/-LoginError",
		"-MapSelect/MapName/Label#L", "-MapSelect/LevelBG/Classic", "-MapSelect/LevelBG/Blocks", "-MapSelect/-FreeRoamOnly",
		"-VehicleSelect/VehicleName/Label#L", "-VehicleSelect/Title/ChangeColour#L", "-VehicleSelect/ModeButton/Label#L",
		"-VehicleSelect/ModeHelp#S/Label#L", "-VehicleSelect/-ModeButtonFree", "-VehicleSelect/-ModeHelpFree", "-VehicleSelect/ColourButton",
		"-VehicleSelect/RightArrow", "-VehicleSelect/LeftArrow", "-VehicleSelect/-PremiumButton",
		"-VehicleSelect/-FreeRoamOnly", "-VehicleSelect/-FreeRoamOnlyHelp",
		"-InGame/ResetButton", "-InGame/MenuButton", "-InGame/CameraButton", "-InGame/-TankFireButton", "-InGame/-TankTutorial",
		"-GameOver/FailedReason/Label#L", "-GameOver/TotalScoreText/Label#L", "-GameOver/HighScoreText/Label#L",
		"-GameOver/RetryButton", "-GameOver/-RetryButtonFree", "-GameOver/IASBG", "-PremiumPopup",
		"-Stats/StatsLabel1#L=Favourite Vehicle:\nRWD Car", "-Stats/CoinWins#L", "-Stats/CoinBest#L", "-FAQ/FAQList/Scroll View#P",
		"-OnlineLobby/GarageButton/VehicleName#L", "-OnlineLobby/GarageButton/-Vehicles", "-DailyLoginPopup", "-UpdatesPopup",
		"-OnlineGarage/VehicleName/Label#L", "-OnlineGarage/-PadlockBG/BuyLabel#L", "-OnlineGarage/-UpgradesLocked", "-OnlineGarage/-ColourChange",
		"-OnlineGarage/VehicleStats/Scroll View/Acceleration#L", "-OnlineGarage/VehicleStats/Scroll View/TopSpeed#L",
		"-OnlineGarage/VehicleStats/Scroll View/Handling#L", "-OnlineGarage/-PurchasePopup/Title#L", "-OnlineGarage/-PurchasePopup/Message#L",
		"-OnlineGarage/-AppearancePopup/-NotEnoughCreditsLabel#L=Not enough credits",
		"-OnlineGarage/-TuningPopup/-NotEnoughCreditsLabel#L=Not enough credits",
		"-ErrorPopup/ErrorCode#L", "-ErrorPopup/ErrorMessage#L", "-DisconnectPopup", "-PhotonController",
		"-PingLabel", "-FPSLabel#L", "-PlayerList", "-GameModeLabel", "-GameModeTimerLabel", "-ModeCountdown", "-Results", "-GoLabel",
		"-PlayerUpdateLabel", "-MenuButtonMultiplayer", "-CameraButtonMultiplayer", "-GarageButtonMultiplayer"
	};

	/// <summary>
	/// Each of the four tuning lines in Build gets this same set under its own object: a hidden
	/// Purchased label whose text is already set, an empty Cost label and five buttons.
	/// </summary>
	static readonly string[] upgradeParts = { "-Purchased#L=Purchased", "Cost#L", "BuyButton1#B", "BuyButton2#B", "BuyButton3#B", "BuyButton4#B", "BuyButton5#B" };

	static readonly string[] threeWheelerModel = {
		"black", "blinkerleft", "blinkerright", "body", "doorleft", "doorright", "exhaust", "front", "front2", "frontbumper", "gray",
		"handles", "hatch", "headlights", "hood", "licenseplate", "mirrors", "rearbumper", "reverselights", "trim", "windows"
	};

	// The vehicles' prefab indices and the names of their lobby display models.
	static readonly int[] indices = { 0, 2, 3, 5, 6, 7, 11, 13, 14, 16, 17 };
	/// <summary>
	/// Build reads this array with the same counter as indices, so the two must keep one length and
	/// order. For example, i = 6 pairs Tank with prefab index 11, which AddParts gives a turret.
	/// </summary>
	static readonly string[] displayNames = { "RWDCar", "Bike", "Monowheel", "Limo", "Mini", "Monster Truck", "Tank", "Endear", "Racer", "MuscleCar", "Lotus" };

	// Makes each name of the path that is not there yet, and returns the last.
	public static GameObject Make (Transform parent, string path) {
		GameObject go = null;
		// The text is split off before the path is parsed, so a '/' or '#' after the '=' would
		// stay in the text instead of being read as path syntax.
		string[] pathAndText = path.Split('=');
		path = pathAndText[0];
		foreach ( string part in path.Split('/') ) {
			string[] nameAndParts = part.TrimStart('-').Split('#');
			// With no parent the first name is never looked up and is always made new, as a root.
			// Calling Make(null, "Ballpit/Balls") twice would give two Ballpit roots.
			Transform found = parent ? parent.Find(nameAndParts[0]) : null;
			if ( found ) {
				go = found.gameObject;
			} else {
				go = new GameObject(nameAndParts[0]);
				if ( parent ) {
					go.transform.parent = parent;
				}
				go.SetActive(!part.StartsWith("-"));
			}
			// The widget letters apply to found objects as well, so repeating '#L' on a path to an
			// existing object would add a second UILabel.
			string widgets = nameAndParts.Length > 1 ? nameAndParts[1] : "";
			if ( widgets.Contains("L") ) { go.AddComponent<UILabel>(); }
			if ( widgets.Contains("B") ) { go.AddComponent<UIButton>(); }
			if ( widgets.Contains("S") ) { go.AddComponent<UISprite>(); }
			if ( widgets.Contains("P") ) { go.AddComponent<UIPanel>(); }
			if ( widgets.Contains("C") ) { go.AddComponent<Collider>(); }
			// 'R2' also contains 'R', so it gives one renderer with two materials, not two
			// renderers.
			if ( widgets.Contains("R") ) {
				go.AddComponent<Renderer>().materials = widgets.Contains("R2") ? new[] { new Material(), new Material() } : new[] { new Material() };
			}
			parent = go.transform;
		}
		if ( pathAndText.Length > 1 ) {
			// The text goes on the last object, which needs a UILabel from an 'L' in this path or
			// an earlier one; otherwise GetComponent gives null here.
			go.GetComponent<UILabel>().text = pathAndText[1];
		}
		return go;
	}

	// The parts that ApplyColour paints on the vehicle of that prefab index.
	static void AddParts (Transform vehicle, int index, GameObject shell) {
		// Indices below 12 get one plain renderer on the root. So the tank (11) has both that and
		// its turret cube, while 13, 14, 16 and 17 get only their named parts.
		if ( index < 12 ) {
			Make(vehicle, "Renderer#R");
		}
		if ( index == 11 ) {
			Make(vehicle, "Turret/Cube#R");
			// The lobby models pass a null shell, so only the prefabs' turrets have something to
			// copy when they fire.
			vehicle.Find("Turret").gameObject.AddComponent<EvtenoTurret>().shell = shell;
		} else if ( index == 13 ) {
			Make(vehicle, "brakelights#R");
			foreach ( string part in threeWheelerModel ) {
				Make(vehicle, "Model/" + part + "#R");
			}
		} else if ( index == 14 ) {
			foreach ( string part in new[] { "frontwingdetail", "body", "mirrors", "rearwingsupport", "grille", "steeringwheel", "detail" } ) {
				Make(vehicle, part + "#R");
			}
		} else if ( index == 16 ) {
			Make(vehicle, "CorvetteCR7#R2");
		} else if ( index == 17 ) {
			Make(vehicle, "CarBody#R");
		}
	}

	public static void Build () {
		// Program's screen dump and ApplyUpgrade's not-enough-credits lookup both start from a
		// root with this tag.
		GameObject root = Make(null, "NGUI");
		root.tag = "NGUI";
		foreach ( string path in ngui ) {
			Make(root.transform, path);
		}
		// BasicPaint gets one Cost, one BuyButton and a hidden tip. These paths run through
		// OnlineGarage and AppearancePopup, which the table made inactive; they stay inactive even
		// though these paths lack the '-'.
		foreach ( string part in new[] { "-Purchased#L=Purchased", "-Tip#L=Tip: the paint button in the garage changes the colour", "Cost#L", "BuyButton" } ) {
			Make(root.transform, "OnlineGarage/AppearancePopup/UpgradeList/Scroll View/BasicPaint/" + part);
		}
		foreach ( string line in new[] { "TopSpeed", "Acceleration", "Handling", "Brakes" } ) {
			foreach ( string part in upgradeParts ) {
				Make(root.transform, "OnlineGarage/TuningPopup/UpgradeList/Scroll View/" + line + "/" + part);
			}
		}

		// The shell is taken out of the scene, so it is neither found nor started; a copy made by
		// Instantiate is put back in the scene.
		GameObject shell = Host.Prefab(Make(null, "Shell#R"));
		shell.AddComponent<Rigidbody>();
		// Eighteen slots let prefab indices up to 17 index the array directly; slots not in
		// indices, such as 1 or 4, stay null.
		GameObject[] vehicles = new GameObject[18];
		// The table made Vehicles inactive, so each lobby model under it is hidden both by its own
		// '-' and by its parent.
		Transform shown = root.transform.Find("OnlineLobby").Find("GarageButton").Find("Vehicles");
		for ( int i = 0; i < indices.Length; i++ ) {
			GameObject vehicle = Host.Prefab(Make(null, displayNames[i]));
			vehicle.AddComponent<VehicleParent>();
			vehicle.AddComponent<Rigidbody>();
			Make(vehicle.transform, "Shadow");
			AddParts(vehicle.transform, indices[i], shell);
			vehicles[indices[i]] = vehicle;
			// The lobby model gets the same renderers but no VehicleParent, Rigidbody, Shadow or
			// shell.
			AddParts(Make(shown, "-" + displayNames[i]).transform, indices[i], null);
		}

		Make(null, "MoreGamers Listener").AddComponent<MoreGamers>();
		GameObject.Find("MoreGamers Listener").AddComponent<Analytics>();
		Make(null, "StandardPickups");
		Make(null, "Ballpit/Balls");
		Make(null, "Cones");
		OnlineVehicleManager garage = Make(null, "Managers").AddComponent<OnlineVehicleManager>();
		GameObject.Find("Managers").AddComponent<CurrencyManager>();
		// The paint's price is printed on its page; the tuning pages print theirs as they refresh.
		root.transform.Find("OnlineGarage").Find("AppearancePopup").Find("UpgradeList").Find("Scroll View").Find("BasicPaint").Find("Cost").GetComponent<UILabel>().text = garage.GetUpgradeCost("", "BasicPaint") + " Credits";
		RenderSettings.skybox = new Material();

		// Nothing added here starts until the next Host.Frame, so every field set below is in
		// place before ControlScript's Start runs.
		ControlScript control = Make(null, "GameController").AddComponent<ControlScript>();
		control.vehicles = vehicles;
		control.mainCam = Make(null, "Main Camera").transform;
		control.mainCam.position = new Vector3(30, 10, -20);
		control.mainCam.rotation = Quaternion.Euler(11.8f, 7, 1);
		control.mainCam.gameObject.AddComponent<CameraScript>();
		// The HUD starts inactive, so HUDScript's Start, which sets this renderer's material,
		// waits until the HUD is active.
		control.hud = Make(null, "-HUD#R").transform;
		control.hud.gameObject.AddComponent<HUDScript>();
		control.hudBoostMaterials = new[] { new Material() };
		control.rocketJump = Make(null, "RocketJump").transform;
		control.rocketJump.gameObject.AddComponent<RocketJump>();
		control.title = Make(null, "Title");
		control.skyboxMaterial = RenderSettings.skybox;
		control.realSky = Make(null, "-RealSky");
		// Transform.Find also sees inactive children, which GameObject.Find would skip.
		control.tankFireButton = root.transform.Find("InGame").Find("TankFireButton").gameObject;
		control.tankTutorial = root.transform.Find("InGame").Find("TankTutorial").gameObject;
		control.camTargetVS = Make(null, "CamTargetVS").transform;
		control.camTargetVS.position = new Vector3(-60, 32, -238);
		control.camTargetVS.rotation = Quaternion.Euler(20, 30, 0);
		control.camLookAtVS = Make(null, "CamLookAtVS").transform;
		// This is read before Setup runs, so a Setup that changes spawnPointVS does not move this
		// target.
		control.camLookAtVS.position = control.spawnPointVS;
		control.ClassicMap = Make(null, "ClassicMap");
		control.BlockMap = Make(null, "-BlockMap");
		control.PhotonObject = Make(null, "-PhotonObject");
		control.PhotonObject.AddComponent<RandomMatchmaker>();
		control.GarageObjects = Make(null, "-GarageObjects");
		if ( Setup != null ) {
			Setup(control);
		}
	}
}
