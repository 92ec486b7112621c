/*
 * Checks the offline game from the main menu onward: settings, mode, map and vehicle selection,
 * starting a run, failing, respawning and leaving, plus the statistics, link, ad and screenshot
 * features. Each test boots a fresh scene, with inspector values set through Boot's first argument
 * and prefs through its second, then drives it with Do or Send and checks the UI tree,
 * PlayerPrefs, the console output and ControlScript's statics. StartGame walks mode, map and
 * vehicle select and returns the spawned vehicle. Prefs named after a vehicle count its spawns,
 * and the statistics screen reads these counts.
 */
using UnityEngine;
using Xunit;
using static Play;

public class SinglePlayerTests
{
	/// <summary>
	/// FindObjectOfType returns null when no VehicleParent exists, which the tests use to check
	/// that a preview or car has gone.
	/// </summary>
	static VehicleParent Vehicle () {
		return Object.FindObjectOfType<VehicleParent>();
	}

	// From the menu to the game on the chosen map.
	static VehicleParent StartGame (bool blockArena = false) {
		Do("ModeSelect");
		Do("MapSelect");
		// The map list starts on the classic map; one step right selects the block arena.
		if ( blockArena ) {
			Do("MapSelectRight");
		}
		Do("VehicleSelect");
		Do("StartGame");
		return Vehicle();
	}

	[Fact]
	public void SettingsShowAndToggleGraphicsSoundAndNotifications () {
		Boot();
		// With empty prefs, graphics start at High while sound and notifications start Off.
		Do("Settings");
		Assert.True(Shown("Settings") && !Shown("MainMenu"));
		Assert.Equal("Graphics Quality: High", Text("Settings/GraphicsButton/Label"));
		Assert.Equal("Sound Effects:\nOff", Text("Settings/SoundButton/Label"));
		Assert.Equal("Notifications:\nOff", Text("Settings/NotificationsButton/Label"));
		// Graphics toggles between High and Low, so two presses restore the label.
		Do("GraphicsToggle");
		Assert.Equal("Graphics Quality: Low", Text("Settings/GraphicsButton/Label"));
		Do("GraphicsToggle");
		Assert.Equal("Graphics Quality: High", Text("Settings/GraphicsButton/Label"));
		// Sound on is saved as AudioLevel 1; notifications are saved as Enabled or Disabled, and
		// enabling them writes a tag line to the output.
		Do("SoundToggle");
		Assert.Equal("Sound Effects:\nOn", Text("Settings/SoundButton/Label"));
		Assert.Equal(1, PlayerPrefs.GetInt("AudioLevel"));
		Do("NotificationsToggle");
		Assert.Equal("Notifications:\nOn", Text("Settings/NotificationsButton/Label"));
		Assert.Equal("Enabled", PlayerPrefs.GetString("Notifications"));
		Assert.Contains("GameThrive: tag Notifications = Enabled", Out.ToString());
		Do("NotificationsToggle");
		Assert.Equal("Disabled", PlayerPrefs.GetString("Notifications"));
	}

	[Fact]
	public void SettingsBackAfterAChangeStoresGraphicsAndReloads () {
		Boot();
		Do("Settings");
		Do("GraphicsToggle");
		ControlScript before = Control;
		// Send runs the handler without frames, so the ApplyChanges screen can be seen before the
		// reload; Low is saved as GraphicsLevel 0.
		Send("SettingsBack");
		Assert.True(Shown("ApplyChanges") && !Shown("Settings"));
		Assert.Equal(0, PlayerPrefs.GetInt("GraphicsLevel"));
		// After the frames a different ControlScript exists, which shows the scene was reloaded;
		// the new scene opens on the main menu with RealSky present.
		Frames();
		Assert.NotSame(before, Control);
		Assert.True(Shown("MainMenu") && GameObject.Find("RealSky"));
	}

	[Fact]
	public void EscapeOnUnchangedSettingsGoesBackToTheMenu () {
		Boot();
		Do("Settings");
		// With nothing changed, escape leaves the same ControlScript in place, so settings close
		// without a reload.
		ControlScript before = Control;
		Do("press escape");
		Assert.True(Shown("MainMenu") && !Shown("Settings"));
		Assert.Same(before, Control);
	}

