/*
 * Plays whole runs through the Play helper and checks how each run ends and what it records. The
 * cases are a fall into a hole, a splat against a wall at high speed, a run too short to rank
 * among the saved scores, and Restart or Menu pressed mid-run. Each case boots the player again
 * before it launches a character, and the waits are given in seconds, like the example's wait
 * command.
 */
using UnityEngine;
using Xunit;

public class EndTests
{
	[Fact]
	public void FallingThroughAHoleOrSplattingOnAWallEndsTheRun()
	{
		Play.Boot();
		Character character = Play.Launch();
		Play.Throw(character, new Vector3(0f, 2f, 50f), new Vector3(0f, -1f, 0f));
		Play.Run("wait 2.5");
		Assert.True(GlobalControl.done && GlobalControl.holeFall);
		Assert.Equal(1f, GlobalControl.records[4]);
		Assert.True(GameObject.Find("Global Control").GetComponent<GlobalControl>().holeFallSnd.isPlaying);

		Play.Boot();
		character = Play.Launch();
		Play.Throw(character, new Vector3(0f, 3f, 340f), new Vector3(0f, 0f, 200f));
		Play.Run("wait 0.1");
		Assert.True(character.splatted && GlobalControl.splatDeath && GlobalControl.done);
		Assert.False(character.gameObject.activeSelf);
		Assert.Equal(1f, GlobalControl.records[5]);
		Play.Run("wait 3.5");
		Assert.Equal(1f, Play.Panel(3).alpha);

		// This is the same start as the splat above at half the speed, 100 against 200, and the
		// character must stay unsplatted and active.
		Play.Boot();
		character = Play.Launch();
		Play.Throw(character, new Vector3(0f, 3f, 340f), new Vector3(0f, 0f, 100f));
		Play.Run("wait 0.1");
		Assert.False(character.splatted);
		Assert.True(character.gameObject.activeSelf);
	}

	[Fact]
	public void ARunThatBeatsNoScoreAddsItsDistanceAndStartsAnother()
	{
		Play.Boot();
		// These are ten saved scores of 9e5, which the short run below cannot beat.
		PlayerPrefsX.SetFloatArray("Scores", new float[] { 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f, 9e5f });
		Play.Boot(keepSave: true);
		Character character = Play.Launch();
		Play.Throw(character, new Vector3(0f, 1f, -10f), Vector3.zero);
		Play.Run("wait 2.5");
		Assert.True(GlobalControl.done);
		float distance = GlobalControl.distance;
		Play.Run("wait 3.5");
		Assert.NotSame(character, GlobalControl.characterStatic);
		Assert.False(GlobalControl.menuOn);
		Assert.Equal(1f, Play.Panel(2).alpha);
		Assert.Equal(distance, PlayerPrefsX.GetFloatArray("Records", 0f, 6)[0]);
	}

	[Fact]
	public void RestartAndMenuMidRunAddTheDistanceAndStartAgain()
	{
		Play.Boot();
		Play.Launch();
		Play.Run("wait 1", "press Restart", "wait 1");
		float first = GlobalControl.records[0];
		Assert.True(first > 50f);
		Assert.False(GlobalControl.menuOn);
		Assert.False(GlobalControl.characterStatic.launched);
		Play.Run("press Jump", "wait 2", "press Menu", "wait 1");
		// records[0] must have grown by more than 50, so the second run's distance is added to the
		// first run's.
		Assert.True(GlobalControl.records[0] > first + 50f);
		Assert.True(GlobalControl.menuOn);
		Assert.Equal(1f, Play.Panel(0).alpha);
		Character inMenu = GlobalControl.characterStatic;
		Play.Run("press Restart", "wait 1");
		Assert.Same(inMenu, GlobalControl.characterStatic);
	}
}
