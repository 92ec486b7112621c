/*
 * Drives the online screens of the game (lobby, garage, vehicle purchase, paint and tuning, the
 * online match and its exits) and checks what each step leaves on screen and in saved prefs. Every
 * test starts with Boot, which clears prefs before the test's own values are written, so credits,
 * owned vehicles and colours come only from that setup or from steps in the test. Steps go through
 * Do, and results are read back by path from the UI tree, from PlayerPrefs and from the
 * ControlScript that Control finds anew on each use, so a reload shows up as a different instance.
 */
using UnityEngine;
using Xunit;
using static Play;

public class OnlineTests
{
	/// <summary>
	/// Looks up the garage's vehicle by its VehicleParent; FindObjectOfType returns a single match,
	/// so these checks assume the garage holds one vehicle at a time.
	/// </summary>
	static GameObject GarageCopy () {
		return Object.FindObjectOfType<VehicleParent>().gameObject;
	}

	/// <summary>
	/// Builds the path prefix of one upgrade row in the tuning list; callers append a child such as
	/// Cost, Purchased or a numbered BuyButton.
	/// </summary>
	static string TuningLine (string upgrade) {
		return "OnlineGarage/TuningPopup/UpgradeList/Scroll View/" + upgrade + "/";
	}

	/// <summary>
	/// Reads whether a button accepts presses rather than whether it is shown, since the tuning
	/// checks tell the purchasable step apart by this flag.
	/// </summary>
	static bool Enabled (string button) {
		return UI(button).GetComponent<UIButton>().isEnabled;
	}

	// The server's part: joining the lobby from mode select shows it with the saved vehicle.
	static void Lobby () {
		// The handler runs first and the panels are switched by hand afterwards, so the lobby is
		// open when ShowCurrentVehicle fills in the saved vehicle.
		Do("ModeSelect");
		UI("ModeSelect").SetActive(false);
		UI("OnlineLobby").SetActive(true);
		UI("OnlineLobby/GarageButton/Vehicles").SetActive(true);
		Do("ShowCurrentVehicle");
	}

	// The server's part: the player's car that a room spawns.
	static GameObject PlayerCar () {
		// The prefab index is the saved MultiPlayerVehicle, so the car matches whatever the garage
		// last saved; it spawns at the classic map's spawn point.
		GameObject car = (GameObject)Object.Instantiate(Control.vehicles[PlayerPrefs.GetInt("MultiPlayerVehicle")], new Vector3(0, 7, 30), Quaternion.Euler(0, 0, 0));
		// The tag is what the tests expect the game to recognise on the following frames, after
		// which the camera, jump and HUD targets point at this car.
		car.tag = "PlayerCar";
		return car;
	}

	[Fact]
	public void LobbyShowsTheSavedVehiclePaintedAndGoesBack () {
		// Index 2 is the vehicle the lobby names Bike, and its colour is read from the
		// Garage.<name>.Colour key; both prefs are written before the scene builds.
		Boot(null, () => { PlayerPrefs.SetInt("MultiPlayerVehicle", 2); PlayerPrefs.SetString("Garage.Bike.Colour", "Red"); });
		Lobby();
		Assert.Equal("Bike", Text("OnlineLobby/GarageButton/VehicleName"));
		// Only the saved vehicle's model is active under Vehicles; the others stay hidden.
		Assert.True(Shown("OnlineLobby/GarageButton/Vehicles/Bike") && !Shown("OnlineLobby/GarageButton/Vehicles/RWDCar"));
		Assert.Equal(Color.red, Paint(UI("OnlineLobby/GarageButton/Vehicles/Bike")));
		// Escape and the lobby's back button both return to mode select; only the back button is
		// also checked to switch off the Photon object.
		Do("press escape");
		Assert.True(Shown("ModeSelect") && !Shown("OnlineLobby"));
		// The lobby is reopened by hand because escape has already closed it.
		UI("OnlineLobby").SetActive(true);
		Do("OnlineLobbyBack");
		Assert.True(Shown("ModeSelect") && !Shown("OnlineLobby") && !Control.PhotonObject.activeSelf);
	}

