/*
 * Boots the game through the static Play helpers and checks what startup leaves behind: stored
 * preferences, which menu objects are shown, label text, ad and link lines written to Out, and
 * static ControlScript state. Each fact may first adjust the controller through Boot's first
 * lambda and preset PlayerPrefs through its second before checking.
 */
using UnityEngine;
using Xunit;
using static Play;

public class StartTests
{
	[Fact]
	public void FirstStartStoresDefaultsReloadsOnceForGraphicsAndShowsFreeMenu () {
		Boot();
		Assert.Equal(2, PlayerPrefs.GetInt("GraphicsLevel"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(0, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.Equal("1.0", PlayerPrefs.GetString("UpdatesPopup"));
		Assert.True(PlayerPrefs.HasKey("SportsCar") && PlayerPrefs.HasKey("CoinBest") && PlayerPrefs.HasKey("PremiumPopup"));
		// Two interstitial loads are expected here, against one in the next fact, where
		// GraphicsLevel is preset to 0.
		Assert.Equal(2, Count("AdmobAd: interstitial loaded for <googleplay-admob-ad-unit-id>"));
		Assert.Contains("MoreGamers: Leaderboard banner asked for game ID 44", Out.ToString());
		Assert.True(Shown("MainMenu") && !Shown("LoadingGraphics"));
		Assert.Equal("Highscore:\n0", Text("MainMenu/Highscore"));
		Assert.True(Shown("GameOver/RetryButtonFree") && !Shown("GameOver/RetryButton"));
		Assert.False(Shown("VehicleSelect/RightArrow") || Shown("VehicleSelect/LeftArrow"));
		Assert.True(ControlScript.challengeMode);
	}

	[Fact]
	public void StartShowsStoredHighscoreAndInspectorVehicleTitleOnLowGraphics () {
		// The preset Highscore of 1234 must come out as "1,234", so the label uses thousands
		// grouping.
		Boot(c => c.currentVehicle = 16, () => { PlayerPrefs.SetInt("Highscore", 1234); PlayerPrefs.SetInt("GraphicsLevel", 0); });
		Assert.Equal(1, Count("interstitial loaded"));
		Assert.Equal("Highscore:\n1,234", Text("MainMenu/Highscore"));
		Assert.Contains("Muscle Car", Text("MainMenu/TitleFree/Label"));
		// Setting currentVehicle to 16 changes the leaderboard game ID from 44 in the first fact
		// to 32.
		Assert.Contains("game ID 32", Out.ToString());
		Assert.Equal(Color.yellow, ControlScript.vehicleColour);
		// At graphics level 0 no skybox material is set, yet a RealSky object still exists.
		Assert.Null(RenderSettings.skybox);
		Assert.True(GameObject.Find("RealSky"));
	}

	[Fact]
	public void PremiumEditionHidesAdsAndNeverShowsThePopup () {
		Boot(c => c.premiumVersionToggle = true);
		Assert.False(Shown("MainMenu/IASBG") || Shown("Settings/IASBG") || Shown("GameOver/IASBG"));
		Assert.False(ControlScript.firstGameOver);
		Assert.DoesNotContain("banner asked", Out.ToString());
		Assert.DoesNotContain("interstitial", Out.ToString());
	}

	[Fact]
	public void AmazonBuildUsesAmazonLinksAndIds () {
		Boot(c => c.Amazon = true);
		Assert.Equal("amzn://apps/android?s=ExamplePublisher", ControlScript.moreGamesLink);
		Assert.StartsWith("amzn://apps/android?p=", ControlScript.premiumLink);
		Assert.Contains("interstitial loaded for <amazon-admob-ad-unit-id>", Out.ToString());
		Assert.Equal("<amazon-analytics-tracking-id>", Analytics.Instance.trackingID);
		Do("MultiplayerAppLink");
		Assert.Equal(1, Count("OpenURL: amzn://apps/android?p="));
		// The multiplayer link opens a p= store link exactly once, and that link must differ from
		// premiumLink.
		Assert.DoesNotContain("OpenURL: " + ControlScript.premiumLink, Out.ToString());
	}

	[Fact]
	public void PushNotificationShowsOnTheMainMenu () {
		Boot();
		// The handler is called directly, with null for the second argument, as an incoming
		// notification would call it.
		GameThrive.notificationHandler("Version 1.1 is out", null, true);
		Assert.True(Shown("MainMenu/UpdateNotification"));
		Assert.Equal("Version 1.1 is out", Text("MainMenu/UpdateNotification/Label"));
	}
}
