/*
 * Checks a run from the main menu into flight: pressing Play, aiming and firing the catapult, and
 * the flight controls. Input goes through Play.Run as axis, press and wait commands. Some checks
 * step Program.Wait in 0.02 s frames themselves to catch a value that holds only for a moment,
 * such as a blink or a bounce.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests
{
	[Fact]
	public void PlayShowsTheHudSwingsTheCameraAndPutsTheTitleAway()
	{
		Play.Boot();
		Transform camera = GlobalControl.camStatic;
		Vector3 before = camera.position;
		Play.Run("click Play", "wait 0.3");
		Assert.Equal(1f, Play.Panel(2).alpha);
		Assert.Equal(0f, Play.Panel(0).alpha);
		Assert.False(GlobalControl.menuOn);
		Play.Run("wait 1");
		Assert.True(camera.position.z < before.z);
		Assert.True(Vector3.Dot(camera.forward, Vector3.forward) > 0.5f);
		Assert.False(GameObject.Find("Global Control").GetComponent<GlobalControl>().titleCam.targetTexture.IsCreated());
		Assert.Null(GameObject.Find("Title"));
		Assert.Null(GameObject.Find("Title Text"));
	}

	[Fact]
	public void CatapultTurnsAndTiltsWithinItsLimitsThenLaunches()
	{
		Play.Boot();
		Catapult catapult = Play.Get<Catapult>("Catapult");
		Play.Run("click Play", "axis Horizontal 1", "axis Vertical 1", "wait 3");
		Vector3 top = catapult.top.localRotation * Vector3.forward;
		Vector3 bucket = catapult.bucket.localRotation * Vector3.forward;
		// Turn and tilt are read back as angles from the rotated forward vectors. After three
		// seconds of full input they must equal the limits to two decimals.
		Assert.Equal(catapult.maxTurn, Mathf.Atan2(-top.x, top.y) / Mathf.Deg2Rad, 2);
		Assert.Equal(catapult.maxTilt, Mathf.Atan2(-bucket.y, -bucket.z) / Mathf.Deg2Rad, 2);
		Play.Run("axis Horizontal 0", "axis Vertical 0", "press Jump", "wait 0.5");
		Character character = GlobalControl.characterStatic;
		Assert.Null(character.transform.parent);
		Assert.False(character.rb.isKinematic);
		Assert.True(character.rb.velocity.magnitude > 30f);
		Assert.False(catapult.characterFake.activeSelf);
		Assert.Same(character.transform, GlobalControl.camStatic.GetComponent<CameraControl>().target);
		// Index 2 of the records counts launches.
		Assert.Equal(1f, GlobalControl.records[2]);
	}

	[Fact]
	public void FlightCountsDistanceSteersBrakesJumpsAndBounces()
	{
		Play.Boot();
		Character character = Play.Launch();
		float distance = GlobalControl.distance;
		Play.Run("wait 1");
		// The HUD distance is parsed with its thousands commas removed and must match the game
		// value at zero decimals.
		Assert.Equal(GlobalControl.distance, float.Parse(Regex.Match(Play.Run("show"), @"Distance: ([\d,]+) ft").Groups[1].Value.Replace(",", "")), 0);
		Assert.True(GlobalControl.distance > distance + 30f);
		Assert.True(character.anim.GetFloat("Awe") > 0f);
		EyeControl eyes = character.head.GetComponent<EyeControl>();
		Vector2 look = eyes.eyeRMat.GetTextureOffset("_DetailAlbedoMap");
		float closed = -1f;
		Play.Run("axis Horizontal 1");
		// 300 frames of 0.02 s give six seconds of steering right. The highest eyelid offset seen
		// shows whether a blink happened in that time.
		for(int i = 0; i < 300; i++)
		{
			Program.Wait(0.02f);
			closed = Mathf.Max(closed, eyes.eyelidRMat.GetTextureOffset("_MainTex").y);
		}
		Assert.InRange(character.transform.position.x, 10f, character.xLimit + 3f);
		Assert.True(closed > 0f);
		Assert.NotEqual(look, eyes.eyeRMat.GetTextureOffset("_DetailAlbedoMap"));
		Assert.InRange(GlobalControl.camStatic.position.z, character.transform.position.z - 20f, character.transform.position.z);

		Play.Throw(character, new Vector3(0f, 3f, -10f), new Vector3(0f, -20f, 0f));
		Play.Run("axis Horizontal 0");
		float bounce = 0f;
		// Dropped from 3 units up at -20, the character must rise at some point within the next 25
		// frames for a bounce to count.
		for(int i = 0; i < 25; i++)
		{
			Program.Wait(0.02f);
			bounce = Mathf.Max(bounce, character.rb.velocity.y);
		}
		Assert.True(bounce > 0.5f);
		Play.Run("wait 0.5", "press Jump", "wait 0.1");
		// Right after a jump the power reads 0.002. Within a second it refills to between 0.02 and
		// 0.03, and the HUD meter shows the same value.
		Assert.Equal(0.002f, character.jumpPower, 3);
		Assert.True(character.rb.velocity.y > 4f);
		Play.Run("wait 1");
		Assert.Equal(character.jumpPower, Play.Get<Hud>("HUD").jumpMeter.value);
		Assert.InRange(character.jumpPower, 0.02f, 0.03f);

		Play.Throw(character, new Vector3(0f, 40f, character.transform.position.z), new Vector3(0f, 0f, 40f));
		Play.Run("axis Vertical -1", "wait 1");
		// Holding back for one second brakes the forward speed from 40 to between 15 and 25.
		Assert.InRange(character.rb.velocity.z, 15f, 25f);
	}
}
