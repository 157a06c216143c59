using System;
using System.IO;
using UnityEngine;
using Xunit;

// Static state is shared: the tests of this one class run one at a time.
public class JobTests {
	static GamePlayManager Game => UnityEngine.Object.FindObjectOfType<GamePlayManager>();

	// Starts LEVEL as the host does, types the lines, and returns all that was printed.
	static string Play(int level, params string[] lines) {
		var output = new StringWriter();
		Console.SetOut(output);
		Host.Start(level);
		foreach (var line in lines) Host.Line(line);
		return output.ToString();
	}

	[Fact]
	public void LevelStart() {
		GameConstants.isLevelComplete = GameConstants.isLevelFail = true;
		Time.timeScale = 0;
		var output = Play(4, "wait 0.5");
		Assert.Contains("Music volume 0.3", output);
		Assert.False(GameConstants.isLevelComplete || GameConstants.isLevelFail);
		Assert.True(Game.nextBtn.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("Unity Ads initialised with " + GameConstants.UnityAndroidAdID, output);
		Assert.Contains("analytics: screen GamePlay:4\nanalytics: level start 4", output);
		Assert.DoesNotContain("rewarded video requested", output);
		Assert.Contains("rewarded video requested", Play(4, "wait 1"));
	}
}
