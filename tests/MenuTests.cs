/*
 * Checks the menus as a user meets them: the boot fade into the title, the buttons that swap the
 * main, scores and settings panels, the high-score and records listing, the settings flow, and
 * deleting the save. Each test starts with Play.Boot. Tests that need saved data write it through
 * PlayerPrefsX and then boot again with keepSave, so the game reads that data on start. Panels are
 * read by their index through Play.Panel.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BootFadesIntoTheGameAndShowsTheMainMenu()
	{
		Play.Boot();
		// A second boot on top of Play.Boot lets the fade and the scene switch be watched from the
		// start with short waits.
		Program.Boot();
		Program.Wait(1.5f);
		GameObject fader = GameObject.Find("Fader");
		Material fade = fader.GetComponent<Fader>().fadeMat;
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(0f, fade.color.a);
		// Polls every 0.02 s until the scene leaves level 0, capped at 5 s of game time. If the
		// switch never comes, the time range check below fails instead of the loop running
		// forever.
		while(Application.loadedLevel == 0 && Time.time < 5f)
			Program.Wait(0.02f);
		Assert.True(fade.color.a > 0.8f);
		Assert.InRange(Time.time, 2f, 2.5f);
		Program.Wait(1f);
		Assert.Same(fader, GameObject.Find("Fader"));
		Assert.False(fader.GetComponent<Fader>().fading);
		Assert.Equal(0f, fade.color.a);
		Assert.Equal("level 1, selected Play\nMain Menu\n", Play.Run("show").Replace("\r", ""));
		Assert.True(Play.Panel(0).interactable);
		Assert.Equal(0f, Play.Panel(2).alpha);
		Vector3 light = GameObject.Find("Title Light").transform.position;
		Program.Wait(1f);
		Assert.NotEqual(light, GameObject.Find("Title Light").transform.position);
	}

	[Fact]
	public void MenuButtonsSwitchPanelsAndQuitEnds()
	{
		Play.Boot();
		Play.Run("click Scores");
		// Settings is refused while the scores panel is still fading in, and Play is refused once
		// the scores panel is up.
		Assert.Contains("Settings cannot be used now", Play.Run("click Settings"));
		Play.Run("wait 0.5");
		Assert.Equal(1f, Play.Panel(1).alpha);
		Assert.True(Play.Panel(1).interactable);
		Assert.Equal(0f, Play.Panel(0).alpha);
		Assert.False(Play.Panel(0).interactable);
		Assert.Contains("Play cannot be used now", Play.Run("click Play"));
		Play.Run("click Back", "wait 0.5", "click Settings", "wait 0.5");
		Assert.Equal(1f, Play.Panel(4).alpha);
		Assert.Equal(0f, Play.Panel(1).alpha);
		Play.Run("click Cancel", "wait 0.5", "click Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void HighScoresListOrdinalsDistancesAndRecords()
	{
		Play.Boot();
		PlayerPrefsX.SetFloatArray("Scores", new float[] { 10, 2000, 30, 40, 1234567, 60, 70, 80, 90, 100 });
		PlayerPrefsX.SetStringArray("Names", new[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j" });
		PlayerPrefsX.SetFloatArray("Records", new float[] { 98765, 3725, 7, 3, 2, 1 });
		Play.Boot(keepSave: true);
		string shown = Play.Run("click Scores", "wait 0.5", "show");
		Assert.Contains("1st: e  1,234,567 ft\n  2nd: b  2,000 ft\n  3rd: j  100 ft\n  4th: i  90 ft", shown);
		Assert.Contains("10th: a  10 ft", shown);
		// The 3725 seconds in the air show as 01:02:05, which is 1 h, 2 min and 5 s. The six
		// record slots map in order to the six labels.
		Assert.Contains("Total distance:  98,765 ft\n  Time in the air:  01:02:05\n  Launches:  7\n  Jetpacks:  3\n  Hole falls:  2\n  Splats:  1", shown);
	}

	[Fact]
	public void SettingsApplyAtOnceSaveOnApplyAndCancelPutsAllBack()
	{
		Play.Boot();
		Camera camera = Play.Get<Camera>("Main Camera");
		Play.Run("click Settings", "wait 0.5");
		Assert.Contains("Quality: <i>Fantastic</i>  FOV: <i>60</i>  fov: 60  fovEffects: on  screenEffects: on", Play.Run("show"));
		Play.Run("set fov 80", "set screenEffects false", "click QualityDown", "click QualityDown", "wait 0.2");
		Assert.Equal(80f, camera.fieldOfView);
		Assert.False(camera.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled);
		Assert.Contains("Quality: <i>Good</i>  FOV: <i>80</i>", Play.Run("show"));
		Play.Run("click Cancel", "wait 0.5");
		Assert.Equal(60f, camera.fieldOfView);
		Assert.True(GlobalControl.screenEffects);
		Assert.Equal("Fantastic", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.False(PlayerPrefs.HasKey("FOV"));

		Play.Run("click Settings", "wait 0.5", "set fov 90", "set fovEffects false", "click QualityDown", "wait 0.1", "click Apply", "wait 0.5");
		Assert.Equal(90f, PlayerPrefs.GetFloat("FOV", 0f));
		Assert.False(PlayerPrefsX.GetBool("FOV Effects", true));
		Assert.Equal(1f, Play.Panel(0).alpha);
		// Puts quality back at level 5, because engine statics such as the quality level carry
		// over into the next test.
		QualitySettings.SetQualityLevel(5);
	}

	[Fact]
	public void DeleteSaveClearsScoresAndRecordsButKeepsSettings()
	{
		Play.Boot();
		PlayerPrefsX.SetFloatArray("Scores", new float[] { 500, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
		PlayerPrefsX.SetFloatArray("Records", new float[] { 500, 20, 1, 0, 0, 0 });
		PlayerPrefs.SetFloat("FOV", 75f);
		Play.Boot(keepSave: true);
		Play.Run("click Settings", "wait 0.5", "click DeleteSave", "wait 1");
		Assert.Equal(1f, Play.Panel(0).alpha);
		Assert.Equal(0f, GlobalControl.highScores[0].score);
		Assert.Equal(new float[6], GlobalControl.records);
		Assert.False(PlayerPrefs.HasKey("Scores"));
		// DeleteSave keeps the stored FOV of 75 in effect while it clears scores and records.
		Assert.Equal(75f, GlobalControl.fov);
	}
}
