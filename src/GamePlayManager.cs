/*
 * Drives one gameplay scene. Start resets the shared per-level flags in GameConstants and restores
 * Time.timeScale to 1. Update swaps the drive and reverse button sets from reverseCheck, and
 * public methods wired to UI buttons handle pause, restart and menu navigation. LevelComplete and
 * GameOver freeze time, log analytics and alternate between two ad calls using
 * GameConstants.toggleAdCheck. nextLevel saves progress to PlayerPrefs: it unlocks cars at levels
 * 5, 10, 15, 20 and 25 and raises the stored unlocked-level count when the finished level is the
 * furthest one reached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GamePlayManager : MonoBehaviour {

	public GameObject player;
	public GameObject mainCam;
	public GameObject mainCanvas;
	public GameObject pausePanel;
	public GameObject levelFailPanel;
	public GameObject levelCompletePanel;
	public GameObject confirmPanel;
	public GameObject rateUsPanel;
	public GameObject unlockPanel;
	public GameObject unlockPanel2;
	public GameObject reverseBtn;
	public GameObject driveBtn;
	public GameObject raceBtn;
	public GameObject brakeBtn;
	public LevelManager lm;
	public Timer time;
	public DialogScript dialogScript;
	public Text rewardText;
	public GameObject nextBtn;
	public GameObject finalCam;
	public GameObject changeControlsBtn;
	public Sprite steeringBtn;
	public Sprite ButtonBtn;
	public AudioSource BtnSound;
	public AudioSource crashSound;
	public AudioListener listener;

	private bool oneTimeCheck;
	private bool twoTimeCheck;
	private bool adCheck;
	public bool reverseCheck;
	/// <summary>
	/// Starts false, so the first changeControls call turns steering-wheel control off and shows
	/// the steeringBtn sprite; each later call flips it back.
	/// </summary>
	private bool steeringCheck;

	/// <summary>
	/// Cleared when the pause or confirm panel opens and set again by resumeGame.
	/// </summary>
	public bool updateCheck = true;
	public int startCount = 1;

	private RewardedVideo rewardBasedVideoAd;

	// Use this for initialization
	void Start () {
		GameConstants.isLevelComplete =false;
		GameConstants.isLevelFail =false;
		GameConstants.firstObjectiveCleared = false;
		GameConstants.secondObjectiveCleared = false;
		GameConstants.thirdObjectiveCleared = false;
		GameConstants.isAlert = false;
		GameConstants.enemyDeadCount = 0;
		GameConstants.hitCount = 0;
		GameConstants.lastEnemyCheck = false;
		// Level 30 starts with the Next button hidden.
		if (GameConstants.activeLevel == 30) {
			nextBtn.SetActive (false);
		}

		// RequestRewardedVideo and showAdmobRewardedVideo use this reference without a null check,
		// so a RewardedVideo object must exist in the scene.
		rewardBasedVideoAd = RewardedVideo.FindObjectOfType<RewardedVideo>();

		// Request Reward Based Video
		Invoke("RequestRewardedVideo", 1f);

		Time.timeScale = 1;

		Advertisement.Initialize (GameConstants.UnityAndroidAdID);
		Analytics.LogScreen ("GamePlay:" + GameConstants.activeLevel);
		Analytics.LogLevelStart (GameConstants.activeLevel);


	}

	public void changeControls(){
		if (steeringCheck) {
			player.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
			steeringCheck = false;
			changeControlsBtn.GetComponent<Image> ().sprite = ButtonBtn;
		} else {
			player.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
			steeringCheck = true;
			changeControlsBtn.GetComponent<Image> ().sprite = steeringBtn;
		}
	}

	/// <summary>
	/// Runs every frame from Update. When reverseCheck is false, drive and race are shown; when it
	/// is true, reverse and brake are shown instead.
	/// </summary>
	public void updateGUI() {
		if (reverseCheck == false) {
			reverseBtn.SetActive (false);
			brakeBtn.SetActive (false);
			driveBtn.SetActive (true);
			raceBtn.SetActive (true);
			
		} else {
			reverseBtn.SetActive (true);
			brakeBtn.SetActive (true);
			driveBtn.SetActive (false);
			raceBtn.SetActive (false);
		}	
	}

	public void toggleReverse() {
		if (reverseCheck == true) {
			reverseCheck = false;
		} else {
			reverseCheck = true;
		}
	}

	public void toVehicleSelection() {
		TsAdsManager.ShowAdmobInterstitial ();
		TsAdsManager.InitializeAdmobInterstitial ();
		SceneManager.LoadScene ("CharacterSelection");
	}

	void OnApplicationQuit() {
		logGameTime ();
		PlayerPrefs.Save ();
	}

	public void logGameTime() {
		// Time.time is scaled seconds since the game started, not since this level began, and
		// paused time does not count. For example, 150 s gives 2.5 minutes and logs
		// GreaterThanTwo. At exactly 0, nothing is logged.
		float minutes = Time.time / 60;
		print ("min: " + minutes);
		if (minutes > 5f) {
			Analytics.LogEvent ("GamePlay", "MinutesPlayed:GreaterThanFive", minutes);
		} else if (minutes > 4f) {
			Analytics.LogEvent ("GamePlay", "MinutesPlayed:GreaterThanFour", minutes);
		} else if (minutes > 3f) {
			Analytics.LogEvent ("GamePlay", "MinutesPlayed:GreaterThanThree", minutes);
		} else if (minutes > 2f) {
			Analytics.LogEvent ("GamePlay", "MinutesPlayed:GreaterThanTwo", minutes);
		} else if (minutes > 1f) {
			Analytics.LogEvent ("GamePlay", "MinutesPlayed:GreaterThanOne", minutes);
		} else if (minutes > 0f) {
			Analytics.LogEvent ("GamePlay", "MinutesPlayed:GreaterThanZero", minutes);
		}

	}

	private void RequestRewardedVideo()
	{
		rewardBasedVideoAd.RequestRewardBasedVideo();
	}

	public void showAdmobRewardedVideo(){
		rewardBasedVideoAd.showAdmobRewardedVideo ();
	}
	void Awake(){
		GameObject.FindGameObjectWithTag ("Music").GetComponent<AudioSource> ().volume = 0.3f;
	}
	// Update is called once per frame
	void Update () {
		updateGUI ();
	}

	public void ShowRewardedAd()
	{
		BtnSound.Play ();
		// Only the Unity Ads placement "rewardedVideo" is used; if it is not ready, the player
		// just sees a message.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		} else {
			rewardText.text = "No Reward At the Moment";
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			// A finished ad skips the level. nextLevel runs exactly as on completion, including
			// the car unlocks and the unlockedLevels update, and then the level selection scene
			// loads.
			Analytics.LogEvent ("RewardedVideo", "UnitySkipLevel", GameConstants.activeLevel);
			nextLevel ();
			gotoLevelSelection ();
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			rewardText.text = "No Reward At the Moment Or No Internet!";
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			rewardText.text = "No Reward At the Moment Or No Internet!";
			break;
		}
	}

	public void pauseGame(){
		GameConstants.pauseCheck = true;
		// Disabling the listener mutes all scene audio while paused.
		listener.enabled = false;
		BtnSound.Play ();
		Time.timeScale = 0;
		updateCheck = false;
		pausePanel.SetActive (true);
	}

	public void resumeGame(){
		// pauseCheck stays true for 0.4 s after resuming. The delay runs in scaled time, which is
		// restored to 1 later in this same call.
		Invoke ("testing1", 0.4f);
		listener.enabled = true;
		BtnSound.Play ();
		Time.timeScale = 1;
		updateCheck = true;
		pausePanel.SetActive (false);
	}

	public void testing1(){
		GameConstants.pauseCheck = false;
	}

	public void toMainMenuWithAd() {
		BtnSound.Play ();
		TsAdsManager.ShowAdmobInterstitial();
		TsAdsManager.InitializeAdmobInterstitial ();
		Time.timeScale = 1;
		Application.LoadLevel("MainMenu");
	}

	public void restartGameWithAd() {
		BtnSound.Play ();
		Time.timeScale = 1;
		TsAdsManager.ShowAdmobInterstitial();
		TsAdsManager.InitializeAdmobInterstitial ();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void toMainMenu() {
		BtnSound.Play ();
		Time.timeScale = 1;
		Application.LoadLevel("MainMenu");
	}

	public void restartGame() {
		BtnSound.Play ();
		Time.timeScale = 1;
		// LevelComplete has already advanced activeLevel through nextLevel, so this step steps
		// back to replay the same level. For example, finishing level 7 sets it to 8, and
		// restarting returns it to 7.
		if (GameConstants.isLevelComplete) {
			GameConstants.activeLevel--;
		}
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}


	public void nextLevel(){
		
		// These checks run before the increment below, so they test the level just finished. Level
		// 5 uses the first unlock panel; the other thresholds use the second.
		if(GameConstants.activeLevel == 5){
			toggleUnlockPanel (true);
			PlayerPrefs.SetInt (GameConstants.car2,1);
			PlayerPrefs.Save ();
		}
		if(GameConstants.activeLevel == 10){
			toggleUnlockPanel2 (true);
			PlayerPrefs.SetInt (GameConstants.car3,1);
			PlayerPrefs.Save ();
		}
		if(GameConstants.activeLevel == 15){
			toggleUnlockPanel2 (true);
			PlayerPrefs.SetInt (GameConstants.car4,1);
			PlayerPrefs.Save ();
		}
		if(GameConstants.activeLevel == 20){
			toggleUnlockPanel2 (true);
			PlayerPrefs.SetInt (GameConstants.car5,1);
			PlayerPrefs.Save ();
		}
		if(GameConstants.activeLevel == 25){
			toggleUnlockPanel2 (true);
			PlayerPrefs.SetInt (GameConstants.car6,1);
			PlayerPrefs.Save ();
		}




		// The stored count defaults to 0 when unset. If 7 is stored and level 7 is finished, 7 >=
		// 7, so activeLevel and the stored value both become 8. Replaying level 3 gives 3 < 7, so
		// only activeLevel advances, to 4.
		if(GameConstants.activeLevel >= PlayerPrefs.GetInt(GameConstants.unlockedLevels,0)){
			GameConstants.activeLevel++;
			int temp = GameConstants.activeLevel;
			Debug.Log ("temp: " + temp);
			PlayerPrefs.SetInt (GameConstants.unlockedLevels, temp);
			PlayerPrefs.Save ();
		} else {
			GameConstants.activeLevel++;
		}

	}

	public void gotoLevelSelection() {
		BtnSound.Play ();
		Application.LoadLevel ("LevelSelection");
	}

	public void toggleRatePanel(bool val) {
		if (val) {
			// With the counter at 0, three calls raise it to 3 and the fourth shows the panel. The
			// fourth call resets the counter even when the player has already rated and the panel
			// stays hidden.
			if(GameConstants.rateUsCount == 3) {
				if(PlayerPrefs.GetInt(GameConstants.rateUs) != 1) {
					rateUsPanel.SetActive (true);
				}
				GameConstants.rateUsCount = 0;
			} else {
				GameConstants.rateUsCount++;
			}

		} else {
			rateUsPanel.SetActive (false);
		}
	}

	/// <summary>
	/// The confirm panel takes the place of the fail panel, and closing it brings the fail panel
	/// back.
	/// </summary>
	public void toggleConfirmPanel(bool val) {
		if (val) {
			levelFailPanel.SetActive (false);
			confirmPanel.SetActive (true);
			updateCheck = false;
		} else {
			confirmPanel.SetActive (false);
			levelFailPanel.SetActive (true);
		}
	}

	public void toggleUnlockPanel2(bool val) {
		if (val) {
			unlockPanel2.SetActive (true);
		} else {
			unlockPanel2.SetActive (false);
		}
	}

	public void toggleUnlockPanel(bool val) {
		if (val) {
			unlockPanel.SetActive (true);
		} else {
			unlockPanel.SetActive (false);
		}
	}

	public void toggleComplatePanel(bool val) {
		if (val) {
			levelCompletePanel.SetActive(true);
		} else {
			// LevelComplete froze time, so hiding this panel has to restore timeScale.
			Time.timeScale = 1;
			levelCompletePanel.SetActive(false);
		}
	}

	public void GameOver() {
		adCheck = true;
		listener.enabled = false;
		Analytics.LogLevelFail (GameConstants.activeLevel);
		levelFailPanel.SetActive(true);
		Time.timeScale = 0;
		// Any value other than 1 takes the AdMob branch and sets 1, so the two ad calls alternate
		// from the next failure on.
		if (GameConstants.toggleAdCheck == 1) {
			TsAdsManager.ShowUnityAd ();
			GameConstants.toggleAdCheck = 2;
		} else {
			TsAdsManager.ShowAdmobInterstitial();
			TsAdsManager.InitializeAdmobInterstitial ();
			GameConstants.toggleAdCheck = 1;
		}

		Debug.Log ("Game Over");
	}

	public void LevelComplete(){
		listener.enabled = false;
		Analytics.LogLevelComplete (GameConstants.activeLevel);
		levelCompletePanel.SetActive(true);
		// Set before nextLevel so that restartGame can undo the level increment. nextLevel may
		// also open an unlock panel on top of the complete panel.
		GameConstants.isLevelComplete = true;
		nextLevel ();
		toggleRatePanel (true);
		Debug.Log ("Level Complete");
		Time.timeScale = 0;
		// Shares the same alternation counter as GameOver, so a fail followed by a completion
		// continues the sequence rather than restarting it.
		if (GameConstants.toggleAdCheck == 1) {
			TsAdsManager.ShowChartboost ();
			GameConstants.toggleAdCheck = 2;
		} else {
			TsAdsManager.ShowAdmobInterstitial();
			TsAdsManager.InitializeAdmobInterstitial ();
			GameConstants.toggleAdCheck = 1;
		}

	}

	public void RateUs() {
		BtnSound.Play ();
		Application.OpenURL (GameConstants.rateUsLink);
		// Once this flag is stored as 1, toggleRatePanel never shows the panel again.
		PlayerPrefs.SetInt (GameConstants.rateUs, 1);
		PlayerPrefs.Save ();
		toggleRatePanel (false);
	}

	public void fadeIn(float time) {
		iTween.CameraFadeAdd();
		// An amount of 1 fully covers the camera over the given time.
		iTween.CameraFadeTo(iTween.Hash("amount",1f,"time",time));
		// fadeOut is invoked 2 seconds later in scaled time, whatever value of time was passed.
		Invoke ("fadeOut", 2);
	}

	public void fadeOut() {
		iTween.CameraFadeAdd();
		// Fades the overlay back to transparent over 1.5 s.
		iTween.CameraFadeTo(iTween.Hash("amount",0f,"time",1.5));
	}
}