	[Fact]
	public void ModeAndMapSelect () {
		Boot();
		Do("ModeSelect");
		Assert.True(Shown("ModeSelect") && !Shown("MainMenu"));
		// Mode select activates the Photon object, while both multiplayer buttons stay disabled
		// after boot.
		Assert.True(Control.PhotonObject.activeSelf);
		Assert.False(UI("ModeSelect/MultiPlayerOnlineButton").GetComponent<UIButton>().isEnabled);
		Assert.False(UI("ModeSelect/MultiPlayerLocalButton").GetComponent<UIButton>().isEnabled);
		Do("MapSelect");
		Assert.Equal("Classic Map", Text("MapSelect/MapName/Label"));
		Assert.True(Shown("MapSelect/LevelBG/Classic") && !Shown("MapSelect/FreeRoamOnly"));
		// Stepping right shows the block arena with its free-roam-only notice, and stepping left
		// returns to the classic map.
		Do("MapSelectRight");
		Assert.Equal("Block Arena", Text("MapSelect/MapName/Label"));
		Assert.True(Shown("MapSelect/LevelBG/Blocks") && Shown("MapSelect/FreeRoamOnly") && !Shown("MapSelect/LevelBG/Classic"));
		Do("MapSelectLeft");
		Assert.Equal("Classic Map", Text("MapSelect/MapName/Label"));
		Do("MapSelectBack");
		Assert.True(Shown("ModeSelect") && !Shown("MapSelect"));
		// Back and escape each go up one screen: from map select to mode select, then from mode
		// select to the main menu.
		Do("press escape");
		Assert.True(Shown("MainMenu") && !Shown("ModeSelect"));
	}

	[Fact]
	public void VehicleSelectPreviewsStepsPaintsAndFliesTheCamera () {
		Boot();
		Do("VehicleSelect");
		// The preview stands at spawnPointVS, and the camera has already reached the target
		// height, with its move finished and orbiting begun.
		VehicleParent preview = Vehicle();
		Assert.Equal(Control.spawnPointVS, preview.transform.position);
		Assert.Equal("RWD Car", Text("VehicleSelect/VehicleName/Label"));
		Assert.Equal("Challenge Mode", Text("VehicleSelect/ModeButton/Label"));
		Assert.Equal("Highscore Enabled", Text("VehicleSelect/ModeHelp/Label"));
		Assert.True(Shown("VehicleSelect/ModeButtonFree") && !Shown("VehicleSelect/FreeRoamOnly"));
		Assert.False(Control.moveCamVS);
		Assert.True(Control.orbitCamVS);
		Assert.Equal(Control.camTargetVS.position.y, Control.mainCam.position.y, 1);
		// Left from RWD Car shows Sports Car; a destroyed Unity object converts to false, which is
		// how the old preview is checked as gone.
		Do("VehicleSelectLeft");
		Assert.Equal("Sports Car", Text("VehicleSelect/VehicleName/Label"));
		Assert.False(preview);
		Do("VehicleSelectRight");
		// Two steps right pass RWD Car and reach Bike at index 2.
		Do("VehicleSelectRight");
		Assert.Equal("Bike", Text("VehicleSelect/VehicleName/Label"));
		Assert.Equal(2, Control.currentVehicle);
		// One colour press paints black, and eight more, nine in all, bring the static
		// vehicleColour back to white.
		Do("VehicleSelectColour");
		Assert.Equal(Color.black, Paint(Vehicle().gameObject));
		for ( int i = 0; i < 8; i++ ) {
			Do("VehicleSelectColour");
		}
		Assert.Equal(Color.white, ControlScript.vehicleColour);
		// The mode toggle switches to free-roam, and the help text follows whether highscores
		// count.
		Do("ModeToggle");
		Assert.Equal("Free-roam Mode", Text("VehicleSelect/ModeButton/Label"));
		Assert.Equal("Highscore Disabled", Text("VehicleSelect/ModeHelp/Label"));
		// Back destroys the preview and hands the camera to camScript again.
		Do("VehicleSelectBack");
		Assert.True(Shown("MainMenu") && !Shown("VehicleSelect"));
		Assert.Null(Vehicle());
		Assert.True(ControlScript.camScript.enabled);
	}

