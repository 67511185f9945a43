using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as a user would and types its commands; tests share the game's and the engine's statics.
static class Play
{
	/// <summary>
	/// A file in the temp folder keeps tests off the user's own prefs.
	/// </summary>
	public static readonly string SaveFile = Path.Combine(Path.GetTempPath(), "catapult-tests", "prefs.json");

	// A new start of the program, through the title into the main menu; a fresh save unless kept.
	public static void Boot(int seed = 1, bool keepSave = false)
	{
		if(!keepSave && File.Exists(SaveFile))
			File.Delete(SaveFile);
		// Setting the path also drops the cached values, so a deleted file is read afresh as
		// empty.
		PlayerPrefs.path = SaveFile;
		// Tests rely on item and hole positions from the default seed 1.
		Random.InitState(seed);
		GlobalControl.showMenuAfterLoad = true;
		Program.Boot();
		// Three seconds covers the title fade, which ends between 2 and 2.5 s.
		Program.Wait(3f);
	}

	public static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach(string line in lines)
			Program.Run(line, output);
		return output.ToString();
	}

	// Play, then Jump: the character is thrown and flying.
	public static Character Launch()
	{
		Run("click Play", "wait 1", "press Jump", "wait 0.5");
		return GlobalControl.characterStatic;
	}

	// Puts the flying character somewhere with some velocity, as a flight would.
	public static void Throw(Character character, Vector3 position, Vector3 velocity)
	{
		character.transform.position = position;
		character.rb.velocity = velocity;
	}

	public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	// A menu group by its index in GlobalControl.menuGroups: 0 main, 1 scores, 2 HUD, 3 new high score, 4 settings.
	public static CanvasGroup Panel(int index) { return Get<GlobalControl>("Global Control").menuGroups[index].panel; }
}
