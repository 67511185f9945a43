/*
 * Ends runs and checks what the game keeps: a new high score entered by name, and the scores,
 * records and settings read back after Quit and a later boot with keepSave.
 */
using UnityEngine;
using Xunit;

public class ScoreTests
{
	// Launches and brings the character to rest on the start ground: the run ends by itself.
	static float EndARun()
	{
		// The character is left at rest on the start ground with no velocity, so the run ends by
		// itself within the six-second wait. The distance read afterwards is the run's score.
		Play.Throw(Play.Launch(), new Vector3(0f, 1f, -10f), Vector3.zero);
		Play.Run("wait 6");
		return GlobalControl.distance;
	}

	[Fact]
	public void ANewHighScoreTakesTheNameAndReplacesTheLowestEntry()
	{
		Play.Boot();
		// Nine scores of 9e5 and one of 1 mean that a run can reach the table only by replacing
		// the last entry.
		PlayerPrefsX.SetFloatArray("Scores", new float[] { 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 1f });
		PlayerPrefsX.SetStringArray("Names", new[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "Low" });
		Play.Boot(keepSave: true);
		float distance = EndARun();
		Assert.Equal(1f, Play.Panel(3).alpha);
		Assert.Contains("New high score: " + distance.ToString("n0") + " ft!", Play.Run("show"));
		Assert.Equal(1, GlobalControl.characterStatic.endFeeling);
		Play.Run("set name Ann", "press Return", "wait 0.02", "press Return", "wait 1");
		Assert.Equal(new[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "Ann" }, PlayerPrefsX.GetStringArray("Names", "", 10));
		Assert.Equal(distance, PlayerPrefsX.GetFloatArray("Scores", 0f, 10)[9]);
		Assert.Equal(distance, PlayerPrefsX.GetFloatArray("Records", 0f, 6)[0]);
		Assert.False(GlobalControl.menuOn);
		Assert.Equal(1f, Play.Panel(2).alpha);
	}

	[Fact]
	public void ScoresRecordsAndSettingsOutlastTheProgram()
	{
		Play.Boot();
		float distance = EndARun();
		Assert.Equal(2, GlobalControl.characterStatic.endFeeling);
		Play.Run("set name Ann", "press Return", "wait 1", "press Menu", "wait 1", "click Settings", "wait 0.5", "set fov 80", "click Apply", "wait 0.5", "click Quit");
		Assert.True(Engine.quit);

		Play.Boot(keepSave: true);
		string scores = Play.Run("click Scores", "wait 0.5", "show");
		// On a fresh save the other nine entries read Nobody with 0 ft.
		Assert.Contains("1st: Ann  " + distance.ToString("n0") + " ft\n  2nd: Nobody  0 ft", scores.Replace("\r", ""));
		Assert.Contains("Launches:  1", scores);
		Assert.Contains("FOV: <i>80</i>", Play.Run("click Back", "wait 0.5", "click Settings", "wait 0.5", "show"));
	}
}