	[Fact]
	public void VehicleSelectOnBlockArenaIsFreeRoamOnly () {
		Boot();
		Do("MapSelect");
		Do("MapSelectRight");
		Do("VehicleSelect");
		// On the block arena challenge mode is off, both free-roam-only notices show and the
		// free-mode button is hidden.
		Assert.False(ControlScript.challengeMode);
		Assert.True(Shown("VehicleSelect/FreeRoamOnly") && Shown("VehicleSelect/FreeRoamOnlyHelp"));
		Assert.False(Shown("VehicleSelect/ModeButtonFree"));
		Assert.Equal("Free-roam Mode", Text("VehicleSelect/ModeButton/Label"));
	}

	[Fact]
	public void StartGameSpawnsThePaintedVehicleOnTheClassicMap () {
		Boot();
		Do("VehicleSelect");
		// The colour chosen on the preview carries over to the spawned car.
		Do("VehicleSelectColour");
		VehicleParent preview = Vehicle();
		Do("StartGame");
		VehicleParent car = Vehicle();
		Assert.False(preview);
		// The classic map spawns at (0, 7, 30), and the RWDCar pref counts this first spawn as 1.
		Assert.Equal(new Vector3(0, 7, 30), car.transform.position);
		Assert.Equal(1, PlayerPrefs.GetInt("RWDCar"));
		Assert.Equal(Color.black, Paint(car.gameObject));
		Assert.True(Shown("InGame") && !Shown("VehicleSelect") && Control.hud.gameObject.activeSelf);
		Assert.Same(car.transform, ControlScript.camScript.target);
		Assert.Same(car.transform, Control.hud.GetComponent<HUDScript>().target);
		Assert.Same(car.transform, ControlScript.jumpScript.target);
		// The HUD starts on the first boost material, the title is hidden and an interstitial line
		// is written at start; at the default graphics level the pickups, cones and shadow are all
		// present.
		Assert.Same(ControlScript.boostMaterials[0], Control.hud.renderer.material);
		Assert.False(Control.title.activeSelf);
		Assert.Contains("AdmobAd: interstitial shown", Out.ToString());
		Assert.True(GameObject.Find("StandardPickups") && GameObject.Find("Cones"));
		Assert.True(car.transform.Find("Shadow").gameObject.activeSelf);
	}

	[Fact]
	public void StartGameOnBlockArenaSwapsTheMaps () {
		Boot();
		VehicleParent car = StartGame(true);
		// The block arena spawns at (130, 7, 700) with the block map active in place of the
		// classic one; standard pickups still exist.
		Assert.Equal(new Vector3(130, 7, 700), car.transform.position);
		Assert.True(Control.BlockMap.activeSelf && !Control.ClassicMap.activeSelf);
		Assert.True(GameObject.Find("StandardPickups"));
	}

	[Fact]
	public void FreeRoamOnClassicAtLowGraphicsHidesPickupsShadowBallsAndCones () {
		// GraphicsLevel 0 is low graphics; in free-roam on the classic map the pickups, balls and
		// cones are gone and the shadow is off.
		Boot(null, () => PlayerPrefs.SetInt("GraphicsLevel", 0));
		Do("VehicleSelect");
		Do("ModeToggle");
		Do("StartGame");
		Assert.Null(GameObject.Find("StandardPickups"));
		Assert.False(Vehicle().transform.Find("Shadow").gameObject.activeSelf);
		Assert.Null(GameObject.Find("Balls"));
		Assert.Null(GameObject.Find("Cones"));
	}

