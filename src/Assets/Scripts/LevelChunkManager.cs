/*
 * Keeps pooled track chunks laid end to end along +z ahead of the player. Start builds one pool
 * per prefab and fills about buffer units of track, and passing the section's middle recycles the
 * oldest chunk and appends a new one. Choice favours pools up to a difficulty that grows with
 * distance, and past distanceLimit everything is moved back.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelChunkManager : MonoBehaviour {
	
	public Transform player;
	Rigidbody playerBody;
	public GameObject startChunk;
	public float startOffset = 0f;
	public float distanceLimit = 5000f;
	public float buffer;
	List<PoolChunkInstance> activeChunks = new List<PoolChunkInstance>();
	List<ChunkPool> availablePools = new List<ChunkPool>();
	List<ChunkPool> desiredPools = new List<ChunkPool>();
	public GameObject[] chunks;
	ChunkPool[] pools;
	public int poolSize = 20;
	float sectionStart;
	float sectionLength;
	float targetDifficulty;
	int maximumDifficulty;

	void Start()
	{
		playerBody = player.GetComponent<Rigidbody>();
		pools = new ChunkPool[chunks.Length];

		foreach(GameObject c in chunks)
		{
			c.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);
		}

		for(int i=0; i<chunks.Length; i++)
		{
			pools[i] = new ChunkPool(chunks[i], poolSize);
			maximumDifficulty = Mathf.Max(maximumDifficulty, pools[i].difficulty);

			if(chunks[i].transform.childCount > 0)
			{
				for(int j=0; j<chunks[i].transform.childCount; j++)
				{
					chunks[i].transform.GetChild(j).GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);

					if(chunks[i].transform.GetChild(j).GetComponent<SideLod>())
					{
						chunks[i].transform.GetChild(j).GetChild(0).GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);
					}
				}
			}
		}

		ChunkPool newPool;
		LevelChunk newChunk;
		float newChunkStart = startOffset;
		sectionStart = startOffset;

		// Chunks are added until their summed length reaches buffer: buffer 300 with 100-long
		// chunks gives three. sectionLength keeps that total afterwards.
		for(float i=0; i<buffer; i += newChunk.length)
		{
			GetAvailablePools();
			newPool = (desiredPools.Count > 0) ? desiredPools[Random.Range(0, desiredPools.Count)] : availablePools[Random.Range(0, availablePools.Count)];
			activeChunks.Add(newPool.Activate(Vector3.forward * newChunkStart));
			newChunk = activeChunks[activeChunks.Count - 1].chunkComponent;
			newChunkStart += newChunk.length;
			sectionLength += newChunk.length;
		}
	}

	void FixedUpdate()
	{
		// Difficulty rises by 1 for every 1000 units of forward travel.
		targetDifficulty += playerBody.velocity.z * Time.fixedDeltaTime * 0.001f;

		if(player.position.z > sectionStart + (sectionLength * 0.5f))
		{
			Extend();
		}
	}

	void Update()
	{
		if(player.position.z > distanceLimit && !GlobalControl.done)
		{
			TranslateAll();
		}
	}

	/// <summary>
	/// The new chunk goes at sectionStart plus sectionLength, and sectionStart advances by its
	/// length. With 100-long chunks, sectionStart 0 and length 300, passing z 150 recycles the
	/// chunk at 0, places one at 300 and moves sectionStart to 100.
	/// </summary>
	void Extend()
	{
		activeChunks[0].Deactivate();
		activeChunks.RemoveAt(0);

		GetAvailablePools();
		
		ChunkPool newPool = (desiredPools.Count > 0) ? desiredPools[Random.Range(0, desiredPools.Count)] : availablePools[Random.Range(0, availablePools.Count)];
		activeChunks.Add(newPool.Activate(Vector3.forward * (sectionStart + sectionLength)));
		
		LevelChunk newChunk = activeChunks[activeChunks.Count - 1].chunkComponent;
		sectionStart += newChunk.length;
	}

	/// <summary>
	/// Refreshes each pool's free slot. A pool is desired when its difficulty is at most
	/// floor(min(targetDifficulty + r, maximumDifficulty)), with r being -1 or 0, so target 2.4
	/// allows up to 1 or 2. Callers fall back to any available pool when none is desired.
	/// </summary>
	void GetAvailablePools()
	{
		availablePools.Clear();
		desiredPools.Clear();

		for(int i=0; i<pools.Length; i++)
		{
			pools[i].CheckAvailable();
			
			if(pools[i].available)
			{
				availablePools.Add(pools[i]);

				if(pools[i].difficulty <= Mathf.FloorToInt(Mathf.Min(targetDifficulty + Random.Range(-1, 1), maximumDifficulty)))
				{
					desiredPools.Add(pools[i]);
				}
			}
		}
	}

	/// <summary>
	/// Moves everything back by twice distanceLimit, so with 5000 a player at 5001 ends at -4999.
	/// The start chunk is hidden rather than moved.
	/// </summary>
	void TranslateAll()
	{
		if(startChunk.activeSelf)
		{
			startChunk.SetActive(false);
		}

		player.Translate(0f,0f,distanceLimit * -2f, Space.World);

		for(int i=0; i<activeChunks.Count; i++)
		{
			activeChunks[i].chunk.transform.Translate(0f,0f,distanceLimit * -2f, Space.World);
			// Jetpack bounds are in world space and set its position every physics step, so they
			// must move with the chunk.
			activeChunks[i].chunkComponent.jetpackComponent.movementBounds.center -= Vector3.forward * distanceLimit * 2f;
		}

		GlobalControl.camStatic.Translate(0f,0f,distanceLimit * -2f, Space.World);
		
		sectionStart -= distanceLimit * 2f;
	}
}

class ChunkPool
{
	public PoolChunkInstance[] chunks;
	public bool available = false;
	public int availableIndex = 0;
	public int difficulty = 0;

	public ChunkPool(GameObject chunk, int size)
	{
		chunks = new PoolChunkInstance[size];
		
		for(int i=0; i<chunks.Length; i++)
		{
			chunks[i] = new PoolChunkInstance(Object.Instantiate(chunk, Vector3.zero, Quaternion.LookRotation(Vector3.up, Vector3.forward)) as GameObject, this);
			chunks[i].chunk.SetActive(false);
		}

		difficulty = chunks[0].chunkComponent.difficulty;
	}

	/// <summary>
	/// Caches the first inactive slot. Activate uses that cached index, so this must run just
	/// before it, as GetAvailablePools does.
	/// </summary>
	public void CheckAvailable()
	{
		available = false;
		
		for(int i=0; i<chunks.Length; i++)
		{
			if(!chunks[i].chunk.activeSelf)
			{
				available = true;
				availableIndex = i;
				break;
			}
		}
	}

	public PoolChunkInstance Activate(Vector3 pos)
	{
		chunks[availableIndex].chunk.SetActive(true);
		chunks[availableIndex].chunk.transform.position = pos;
		chunks[availableIndex].chunkComponent.SpawnItems();
		return chunks[availableIndex];
	}
}

class PoolChunkInstance
{
	public GameObject chunk;
	public LevelChunk chunkComponent;
	public ChunkPool pool;

	public PoolChunkInstance(GameObject chunkObj, ChunkPool poolObj)
	{
		chunk = chunkObj;
		chunkComponent = chunk.GetComponent<LevelChunk>();
		// Start is called directly so the chunk's item pools exist before its first SpawnItems.
		chunkComponent.Start();
		pool = poolObj;
	}

	public void Deactivate()
	{
		chunkComponent.Deactivate();
	}
}
