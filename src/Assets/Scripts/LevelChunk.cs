/*
 * One track segment with its own pooled pickups. The first Start creates hidden trampolines, bombs
 * and a jetpack as children, sized from GlobalControl statics that must already be set. Each
 * reuse, SpawnItems places a random subset on the spawn points, and Deactivate hides them along
 * with the chunk. The other public methods edit the spawn points by ground raycast or by
 * mirroring.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// A spawn point in the chunk's local space, with the normal that placed items face along.
/// </summary>
[System.Serializable]
public class itemSpawn
{
	public Vector3 point;
	public Vector3 groundNormal = Vector3.up;
}

public class LevelChunk : MonoBehaviour {

	Transform tr;
	public float length = 0f;
	public int difficulty;
	public Bounds jetpackBounds;
	public itemSpawn[] itemSpawnPoints;
	List<itemSpawn> availableSpawns = new List<itemSpawn>();
	GameObject[] trampolines;
	GameObject[] bombs;
	GameObject spawnedJetpack;
	[System.NonSerialized]public Jetpack jetpackComponent;
	/// <summary>
	/// Guards Start, which runs once when the pool calls it directly and again when Unity first
	/// runs the component.
	/// </summary>
	bool itemsSpawned = false;

	public void Start()
	{
		if(!itemsSpawned)
		{
			itemsSpawned = true;
			tr = transform;
			
			trampolines = new GameObject[GlobalControl.maxTrampolinesStatic];
			
			for(int i=0; i<trampolines.Length; i++)
			{
				trampolines[i] = Instantiate(GlobalControl.trampolineStatic, Vector3.zero, Quaternion.identity) as GameObject;
				trampolines[i].transform.parent = tr;
				trampolines[i].SetActive(false);
			}
			
			bombs = new GameObject[GlobalControl.maxBombsStatic];
			
			for(int i=0; i<bombs.Length; i++)
			{
				bombs[i] = Instantiate(GlobalControl.bombStatic, Vector3.zero, Quaternion.identity) as GameObject;
				bombs[i].transform.parent = tr;
				bombs[i].SetActive(false);
			}
			
			spawnedJetpack = Instantiate(GlobalControl.jetpackStatic, tr.TransformPoint(jetpackBounds.center), Quaternion.LookRotation(Vector3.up, Vector3.forward)) as GameObject;
			spawnedJetpack.transform.parent = tr;
			jetpackComponent = spawnedJetpack.GetComponent<Jetpack>();
			spawnedJetpack.SetActive(false);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.TransformPoint(jetpackBounds.center), jetpackBounds.size);

		foreach(itemSpawn curSpawn in itemSpawnPoints)
		{
			Gizmos.DrawRay(transform.TransformPoint(curSpawn.point), curSpawn.groundNormal);
		}
	}

	public void SpawnItems()
	{
		availableSpawns = itemSpawnPoints.ToList();

		// The integer Random.Range excludes its top, so the roll is 0 up to the static maximum.
		// Then 0 or 1 is subtracted, the result is floored at 0 and capped by the spawn point
		// count; with maximum 3, rolls of 2 and 1 give one item.
		int maxTrampolines = Mathf.Min(itemSpawnPoints.Length, Mathf.Max(0, Random.Range(0, GlobalControl.maxTrampolinesStatic + 1) - Random.Range(0, 2)));
		int maxBombs = Mathf.Min(itemSpawnPoints.Length, Mathf.Max(0, Random.Range(0, GlobalControl.maxBombsStatic + 1) - Random.Range(0, 2)));
		itemSpawn newItemSpawn;
		int listIndex = 0;
		Vector3 groundNormal;
		Vector3 otherDir = Vector3.zero;

		for(int i=0; i<maxTrampolines; i++)
		{
			// Chosen points leave the list, so no two items share a point and bombs only get what
			// trampolines left.
			if(availableSpawns.Count == 0)
			{
				break;
			}

			trampolines[i].SetActive(true);
			listIndex = Random.Range(0, availableSpawns.Count);
			newItemSpawn = availableSpawns[listIndex];
			groundNormal = newItemSpawn.groundNormal.normalized;
			// Trampolines face along the ground normal, with a random up direction flattened onto
			// the ground plane.
			otherDir.Set(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));

			trampolines[i].transform.localPosition = newItemSpawn.point;
			trampolines[i].transform.rotation = Quaternion.LookRotation(groundNormal, Vector3.ProjectOnPlane(otherDir, groundNormal));
			availableSpawns.RemoveAt(listIndex);
		}

		for(int i=0; i<maxBombs; i++)
		{
			if(availableSpawns.Count == 0)
			{
				break;
			}
			
			bombs[i].SetActive(true);
			listIndex = Random.Range(0, availableSpawns.Count);
			newItemSpawn = availableSpawns[listIndex];
			groundNormal = newItemSpawn.groundNormal.normalized;
			// Bombs instead get plus or minus forward or right as their up hint, with roughly even
			// odds for each.
			bool forward = Mathf.RoundToInt(Random.value) == 1;
			otherDir = ((forward) ? Vector3.forward : Vector3.right) * Mathf.Sign(Random.Range(-1f, 1f));
			
			bombs[i].transform.localPosition = newItemSpawn.point;
			bombs[i].transform.rotation = Quaternion.LookRotation(groundNormal, Vector3.ProjectOnPlane(otherDir, groundNormal));
			availableSpawns.RemoveAt(listIndex);
		}

		// About one chunk in ten shows its jetpack. Its bounds are in world space, which is why
		// LevelChunkManager shifts them when it recenters.
		if(Random.Range(0,10) == 1)
		{
			spawnedJetpack.SetActive(true);
			jetpackComponent.movementBounds = new Bounds(transform.TransformPoint(jetpackBounds.center), jetpackBounds.size);
			jetpackComponent.speed = new Vector2(Random.Range(0.3f, 0.7f), Random.Range(0.8f, 1.2f));
			jetpackComponent.offset = Random.Range(-100f, 100f);
		}
	}

	public void Deactivate()
	{
		for(int i=0; i<trampolines.Length; i++)
		{
			trampolines[i].SetActive(false);
		}

		for(int i=0; i<bombs.Length; i++)
		{
			bombs[i].SetActive(false);
		}

		spawnedJetpack.SetActive(false);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Casts 20 units down from 5 above each point. A hit moves the point onto the surface and
	/// stores the hit normal as returned; a miss leaves the point as it was.
	/// </summary>
	public void SetSpawns()
	{
		foreach(itemSpawn i in itemSpawnPoints)
		{
			Ray ray = new Ray(transform.TransformPoint(i.point) + (Vector3.up * 5f), Vector3.down);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, 20f))
			{
				i.point = transform.InverseTransformPoint(hit.point);
				i.groundNormal = hit.normal;
			}
		}
	}

	/// <summary>
	/// Negates the x of every point and normal; calling it twice restores them.
	/// </summary>
	public void FlipSpawnsX()
	{
		foreach(itemSpawn i in itemSpawnPoints)
		{
			i.point = new Vector3(-i.point.x, i.point.y, i.point.z);
			i.groundNormal = new Vector3(-i.groundNormal.x, i.groundNormal.y, i.groundNormal.z);
		}
	}

	public void FlipSpawnsY()
	{
		foreach(itemSpawn i in itemSpawnPoints)
		{
			i.point = new Vector3(i.point.x, -i.point.y, i.point.z);
			i.groundNormal = new Vector3(i.groundNormal.x, -i.groundNormal.y, i.groundNormal.z);
		}
	}
}