	[Fact]
	public void GarageSpawnsTheSavedVehicleWithItsStatsAndFliesTheCameraDown () {
		Boot();
		Do("OnlineGarage");
		Assert.True(Shown("OnlineGarage") && Control.GarageObjects.activeSelf);
		Assert.Equal(new Vector3(256, 0, -48), GarageCopy().transform.position);
		Assert.Equal("RWD Car", Text("OnlineGarage/VehicleName/Label"));
		// The stats labels show the default RWD Car's values of 4, 5 and 5.
		Assert.Equal("Acceleration: 4", Text("OnlineGarage/VehicleStats/Scroll View/Acceleration"));
		Assert.Equal("Top Speed: 5", Text("OnlineGarage/VehicleStats/Scroll View/TopSpeed"));
		Assert.Equal("Handling: 5", Text("OnlineGarage/VehicleStats/Scroll View/Handling"));
		// No colour change is offered before basic paint is bought, and no padlock shows because
		// the default RWD Car needs no owned pref.
		Assert.False(Shown("OnlineGarage/ColourChange") || Shown("OnlineGarage/PadlockBG"));
		// With moveCamGarage false after the settling frames the fly-down has finished; the height
		// is compared to one decimal place, so 1.78 accepts anything that rounds to 1.8.
		Assert.False(Control.moveCamGarage);
		Assert.Equal(1.78f, Control.mainCam.position.y, 1);
	}

