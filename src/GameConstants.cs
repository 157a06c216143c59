// Game state shared across scenes, and the PlayerPrefs keys.
public static class GameConstants {
	public static int activeLevel = 1, enemyDeadCount, hitCount, rateUsCount, toggleAdCheck;
	public static bool isLevelComplete, isLevelFail, firstObjectiveCleared, secondObjectiveCleared, thirdObjectiveCleared, isAlert, lastEnemyCheck, pauseCheck;
	// Placeholders: the real ad id and store link are not in these files.
	public static string UnityAndroidAdID = "0000000", rateUsLink = "market://details?id=com.example.game";
	public const string car2 = "car2", car3 = "car3", car4 = "car4", car5 = "car5", car6 = "car6", unlockedLevels = "unlockedLevels", rateUs = "rateUs";
}
