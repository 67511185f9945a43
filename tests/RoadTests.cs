/*
 * Checks the road of level chunks laid along z during a flight, and the editor helpers that place
 * a chunk's item spawn points. Chunks are found by casting a ray straight down at a given z. This
 * lets a test ask which chunk, if any, lies under a point without knowing how the chunks are held.
 */
using UnityEngine;
using Xunit;

public class RoadTests
{
	static LevelChunk ChunkAt(float z)
	{
		RaycastHit hit;
		// The ray starts 50 units up at x 0 and reaches 100 units down. A miss, or a hit on
		// something without a LevelChunk, gives null.
		return Physics.Raycast(new Ray(new Vector3(0f, 50f, z), Vector3.down), out hit, 100f) ? hit.collider.GetComponent<LevelChunk>() : null;
	}

	[Fact]
	public void ChunksAreLaidAheadWithTheirItemsRecycledBehindAndMovedBackPastTheLimit()
	{
		Play.Boot();
		Character character = Play.Launch();
		LevelChunk first = ChunkAt(10f);
		int items = 0;
		for(float z = 10f; z < 1000f; z += 100f)
		{
			LevelChunk chunk = ChunkAt(z);
			// Chunks start every 100 units from z 0, so the probes at 10, 110 and so on land 10
			// units into each chunk. Ten chunks reach z 1000.
			Assert.Equal(z - 10f, chunk.transform.position.z);
			foreach(Item item in chunk.GetComponentsInChildren<Item>())
			{
				items++;
				Assert.Contains(chunk.itemSpawnPoints, spawn => spawn.point.Equals(item.transform.localPosition));
			}
		}
		Assert.True(items > 5);
		Assert.Null(ChunkAt(1010f));

		Jetpack jetpack = Play.Get<Jetpack>("Jetpack(Clone)");
		Vector3 flying = jetpack.transform.position;
		Play.Run("wait 1");
		Assert.NotEqual(flying, jetpack.transform.position);
		Assert.InRange(jetpack.transform.position.x, jetpack.movementBounds.min.x, jetpack.movementBounds.max.x);
		Assert.InRange(jetpack.transform.position.y, jetpack.movementBounds.min.y, jetpack.movementBounds.max.y);

		// Side L of the nearest chunk shows its own mesh, while the chunk at 900 shows only its
		// first child's mesh.
		Transform near = first.transform.Find("Side L"), far = ChunkAt(910f).transform.Find("Side L");
		Assert.True(near.GetComponent<MeshRenderer>().enabled && !near.GetChild(0).GetComponent<MeshRenderer>().enabled);
		Assert.True(!far.GetComponent<MeshRenderer>().enabled && far.GetChild(0).GetComponent<MeshRenderer>().enabled);

		Play.Throw(character, new Vector3(0f, 60f, 620f), new Vector3(0f, 0f, 40f));
		Play.Run("wait 0.1");
		Assert.False(first.gameObject.activeSelf);
		Assert.NotNull(ChunkAt(1110f));

		// Past z 5000 the run is carried back. The character should come out near -5000 with the
		// camera still behind it, the start chunk gone, and a chunk starting at -9400.
		Play.Throw(character, new Vector3(0f, 60f, 5001f), new Vector3(0f, 0f, 40f));
		Play.Run("wait 0.02");
		Assert.InRange(character.transform.position.z, -5000f, -4990f);
		Assert.InRange(GlobalControl.camStatic.position.z, character.transform.position.z - 20f, character.transform.position.z);
		Assert.False(GameObject.Find("Level").GetComponent<LevelChunkManager>().startChunk.activeSelf);
		Assert.Equal(-9400f, ChunkAt(-9380f).transform.position.z);
	}

	[Fact]
	public void LevelDesignCallsDropSpawnsOntoTheGroundAndMirrorThem()
	{
		Play.Boot();
		LevelChunk chunk = ChunkAt(110f);
		chunk.itemSpawnPoints = new[] { new itemSpawn { point = new Vector3(3f, 20f, 4f), groundNormal = Vector3.left } };
		chunk.SetSpawns();
		Assert.True(Vector3.Distance(new Vector3(3f, 20f, 0f), chunk.itemSpawnPoints[0].point) < 1e-3f);
		Assert.Equal(Vector3.up, chunk.itemSpawnPoints[0].groundNormal);
		chunk.FlipSpawnsX();
		chunk.FlipSpawnsY();
		chunk.itemSpawnPoints[0].groundNormal = new Vector3(1f, 2f, 3f);
		chunk.FlipSpawnsX();
		chunk.FlipSpawnsY();
		Assert.True(Vector3.Distance(new Vector3(3f, 20f, 0f), chunk.itemSpawnPoints[0].point) < 1e-3f);
		// Flipping X then Y negates the normal's x and y once. The point is flipped twice on each
		// axis, so it ends where it was.
		Assert.Equal(new Vector3(-1f, -2f, 3f), chunk.itemSpawnPoints[0].groundNormal);
	}
}