	[Fact]
	public void BrowsingPreviewsLockedVehiclesAndSavesOwnedOnes () {
		// Sports Car is owned through its Garage.<name>.Owned pref; Bike is not.
		Boot(null, () => PlayerPrefs.SetInt("Garage.Sports Car.Owned", 1));
		Do("OnlineGarage");
		// Stepping right from RWD Car previews the locked Bike at its 5000 price, and neither the
		// saved MultiPlayerVehicle nor currentVehicle moves off 0, so a locked vehicle is shown
		// but never chosen.
		Do("OnlineGarageRight");
		Assert.Equal("Bike", Text("OnlineGarage/VehicleName/Label"));
		Assert.True(Shown("OnlineGarage/PadlockBG") && Shown("OnlineGarage/UpgradesLocked"));
		Assert.Equal("Buy:\n5000", Text("OnlineGarage/PadlockBG/BuyLabel"));
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.Equal(0, Control.currentVehicle);
		// Two steps left pass RWD Car and wrap to Sports Car; because it is owned, its index 17 is
		// saved and both the padlock and the upgrade lock go away.
		Do("OnlineGarageLeft");
		Do("OnlineGarageLeft");
		Assert.Equal("Sports Car", Text("OnlineGarage/VehicleName/Label"));
		Assert.Equal(17, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.False(Shown("OnlineGarage/PadlockBG") || Shown("OnlineGarage/UpgradesLocked"));
		Assert.NotNull(GarageCopy().transform.Find("CarBody"));
	}

	[Fact]
	public void BuyVehicleNeedsTheCreditsThenOwnsAndSavesIt () {
		// 3200 credits against the Bike's 5000 price gives the 1800 shortfall named in the
		// message.
		Boot(null, () => PlayerPrefs.SetInt("Credits", 3200));
		Do("OnlineGarage");
		Do("OnlineGarageRight");
		Do("BuyVehicle");
		Assert.True(Shown("OnlineGarage/PurchasePopup"));
		Assert.Equal("Can't afford!", Text("OnlineGarage/PurchasePopup/Title"));
		Assert.Equal("Sorry, you need 1800 more to unlock the Bike", Text("OnlineGarage/PurchasePopup/Message"));
		Assert.False(OnlineVehicleManager.Instance.isUnlocked("Bike"));
		Do("ClosePurchasePopup");
		Assert.False(Shown("OnlineGarage/PurchasePopup"));
		// With 6000 credits the purchase goes through: 6000 - 5000 leaves a balance of 1000, the
		// Bike is unlocked and, now owned, its index 2 becomes the saved vehicle.
		PlayerPrefs.SetInt("Credits", 6000);
		Do("BuyVehicle");
		Assert.Equal("Purchased!", Text("OnlineGarage/PurchasePopup/Title"));
		Assert.Equal("Congratulations!\nYou now own the Bike", Text("OnlineGarage/PurchasePopup/Message"));
		Assert.Equal(1000, CurrencyManager.Instance.CheckBalance());
		Assert.True(OnlineVehicleManager.Instance.isUnlocked("Bike"));
		Assert.Equal(2, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.False(Shown("OnlineGarage/UpgradesLocked"));
	}

	[Fact]
	public void AppearanceSellsBasicPaintThenStepsTheSavedColour () {
		Boot(null, () => PlayerPrefs.SetString("Garage.RWD Car.Colour", "Yellow"));
		string paint = "OnlineGarage/AppearancePopup/UpgradeList/Scroll View/BasicPaint/";
		Do("OnlineGarage");
		Do("OnlineGarageRight");
		// The appearance popup refuses to open on the locked Bike; back on RWD Car the garage copy
		// takes the saved Yellow.
		Do("OpenAppearancePopup");
		Assert.False(Shown("OnlineGarage/AppearancePopup"));
		Do("OnlineGarageLeft");
		Assert.Equal(Color.yellow, Paint(GarageCopy()));
		Do("OpenAppearancePopup");
		Assert.True(Shown("OnlineGarage/AppearancePopup") && Shown(paint + "Cost") && Shown(paint + "BuyButton"));
		Assert.Equal("1000 Credits", Text(paint + "Cost"));
		Assert.False(Shown(paint + "Purchased"));
		// Prefs start empty, so the first attempt lacks the 1000 credits and only the not-enough
		// label appears; setting exactly 1000 lets the next attempt through with a balance of 0.
		Do("BuyUpgrade BasicPaint");
		Assert.True(Shown("OnlineGarage/AppearancePopup/NotEnoughCreditsLabel"));
		PlayerPrefs.SetInt("Credits", 1000);
		Do("BuyUpgrade BasicPaint");
		Assert.False(Shown("OnlineGarage/AppearancePopup/NotEnoughCreditsLabel"));
		// After the purchase the row swaps Cost and BuyButton for Purchased and Tip, and the
		// colour change button appears.
		Assert.True(Shown(paint + "Purchased") && Shown(paint + "Tip") && !Shown(paint + "Cost") && !Shown(paint + "BuyButton"));
		Assert.True(Shown("OnlineGarage/ColourChange"));
		Assert.Equal(0, CurrencyManager.Instance.CheckBalance());
		// Each press steps the saved colour, here from Yellow to White and then to Black, and the
		// garage copy is repainted to match.
		Do("VehicleSelectColour");
		Assert.Equal("White", OnlineVehicleManager.Instance.GetColour("RWD Car"));
		Do("VehicleSelectColour");
		Assert.Equal("Black", OnlineVehicleManager.Instance.GetColour("RWD Car"));
		Assert.Equal(Color.black, Paint(GarageCopy()));
		Do("CloseAppearancePopup");
		Assert.False(Shown("OnlineGarage/AppearancePopup"));
	}

	[Fact]
	public void TuningEnablesTheNextStepAndShowsPurchasedWhenMaxed () {
		// Brakes at level 6 counts as maxed: the row shows Purchased without a cost, and its fifth
		// buy button is disabled.
		Boot(null, () => PlayerPrefs.SetInt("Garage.RWD Car.Brakes", 6));
		Do("OnlineGarage");
		Do("OpenTuningPopup");
		Assert.True(Shown("OnlineGarage/TuningPopup"));
		// Handling sits at the starting level 1, so only BuyButton1, the next step, is enabled.
		Assert.True(Enabled(TuningLine("Handling") + "BuyButton1") && !Enabled(TuningLine("Handling") + "BuyButton2"));
		Assert.Equal("500 Credits", Text(TuningLine("TopSpeed") + "Cost"));
		Assert.True(Shown(TuningLine("Brakes") + "Purchased") && !Shown(TuningLine("Brakes") + "Cost"));
		Assert.False(Enabled(TuningLine("Brakes") + "BuyButton5"));
		// Prefs start without credits, so the 500 purchase fails and TopSpeed stays at level 1.
		Do("BuyUpgrade TopSpeed");
		Assert.True(Shown("OnlineGarage/TuningPopup/NotEnoughCreditsLabel"));
		Assert.Equal(1, OnlineVehicleManager.Instance.GetUpgradeLevel("RWD Car", "TopSpeed"));
		// With 600 credits: 600 - 500 leaves 100, TopSpeed goes to level 2, the enabled button
		// moves from BuyButton1 to BuyButton2, and the next step costs 1000.
		PlayerPrefs.SetInt("Credits", 600);
		Do("BuyUpgrade TopSpeed");
		Assert.Equal(2, OnlineVehicleManager.Instance.GetUpgradeLevel("RWD Car", "TopSpeed"));
		Assert.True(Enabled(TuningLine("TopSpeed") + "BuyButton2") && !Enabled(TuningLine("TopSpeed") + "BuyButton1"));
		Assert.Equal("1000 Credits", Text(TuningLine("TopSpeed") + "Cost"));
		Assert.Equal(100, CurrencyManager.Instance.CheckBalance());
		Do("CloseTuningPopup");
		Assert.False(Shown("OnlineGarage/TuningPopup"));
		// Like the appearance popup, the tuning popup does not open on the locked Bike.
		Do("OnlineGarageRight");
		Do("OpenTuningPopup");
		Assert.False(Shown("OnlineGarage/TuningPopup"));
	}

	[Fact]
	public void EscapeInTheGarageReturnsToTheLobbyWhileConnected () {
		Boot();
		// The garage's exit reads the detailed connection state; JoinedLobby makes it return to
		// the lobby instead of showing the error.
		PhotonNetwork.connectionStateDetailed = PeerState.JoinedLobby;
		Lobby();
		Do("OnlineGarage");
		Do("OpenTuningPopup");
		// Escape is pressed with the tuning popup still open, and one press closes both the popup
		// and the garage.
		Do("press escape");
		Assert.True(Shown("OnlineLobby") && !Shown("OnlineGarage") && !Shown("ErrorPopup"));
		Assert.False(Shown("OnlineGarage/TuningPopup") || Control.GarageObjects.activeSelf);
		// Leaving destroys the garage copy, switches the garage objects off and hands the camera
		// back to camScript at height 10.
		Assert.Null(Object.FindObjectOfType<VehicleParent>());
		Assert.True(ControlScript.camScript.enabled);
		Assert.Equal(10, Control.mainCam.position.y, 1);
		Assert.True(Shown("OnlineLobby/GarageButton/Vehicles/RWDCar"));
	}

	[Fact]
	public void GarageBackWithoutTheLobbyShowsConnectionLost () {
		// Boot restores the connection state from launch, so the garage's back button finds no
		// joined lobby and reports error 408.
		Boot();
		Do("OnlineGarage");
		Do("OnlineGarageBack");
		Assert.True(Shown("ErrorPopup") && !Shown("OnlineLobby") && !Shown("OnlineGarage"));
		Assert.Equal("Error: 408", Text("ErrorPopup/ErrorCode"));
		Assert.Equal("Connection Lost.", Text("ErrorPopup/ErrorMessage"));
	}

	[Fact]
	public void OnlinePlayTakesUpThePlayerCarOnceItExists () {
		Boot(null, () => PlayerPrefs.SetString("Garage.RWD Car.Colour", "Green"));
		Lobby();
		// Entering online play swaps the single-player buttons for the multiplayer ones and shows
		// the ping, player list, mode and FPS labels before any car exists.
		Do("ModeSelectMultiPlayerOnline");
		Assert.True(Shown("PhotonController") && Shown("InGame") && Shown("PingLabel") && Shown("PlayerList") && Shown("GameModeLabel"));
		Assert.False(Shown("InGame/ResetButton") || Shown("InGame/MenuButton") || Shown("InGame/CameraButton"));
		Assert.True(Shown("MenuButtonMultiplayer") && Shown("CameraButtonMultiplayer") && Shown("GarageButtonMultiplayer"));
		// At the host's default frame time the label reads 50 and is white.
		Assert.Equal("FPS: 50", Text("FPSLabel"));
		Assert.Equal(Color.white, UI("FPSLabel").GetComponent<UILabel>().color);
		// The car is spawned after the mode starts, and one settle of frames is enough for it to
		// take the saved Green and become the camera, jump and HUD target.
		GameObject car = PlayerCar();
		Frames();
		Assert.Equal(Color.green, Paint(car));
		Assert.Same(car.transform, ControlScript.camScript.target);
		Assert.Same(car.transform, ControlScript.jumpScript.target);
		Assert.Same(car.transform, Control.hud.GetComponent<HUDScript>().target);
		// Keeping this reference shows that escape triggers no reload: the match stays on screen
		// under the same ControlScript.
		ControlScript before = Control;
		Do("press escape");
		Assert.True(Shown("InGame"));
		Assert.Same(before, Control);
	}

	[Fact]
	public void FpsLabelColourBands () {
		Boot();
		Do("ModeSelectMultiPlayerOnline");
		// At 0.1 s per frame the label reads 10 FPS and turns yellow; at 0.125 s per frame, which
		// is 8 FPS, it turns red. Ten frames run at each rate before the check.
		Time.deltaTime = 0.1f;
		Frames(10);
		Assert.Equal("FPS: 10", Text("FPSLabel"));
		Assert.Equal(Color.yellow, UI("FPSLabel").GetComponent<UILabel>().color);
		Time.deltaTime = 0.125f;
		Frames(10);
		Assert.Equal(Color.red, UI("FPSLabel").GetComponent<UILabel>().color);
	}

	[Fact]
	public void DisconnectedBackGoesToModeSelectOfflineAndToTheMenuOnline () {
		Boot();
		// Outside online play, DisconnectedBack returns to mode select and hides the popup.
		UI("DisconnectPopup").SetActive(true);
		Do("DisconnectedBack");
		Assert.True(Shown("ModeSelect") && !Shown("DisconnectPopup"));
		Do("ModeSelectMultiPlayerOnline");
		PlayerCar();
		Frames();
		// The instance that ran the match is kept so its multiPlayer flag can be read after the
		// disconnect path has cleared it.
		ControlScript online = Control;
		Do("DisconnectedBack");
		Assert.False(online.multiPlayer);
		Assert.True(Shown("MainMenu") && !Shown("PingLabel") && !Shown("FPSLabel") && !Shown("InGame"));
	}

	[Fact]
	public void BackToGarageReopensTheGarageAfterTheReload () {
		// Sports Car, index 17, is both saved and owned, so the garage can open on it after the
		// reload.
		Boot(null, () => { PlayerPrefs.SetInt("MultiPlayerVehicle", 17); PlayerPrefs.SetInt("Garage.Sports Car.Owned", 1); });
		Lobby();
		Do("ModeSelectMultiPlayerOnline");
		PlayerCar();
		Frames();
		// BackToGarage reloads the scene; after the settling frames the garage is open again on
		// the saved vehicle, the Photon object is active and LoginFromGarage is set.
		Do("BackToGarage");
		Assert.True(Shown("OnlineGarage") && !Shown("MainMenu") && !Shown("InGame"));
		Assert.Equal("Sports Car", Text("OnlineGarage/VehicleName/Label"));
		Assert.Equal(new Vector3(256, 0, -48), GarageCopy().transform.position);
		Assert.True(Control.PhotonObject.activeSelf && ControlScript.LoginFromGarage);
	}

	[Fact]
	public void LoginPopupCloses () {
		Boot();
		Do("ModeSelect");
		// The popup is opened by hand with a button's collider off; escape closes the popup and
		// turns the collider back on.
		UI("ModeSelect/LoginPopup").SetActive(true);
		UI("ModeSelect/StatsButton").GetComponent<Collider>().enabled = false;
		Do("press escape");
		Assert.True(Shown("ModeSelect") && !Shown("ModeSelect/LoginPopup"));
		Assert.True(UI("ModeSelect/StatsButton").GetComponent<Collider>().enabled);
		UI("ModeSelect/LoginPopup").SetActive(true);
		UI("ModeSelect/LoginError").SetActive(true);
		UI("ModeSelect/SinglePlayerButton").GetComponent<Collider>().enabled = false;
		// LoginButton closes mode select together with the popup and the error, and turns the
		// single-player button's collider back on.
		Do("LoginButton");
		Assert.False(Shown("ModeSelect") || Shown("ModeSelect/LoginPopup") || Shown("ModeSelect/LoginError"));
		Assert.True(UI("ModeSelect/SinglePlayerButton").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void DailyBonusPopupShowsTheUpdatesOncePerVersion () {
		Boot();
		Do("ModeSelect");
		UI("DailyLoginPopup").SetActive(true);
		// Closing the daily bonus shows the lobby vehicles and the updates popup, and stores 1.1
		// as the version whose updates were shown.
		Do("CloseDailyBonusPopup");
		Assert.False(Shown("DailyLoginPopup"));
		Assert.True(Shown("OnlineLobby/GarageButton/Vehicles") && Shown("UpdatesPopup"));
		Assert.Equal("1.1", PlayerPrefs.GetString("UpdatesPopup"));
		UI("UpdatesPopup").SetActive(false);
		UI("ModeSelect").SetActive(false);
		UI("DailyLoginPopup").SetActive(true);
		// Escape closes the daily popup again, but with 1.1 already stored no updates popup
		// follows.
		Do("press escape");
		Assert.False(Shown("DailyLoginPopup") || Shown("UpdatesPopup"));
		UI("FAQ/FAQList/Scroll View").GetComponent<UIPanel>().depth = 5;
		PlayerPrefs.SetString("UpdatesPopup", "1.0");
		// The updates button shows the popup even with an older stored version, stores 1.1 again
		// and resets the FAQ scroll panel's depth to 0.
		Do("OpenUpdatesPopup");
		Assert.True(Shown("UpdatesPopup"));
		Assert.Equal("1.1", PlayerPrefs.GetString("UpdatesPopup"));
		Assert.Equal(0, UI("FAQ/FAQList/Scroll View").GetComponent<UIPanel>().depth);
	}
}
