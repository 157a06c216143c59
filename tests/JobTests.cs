/*
 * Drives GamePlayManager through Host as the console would. Each test sets the static game state
 * or PlayerPrefs it depends on, starts a level with Play, types button and wait lines, then checks
 * panels, time scale, GameConstants, PlayerPrefs and the printed messages. Play points Console at
 * a fresh StringWriter and reloads the scene, so it discards the objects of any earlier Play. Type
 * keeps appending to the same writer. Several asserts check the order of printed lines by matching
 * them joined with newlines.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Static state is shared: the tests of this one class run one at a time.
public class JobTests {
	/// <summary>
	/// Replaced only by Play, so Type returns everything printed since the last Play, not just its
	/// own lines.
	/// </summary>
	static StringWriter output;
	/// <summary>
	/// Looked up on each use, so after a restart it gives the new manager. After a scene other than
	/// GamePlay loads, it gives null, since only GamePlay builds objects.
	/// </summary>
	static GamePlayManager Game => UnityEngine.Object.FindObjectOfType<GamePlayManager>();
	static string Scene => SceneManager.GetActiveScene().name;

	// Starts LEVEL as the host does and types the lines; returns all printed since the start.
	static string Play(int level, params string[] lines) {
		Console.SetOut(output = new StringWriter());
		Host.Start(level);
		return Type(lines);
	}

	static string Type(params string[] lines) {
		foreach (var line in lines) Host.Line(line);
		return output.ToString();
	}

	[Fact]
	public void LevelStart() {
		// Both are set wrong before the start so the asserts show that starting a level resets
		// them.
		GameConstants.isLevelFail = true;
		Time.timeScale = 0;
		var printed = Play(4, "wait 0.5");
		Assert.Contains("Music volume 0.3", printed);
		Assert.False(GameConstants.isLevelFail);
		Assert.True(Game.nextBtn.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("Unity Ads initialised with " + GameConstants.UnityAndroidAdID, printed);
		Assert.Contains("analytics: screen GamePlay:4\nanalytics: level start 4", printed);
		// The rewarded video is requested later than the first 0.5 s but by 1 s.
		Assert.DoesNotContain("rewarded video requested", printed);
		Assert.Contains("rewarded video requested", Type("wait 0.5"));
		// Level 30 starts with nextBtn hidden, where level 4 showed it.
		Play(30);
		Assert.False(Game.nextBtn.activeSelf);
	}

	[Fact]
	public void ChangeControls() {
		Play(1, "changeControls");
		var car = Game.player.GetComponent<RCCCarControllerV2>();
		var image = Game.changeControlsBtn.GetComponent<Image>();
		Assert.False(car.steeringWheelControl);
		Assert.Equal(Game.steeringBtn, image.sprite);
		Type("changeControls");
		Assert.True(car.steeringWheelControl);
		Assert.Equal(Game.ButtonBtn, image.sprite);
	}

	[Fact]
	public void Reverse() {
		Play(1, "toggleReverse");
		Assert.True(Game.reverseBtn.activeSelf && Game.brakeBtn.activeSelf);
		Assert.False(Game.driveBtn.activeSelf || Game.raceBtn.activeSelf);
		Type("toggleReverse");
		Assert.False(Game.reverseBtn.activeSelf || Game.brakeBtn.activeSelf);
		Assert.True(Game.driveBtn.activeSelf && Game.raceBtn.activeSelf);
	}

	[Fact]
	public void PauseAndResume() {
		Play(1, "pauseGame");
		Assert.True(Game.pausePanel.activeSelf && GameConstants.pauseCheck);
		Assert.False(Game.listener.enabled);
		Assert.Equal(0, Time.timeScale);
		Type("resumeGame");
		Assert.False(Game.pausePanel.activeSelf);
		// pauseCheck is still true right after resuming and is cleared only by a frame within the
		// next 0.4 s.
		Assert.True(Game.listener.enabled && GameConstants.pauseCheck);
		Assert.Equal(1, Time.timeScale);
		Type("wait 0.4");
		Assert.False(GameConstants.pauseCheck);
	}

	[Fact]
	public void LevelFail() {
		// Value 1 picks the Unity video on a fail. AdsAlternate shows that 2 picks the AdMob
		// interstitial on a fail and Chartboost on the completion after it.
		GameConstants.toggleAdCheck = 1;
		var printed = Play(3, "GameOver");
		Assert.True(Game.levelFailPanel.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("analytics: level fail 3", printed);
		Assert.Contains("Unity video ad shown", printed);
		Assert.DoesNotContain("AdMob", printed);
	}

	[Fact]
	public void AdsAlternate() {
		GameConstants.toggleAdCheck = 2;
		// The interstitial is shown and the next one loaded before "Game Over" is printed.
		Assert.Contains("AdMob interstitial shown\nAdMob interstitial loading\nGame Over", Play(1, "GameOver"));
		Assert.Contains("Chartboost ad shown", Type("LevelComplete"));
	}

	[Fact]
	public void RetryConfirmation() {
		Play(1, "GameOver", "toggleConfirmPanel true");
		Assert.False(Game.levelFailPanel.activeSelf);
		Assert.True(Game.confirmPanel.activeSelf);
		Type("toggleConfirmPanel false");
		Assert.True(Game.levelFailPanel.activeSelf);
		Assert.False(Game.confirmPanel.activeSelf);
	}

	[Fact]
	public void LevelComplete() {
		// With 5 levels unlocked, completing level 5 moves the active level to 6, raises the
		// unlocked count to 6, and sets car2 to 1.
		PlayerPrefs.SetInt(GameConstants.unlockedLevels, 5);
		PlayerPrefs.SetInt(GameConstants.car2, 0);
		GameConstants.toggleAdCheck = 0;
		var printed = Play(5, "LevelComplete");
		Assert.True(Game.levelCompletePanel.activeSelf && Game.unlockPanel.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("analytics: level complete 5", printed);
		Assert.Equal(6, GameConstants.activeLevel);
		Assert.Equal(6, PlayerPrefs.GetInt(GameConstants.unlockedLevels));
		Assert.Equal(1, PlayerPrefs.GetInt(GameConstants.car2));
		Assert.Contains("AdMob interstitial shown\nAdMob interstitial loading", printed);
	}

	[Fact]
	public void NextLevelUnlocks() {
		// With 20 unlocked, completing level 10 leaves the count at 20; this level shows
		// unlockPanel2 and unlocks car3 instead.
		PlayerPrefs.SetInt(GameConstants.unlockedLevels, 20);
		PlayerPrefs.SetInt(GameConstants.car3, 0);
		Play(10, "LevelComplete");
		Assert.True(Game.unlockPanel2.activeSelf);
		Assert.False(Game.unlockPanel.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(GameConstants.car3));
		Assert.Equal(11, GameConstants.activeLevel);
		Assert.Equal(20, PlayerPrefs.GetInt(GameConstants.unlockedLevels));
	}

	[Fact]
	public void ClosePanels() {
		// Closing the completion panel sets the time scale back to 1 from the 0 that LevelComplete
		// set.
		Play(5, "LevelComplete", "toggleUnlockPanel false", "toggleUnlockPanel2 true", "toggleUnlockPanel2 false", "toggleComplatePanel false");
		Assert.False(Game.unlockPanel.activeSelf || Game.unlockPanel2.activeSelf || Game.levelCompletePanel.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Type("toggleComplatePanel true");
		Assert.True(Game.levelCompletePanel.activeSelf);
	}

	[Fact]
	public void Restart() {
		var printed = Play(7, "LevelComplete", "restartGame");
		Assert.Equal(7, GameConstants.activeLevel);
		// Only the output after the last scene load is searched, so the level start found is the
		// reload's.
		Assert.Contains("level start 7", printed.Substring(printed.LastIndexOf("load scene GamePlay")));
		Type("restartGame");
		Assert.Equal(7, GameConstants.activeLevel);
		Assert.Contains("AdMob interstitial shown\nAdMob interstitial loading\nload scene GamePlay", Type("restartGameWithAd"));
	}

	[Fact]
	public void LeaveTheLevel() {
		Assert.Contains("AdMob interstitial loading\nload scene CharacterSelection", Play(1, "toVehicleSelection"));
		// From a pause at time scale 0, leaving for the main menu leaves the scale at 1.
		Assert.Contains("AdMob interstitial loading\nload scene MainMenu", Play(1, "pauseGame", "toMainMenuWithAd"));
		Assert.Equal(1, Time.timeScale);
		Play(1, "pauseGame", "toMainMenu");
		Assert.Equal("MainMenu", Scene);
		Assert.Equal(1, Time.timeScale);
		Play(1, "gotoLevelSelection");
		Assert.Equal("LevelSelection", Scene);
	}

	[Fact]
	public void RewardedAdSkipsLevel() {
		PlayerPrefs.SetInt(GameConstants.unlockedLevels, 3);
		Advertisement.result = ShowResult.Finished;
		// With level 3 and a finished ad, the level is skipped: the active level becomes 4 and
		// level selection loads.
		Assert.Contains("RewardedVideo UnitySkipLevel 3", Play(3, "ShowRewardedAd"));
		Assert.Equal(4, GameConstants.activeLevel);
		Assert.Equal("LevelSelection", Scene);
	}

	[Fact]
	public void RewardedAdWithoutReward() {
		// A skipped and a failed ad both give the same text and keep level 3.
		foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed }) {
			Advertisement.result = result;
			Play(3, "ShowRewardedAd");
			Assert.Equal("No Reward At the Moment Or No Internet!", Game.rewardText.text);
			Assert.Equal(3, GameConstants.activeLevel);
		}
		Advertisement.result = ShowResult.Finished;
		Play(3);
		// Unreadiness makes Advertisement.IsReady false, which shows a shorter message than a
		// failed ad.
		Advertisement.isInitialized = false;
		Type("ShowRewardedAd");
		Assert.Equal("No Reward At the Moment", Game.rewardText.text);
		Assert.Equal(3, GameConstants.activeLevel);
	}

	[Fact]
	public void AdmobRewardedVideo() {
		// Right after the start no video has been requested, so nothing can be shown. One second
		// later it has been.
		Assert.Contains("none loaded", Play(1, "showAdmobRewardedVideo"));
		Assert.Contains("AdMob rewarded video shown", Type("wait 1", "showAdmobRewardedVideo"));
	}

	[Fact]
	public void RateUs() {
		PlayerPrefs.SetInt(GameConstants.rateUs, 0);
		GameConstants.rateUsCount = 0;
		// With rateUs at 0 and a count of 0, the first three toggles leave the panel hidden and
		// the fourth shows it.
		Play(1, "toggleRatePanel true", "toggleRatePanel true", "toggleRatePanel true");
		Assert.False(Game.rateUsPanel.activeSelf);
		Type("toggleRatePanel true");
		Assert.True(Game.rateUsPanel.activeSelf);
		Assert.Contains("open URL " + GameConstants.rateUsLink, Type("RateUs"));
		Assert.Equal(1, PlayerPrefs.GetInt(GameConstants.rateUs));
		Assert.False(Game.rateUsPanel.activeSelf);
		// Once rateUs is 1, the panel stays hidden at this count, and the count is reset to 0.
		GameConstants.rateUsCount = 3;
		Type("toggleRatePanel true");
		Assert.False(Game.rateUsPanel.activeSelf);
		Assert.Equal(0, GameConstants.rateUsCount);
	}

	[Fact]
	public void PlayTimeOnQuit() {
		// 270 s is 4.5 minutes. In the second run the pause sets Time.timeScale to 0, so the later
		// 270 s add nothing and only 90 s, more than one minute, counts.
		Assert.Matches("MinutesPlayed:GreaterThanFour .*\nprefs saved", Play(1, "wait 270", "quit"));
		Assert.Contains("MinutesPlayed:GreaterThanOne", Play(1, "wait 90", "pauseGame", "wait 270", "quit"));
	}

	[Fact]
	public void CameraFade() {
		var printed = Play(1, "fadeIn 3");
		Assert.Contains("camera fade to 1 over 3 s", printed);
		Assert.DoesNotContain("camera fade to 0", printed);
		// The fade back to 0 over 1.5 s is printed within 2 s after fadeIn 3, not at once.
		Assert.Contains("camera fade to 0 over 1.5 s", Type("wait 2"));
	}
}
