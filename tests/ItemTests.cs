/*
 * Drives one flight through four item contacts in turn. Each time it places the character with
 * Play.Throw, lets the game run a short wait, and then reads physics, materials, effects and
 * counters. The steps share one character, so each check starts from the state the one before
 * left: the bomb expects the muddied material to turn burnt, and the final crash needs the jetpack
 * still running.
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
	[Fact]
	public void TrampolinesBombsMudAndJetpacksActOnTheCharacter()
	{
		Play.Boot();
		Character character = Play.Launch();
		Vector3 above = new Vector3(0f, 1.2f, 0f);

		// Set 1.2 units above the trampoline, falling slowly and moving forward at 10, the
		// character should leave within 0.06 s rising faster than 19 and moving forward faster
		// than 29.
		Play.Throw(character, GameObject.Find("Trampoline(Clone)").transform.position + above, new Vector3(0f, -2f, 10f));
		Play.Run("wait 0.06");
		Assert.True(character.rb.velocity.y > 19f && character.rb.velocity.z > 29f);

		Play.Throw(character, new Vector3(0f, 1.5f, 250f), new Vector3(0f, -10f, 10f));
		Play.Run("wait 0.1");
		Assert.Same(character.mudMat, character.mainRend.sharedMaterial);
		Assert.True(character.mudSplat.isPlaying && character.mudSnd.isPlaying);
		Play.Run("wait 0.5");
		Assert.True(character.rb.velocity.magnitude < 1f);

		GameObject bomb = GameObject.Find("Bomb(Clone)");
		Play.Throw(character, bomb.transform.position + above, new Vector3(0f, -2f, 10f));
		Play.Run("wait 0.06");
		Assert.False(bomb.activeSelf);
		Assert.Equal(bomb.transform.position, GlobalControl.bombExplosion.transform.position);
		Assert.True(GlobalControl.bombExplosion.boomCircle.isPlaying && GlobalControl.bombExplosion.GetComponent<AudioSource>().isPlaying);
		Assert.Same(character.burnMudMat, character.mainRend.sharedMaterial);
		Assert.True(character.rb.velocity.y > 10f);

		GameObject jetpack = GameObject.Find("Jetpack(Clone)");
		Play.Throw(character, jetpack.transform.position, new Vector3(0f, 0f, 40f));
		Play.Run("wait 0.04");
		Assert.False(jetpack.activeSelf);
		Assert.True(character.jetpack.activeSelf && character.jetpackTime > 9.9f);
		// Index 3 of the records is the count that the scores panel lists as Jetpacks.
		Assert.Equal(1f, GlobalControl.records[3]);
		Camera camera = GlobalControl.camStatic.GetComponent<Camera>();
		Play.Run("wait 3");
		Assert.True(character.rb.velocity.z > 150f);
		Assert.True(camera.fieldOfView > 65f && camera.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>().enabled);

		Play.Throw(character, new Vector3(0f, 2f, -10f), new Vector3(0f, -5f, 0f));
		Play.Run("wait 0.3");
		Assert.False(character.jetpack.activeSelf);
		Assert.True(GlobalControl.jetpackExplosion.boomCloud.isPlaying);
		Assert.Equal(0f, character.jetpackTime);
	}
}