	[Fact]
	public void TankShowsItsFireButtonAndFiresShells () {
		// Setting currentVehicle in the inspector before the scene builds starts on vehicle 11,
		// which the menu title names as the Tank.
		Boot(c => c.currentVehicle = 11);
		Assert.Contains("Tank", Text("MainMenu/TitleFree/Label"));
		StartGame();
		// The tank's fire button and tutorial show, its spawn is counted under Tank, and Fire
		// creates a Shell at the turret's position.
		Assert.True(Control.tankFireButton.activeSelf && Control.tankTutorial.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Tank"));
		Assert.Null(GameObject.Find("Shell"));
		Do("Fire");
		Assert.Equal(GameObject.Find("Turret").transform.position, GameObject.Find("Shell").transform.position);
	}

	[Fact]
	public void FallingBelowTheLimitPutsTheVehicleBackAtTheSpawn () {
		Boot();
		VehicleParent car = StartGame();
		// A height of -60 is below the fall limit; one frame puts the car back at the classic
		// spawn with zero velocity and marks it as crashing.
		car.transform.position = new Vector3(5, -60, 5);
		car.rigidbody.velocity = new Vector3(0, -30, 0);
		Frames(1);
		Assert.Equal(new Vector3(0, 7, 30), car.transform.position);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
		Assert.True(car.crashing);
	}

	[Fact]
	public void FirstFailureShowsThePremiumPopupThenTheGameOverScreen () {
		Boot(null, () => PlayerPrefs.SetInt("Highscore", 1000));
		VehicleParent car = StartGame();
		car.score = 1000;
		car.survivalTime = 234.9f;
		// All inputs are held while fuel and damage both fail at once; the test expects the fuel
		// reason.
		car.gasPedal = car.brakePedal = car.left = car.right = car.boost = true;
		car.fuel = 0;
		car.damage = 1;
		// One frame hides the game panels and the HUD, and the premium popup appears only within
		// the next 55 frames, on this first game over without premium.
		Frames(1);
		Assert.False(Shown("InGame") || Shown("GameOver") || Control.hud.gameObject.activeSelf);
		Assert.False(Shown("PremiumPopup"));
		Frames(55);
		Assert.True(Shown("PremiumPopup"));
		// Score 1000 plus survival time 234.9 gives 1234.9: the total label shows 1,235 while the
		// stored highscore becomes 1234, replacing the older 1000, and every held input is
		// released.
		Do("ClosePremiumPopup");
		Assert.True(Shown("GameOver") && !Shown("PremiumPopup"));
		Assert.Equal("Out of fuel!", Text("GameOver/FailedReason/Label"));
		Assert.Equal("Total Score:\n1,235", Text("GameOver/TotalScoreText/Label"));
		Assert.Equal(1234, PlayerPrefs.GetInt("Highscore"));
		Assert.Equal("HighScore:\n1,234", Text("GameOver/HighScoreText/Label"));
		Assert.False(car.gasPedal || car.brakePedal || car.left || car.right || car.boost);
	}

	[Fact]
	public void PremiumWreckGoesStraightToGameOverAndKeepsAGreaterHighscore () {
		// premiumVersionToggle skips the popup, and a score of 10 leaves the greater highscore of
		// 5000 in place.
		Boot(c => c.premiumVersionToggle = true, () => PlayerPrefs.SetInt("Highscore", 5000));
		VehicleParent car = StartGame();
		car.score = 10;
		car.damage = 1;
		Frames();
		Assert.True(Shown("GameOver") && !Shown("PremiumPopup"));
		Assert.Equal("Too much damage!", Text("GameOver/FailedReason/Label"));
		Assert.Equal(5000, PlayerPrefs.GetInt("Highscore"));
	}

	[Fact]
	public void DoNotShowPremiumPopupIsKeptForTheNextStart () {
		Boot();
		StartGame().fuel = 0;
		// Choosing not to see the popup again saves PremiumPopup as 1 and goes on to game over.
		Do("DoNotShowPremiumPopup");
		Assert.Equal(1, PlayerPrefs.GetInt("PremiumPopup"));
		Assert.True(Shown("GameOver"));
		// The flag is set to true by hand; after Restart it reads false, so the saved choice
		// outlasts the reload.
		ControlScript.firstGameOver = true;
		Do("press Restart");
		Assert.False(ControlScript.firstGameOver);
	}

	[Fact]
	public void RespawnReloadsStraightIntoTheGame () {
		Boot();
		StartGame().damage = 1;
		// Send shows Loading before any frame runs; after the frames the scene is back in game
		// with an undamaged car, its spawn counted twice, and three interstitial lines written in
		// all.
		Send("Respawn");
		Assert.True(Shown("Loading") && !Shown("InGame"));
		Frames();
		Assert.Equal(3, Count("AdmobAd: interstitial shown"));
		Assert.True(Shown("InGame") && !Shown("MainMenu"));
		Assert.Equal(0, Vehicle().damage);
		Assert.Equal(2, PlayerPrefs.GetInt("RWDCar"));
		// The premium edition respawns the vehicle that was chosen, not the inspector's.
		Boot(c => c.premiumVersionToggle = true);
		Do("VehicleSelect");
		Do("VehicleSelectRight");
		Do("StartGame");
		Vehicle().damage = 1;
		Send("Respawn");
		Frames();
		Assert.Equal(2, PlayerPrefs.GetInt("Bike"));
		Assert.Equal(0, PlayerPrefs.GetInt("RWDCar"));
	}

	[Fact]
	public void EscapeInGameGoesBackToTheMenuAfterAFifthOfASecond () {
		Boot();
		VehicleParent car = StartGame();
		car.tempScore = 50;
		GameObject loading = UI("Loading");
		// Host.Frame presses escape for a single frame. At the default 50 frames per second a
		// fifth of a second is ten frames, so after the escape frame and nine more the game still
		// shows, and within two more the Loading screen turns on.
		Host.Frame("escape");
		Frames(9);
		Assert.True(Shown("InGame") && !loading.activeSelf);
		Frames(2);
		// The captured Loading object belongs to the scene before the reload, so it can be active
		// while the reloaded scene's own Loading is hidden; on the way out the temp score is reset
		// and the banner destroyed.
		Assert.True(loading.activeSelf && loading.transform.Find("Label").GetComponent<UILabel>().text == "Loading");
		Assert.Equal(0, car.tempScore);
		Assert.Contains("AdmobAd: banner destroyed", Out.ToString());
		Assert.True(Shown("MainMenu") && !Shown("Loading"));
		Assert.Null(Vehicle());
	}

	[Fact]
	public void RestartButtonReloadsTheScene () {
		Boot();
		StartGame();
		// Restart reloads into the main menu with no vehicle left.
		Do("press Restart");
		Assert.True(Shown("MainMenu") && !Shown("InGame"));
		Assert.Null(Vehicle());
	}

	[Fact]
	public void StatisticsPickTheStrictlyGreatestSpawnCount () {
		// MonoBike and Tank tie at 5 spawns; only a strictly greater count replaces the favourite,
		// so MonoBike, the one checked first, keeps it.
		Boot(null, () => { PlayerPrefs.SetInt("MonoBike", 5); PlayerPrefs.SetInt("Tank", 5); PlayerPrefs.SetInt("CoinWins", 7); PlayerPrefs.SetInt("CoinBest", 900); });
		Do("ModeSelect");
		Do("Statistics");
		Assert.True(Shown("Stats") && !Shown("ModeSelect"));
		Assert.Equal("Favourite Vehicle:\nMonoBike", Text("Stats/StatsLabel1"));
		Assert.Equal("Coin Wins:\n7", Text("Stats/CoinWins"));
		Assert.Equal("Best Coin Score:\n900", Text("Stats/CoinBest"));
		Do("StatisticsBack");
		Assert.True(Shown("ModeSelect") && !Shown("Stats"));
		Do("Statistics");
		// Escape from statistics returns to mode select, as the back button does.
		Do("press escape");
		Assert.True(Shown("ModeSelect") && !Shown("Stats"));
	}

	[Fact]
	public void FAQPageAndBack () {
		Boot();
		Do("ModeSelect");
		Do("FAQPage");
		Assert.True(Shown("FAQ") && !Shown("ModeSelect"));
		Do("FAQBack");
		Assert.True(Shown("ModeSelect") && !Shown("FAQ"));
	}

	[Fact]
	public void LinksOpenTheirUrlsAndSendTheirEvents () {
		Boot();
		string store = "https://play.google.com/store/apps/";
		// The two more-games buttons open the developer page and the premium and multiplayer
		// buttons open store pages, and each writes an analytics line of category, action, label
		// and -1 under the menu title.
		Do("MoreGamesMainMenu");
		Do("MoreGamesGameOver");
		Do("BuyPremiumVersion");
		Do("MultiplayerAppLink");
		Assert.Equal(2, Count("OpenURL: " + store + "developer?id=ExamplePublisher"));
		Assert.Equal(1, Count("OpenURL: " + ControlScript.premiumLink));
		Assert.Equal(2, Count("OpenURL: " + store + "details?id="));
		string title = "Analytics: " + Text("MainMenu/TitleFree/Label");
		Assert.Contains(title + ": More Games | ButtonClicked | Main Menu | -1", Out.ToString());
		Assert.Contains(title + ": More Games | ButtonClicked | Game Over | -1", Out.ToString());
		Assert.Contains(title + ": Premium Link | ButtonClicked | Vehicle Select | -1", Out.ToString());
		// The multiplayer button sends an empty label.
		Assert.Contains(title + ": Multiplayer Button | ButtonClicked |  | -1", Out.ToString());
		Control.hud.gameObject.SetActive(false);
		UI("PremiumPopup").SetActive(true);
		// The popup's premium button hides the popup and shows the HUD again, the one hidden by
		// hand before it.
		Do("BuyPremiumVersionPopup");
		Assert.Contains("Premium Link | ButtonClicked | Popup | -1", Out.ToString());
		Assert.True(!Shown("PremiumPopup") && Control.hud.gameObject.activeSelf);
	}

	[Fact]
	public void InternalAdsOpenTheBannerOnceOneHasArrived () {
		Boot();
		// Until a banner arrives, both internal-ad buttons open moreGamesLink and send no
		// AdClicked event; after one arrives they open its click address and report it with the
		// screen's name.
		Do("IASMainMenu");
		Do("IASGameOver");
		Assert.Equal(2, Count("OpenURL: " + ControlScript.moreGamesLink));
		Assert.DoesNotContain("AdClicked", Out.ToString());
		MoreGamers.OnBannerReceived(null, new MG.Events.EventBannerArgs { ClickURL = "https://ads.example/game" });
		Do("IASMainMenu");
		Do("IASGameOver");
		Assert.Equal(2, Count("OpenURL: https://ads.example/game"));
		Assert.Contains("Internal Advertisements | AdClicked | https://ads.example/game - Main Menu | -1", Out.ToString());
		Assert.Contains("Internal Advertisements | AdClicked | https://ads.example/game - Game Over | -1", Out.ToString());
	}

	[Fact]
	public void DisableMobileControlsReleasesTheHeldControlsOnceAVehicleIsThere () {
		Boot();
		// The first call comes before any vehicle exists and passes without error; once the game
		// runs, the call releases every held input.
		Do("DisableMobileControls");
		VehicleParent car = StartGame();
		car.gasPedal = car.brakePedal = car.left = car.right = car.boost = true;
		Do("DisableMobileControls");
		Assert.False(car.gasPedal || car.brakePedal || car.left || car.right || car.boost);
	}

	[Fact]
	public void ScreenshotsAreSavedEachTimeMoreThanFourSecondsPass () {
		Boot();
		// With screenshotOption on at the default 50 frames per second, 200 frames are exactly
		// four seconds and save nothing, and 500 frames are ten seconds, passing four seconds
		// twice for two saves.
		ControlScript.screenshotOption = true;
		Frames(200);
		Assert.Equal(0, Count("ScreenshotManager: saved Screenshot to "));
		Frames(300);
		Assert.Equal(2, Count("ScreenshotManager: saved Screenshot to "));
	}

	[Fact]
	public void SceneWithoutMenuShowsTheHudOnTheCameraTarget () {
		// noMenu starts the scene without the menu; a vehicle placed by hand as the camera target
		// gets the HUD within one frame.
		Boot(c => c.noMenu = true);
		Transform car = ((GameObject)Object.Instantiate(Control.vehicles[0], Vector3.zero, Quaternion.Euler(0, 0, 0))).transform;
		ControlScript.camScript.target = car;
		Frames(1);
		Assert.True(Control.hud.gameObject.activeSelf);
		Assert.Same(car, Control.hud.GetComponent<HUDScript>().target);
	}
}
