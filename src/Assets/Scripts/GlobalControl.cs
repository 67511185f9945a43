/*
 * Holds the game state for one run. It copies inspector references into statics that other scripts
 * read, loads scores, records and settings from PlayerPrefs, and drives the menus. FixedUpdate
 * adds up forward distance and ends the run when the character stops, falls below fallLimit or is
 * splatted; three seconds later it either opens a menu or restarts. Each restart reloads the level
 * through RestartGame, so Start resets the statics and checks showMenuAfterLoad.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScoreItem
{
	public float score;
	public string name = string.Empty;

	public ScoreItem(float scoreSet, string nameSet)
	{
		score = scoreSet;
		name = nameSet;
	}
}

public class GlobalControl : MonoBehaviour {
	
	[Header("Game Stuff")]
	public GameObject trampoline;
	[System.NonSerialized]public static GameObject trampolineStatic;
	public GameObject bomb;
	[System.NonSerialized]public static GameObject bombStatic;
	public GameObject jetpack;
	[System.NonSerialized]public static GameObject jetpackStatic;
	public int maxTrampolines;
	[System.NonSerialized]public static int maxTrampolinesStatic;
	public int maxBombs;
	[System.NonSerialized]public static int maxBombsStatic;
	float stoppedTime = 0f;
	[System.NonSerialized]public static float doneTime = 0f;
	[System.NonSerialized]public static bool done = false;
	public Character character;
	[System.NonSerialized]public static Character characterStatic;
	public float fallLimit = 0f;
	public GameObject explosion;
	[System.NonSerialized]public static Explosion bombExplosion;
	[System.NonSerialized]public static Explosion jetpackExplosion;
	public Transform cam;
	[System.NonSerialized]public static Transform camStatic;
	public float sideLodDist;
	[System.NonSerialized]public static float sideLodDistStatic;
	[System.NonSerialized]public static bool holeFall = false;
	[System.NonSerialized]public static bool splatDeath = false;

	[Header("Menus")]
	[System.NonSerialized]public static bool menuOn;
	[System.NonSerialized]public static float startTime = 0f;
	public GameObject[] startDeactivates;
	public Camera titleCam;
	public CanvasGroup menuGroup;
	public CanvasGroup hud;
	[System.NonSerialized]public static float distance = 0f;
	Text distanceText;
	[System.NonSerialized]public static float launchPos = 0f;
	[System.NonSerialized]public static ScoreItem[] highScores;
	public MenuGroup[] menuGroups;
	bool scoreEntered = false;
	[System.NonSerialized]public static int newScoreIndex = 0;
	[System.NonSerialized]public static Fader fadeMaker;
	[System.NonSerialized] public static bool hideAllMenus = false;
	/// <summary>
	/// Six persisted totals. Index 0 collects distance, and indices 3, 4 and 5 count jetpack
	/// pickups, hole falls and splats.
	/// </summary>
	[System.NonSerialized]public static float[] records;
	[System.NonSerialized]public static float fov;
	[System.NonSerialized]public static bool fovEffects;
	[System.NonSerialized]public static bool screenEffects;
	/// <summary>
	/// This is static so it survives the level reload. False makes the next Start begin play at
	/// once instead of showing the title menu.
	/// </summary>
	[System.NonSerialized]public static bool showMenuAfterLoad = true;
	public AudioSource wind;
	public AudioSource holeFallSnd;

	void Start()
	{
		fadeMaker = GameObject.Find("Fader").GetComponent<Fader>();

		characterStatic = character;
		bombStatic = bomb;
		trampolineStatic = trampoline;
		jetpackStatic = jetpack;
		maxTrampolinesStatic = maxTrampolines;
		maxBombsStatic = maxBombs;
		camStatic = cam;
		sideLodDistStatic = sideLodDist;
		// Statics keep their values across a reload, so each run-state flag is reset here
		// explicitly.
		holeFall = false;
		splatDeath = false;
		menuOn = true;
		startTime = 1f;
		hud.alpha = 0f;
		launchPos = 0f;
		distance = 0f;
		distanceText = hud.transform.Find("Distance").GetComponent<Text>();
		hideAllMenus = false;
		done = false;
		doneTime = 0f;

		GameObject newExplosion;

		newExplosion = Instantiate(explosion, Vector3.zero, Quaternion.identity) as GameObject;
		bombExplosion = newExplosion.GetComponent<Explosion>();
		
		newExplosion = Instantiate(explosion, Vector3.zero, Quaternion.identity) as GameObject;
		jetpackExplosion = newExplosion.GetComponent<Explosion>();

		// Enlarging the shared mesh bounds to a 10000-unit cube keeps frustum culling from hiding
		// these prefabs' instances.
		trampoline.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);
		bomb.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);
		jetpack.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);
		jetpack.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000f);

		// Half the screen width capped at 2048, with half that height; a 1920-wide screen gives
		// 960 by 480.
		titleCam.targetTexture.width = Mathf.RoundToInt(Mathf.Min(2048f, Screen.width * 0.5f));
		titleCam.targetTexture.height = Mathf.RoundToInt(titleCam.targetTexture.width * 0.5f);
		titleCam.enabled = true;

		highScores = new ScoreItem[10];

		LoadScores();
		LoadRecords();
		LoadSettings();

		menuGroups[0].panel.alpha = 0f;
		ShowOneMenu(0);
		if(!showMenuAfterLoad)
		{
			showMenuAfterLoad = true;
			StartGame();
		}
	}

	void Update()
	{
		// Input is read only during play: not after the run ends, not while a menu is up and not
		// mid-fade, so a second reload is not started during the first.
		if(!done && !menuOn && !fadeMaker.fading)
		{
			if(Input.GetButtonDown("Restart"))
			{
				records[0] += distance;
				SaveRecords();

				RestartGame(false);
			}

			if(Input.GetButtonDown("Menu"))
			{
				records[0] += distance;
				SaveRecords();
				
				RestartGame(true);
			}
		}
	}

	void FixedUpdate()
	{
		// The run finishes once the character has had no ground force and speed below 0.5 for more
		// than one second of physics time.
		if(character.groundMoveForce == 0f && character.velMag < 0.5f)
		{
			stoppedTime += Time.fixedDeltaTime;

			if(stoppedTime > 1f)
			{
				done = true;
			}
		}
		else
		{
			stoppedTime = 0f;
		}

		// The !done check makes these record counters increase only once per run.
		if((character.transform.position.y < fallLimit || character.splatted) && !done)
		{
			if(character.splatted)
			{
				character.gameObject.SetActive(false);
				splatDeath = true;
				records[5]++;
			}
			else
			{
				holeFall = true;
				records[4]++;

				holeFallSnd.Play ();
			}

			done = true;
		}

		if(done)
		{
			doneTime += Time.fixedDeltaTime;

			// The result is checked once; scoreEntered stops this block from repeating while the
			// reload fades.
			if(doneTime > 3f && !scoreEntered)
			{
				scoreEntered = true;

				bool showSub = false;
				bool worseThanAll = true;

				// The table is sorted descending, so once distance beats an entry it beats all
				// later ones, and newScoreIndex ends at 9, the lowest slot. worseThanAll stays
				// true only if every entry was beaten. Example: scores 500 down to 100 and
				// distance 300 give showSub true, worseThanAll false and endFeeling 1. A tie does
				// not qualify, because the comparison is strict.
				for(int i=0; i<highScores.Length; i++)
				{
					if(distance > highScores[i].score)
					{
						showSub = true;
						newScoreIndex = i;
					}
					else
					{
						worseThanAll = false;
					}
				}

				if(showSub)
				{
					character.endFeeling = (worseThanAll) ?  2 : 1;
					ShowOneMenu(3);
				}
				else
				{
					character.endFeeling = 0;
					records[0] += distance;
					SaveRecords();
					
					RestartGame(false);
				}
			}

			// After the run ends the wind sound decays toward silence. During play it follows
			// speed, so velMag 50 aims for volume 0.5, and pitch rises from 0.5 with volume.
			wind.volume = Mathf.Lerp(wind.volume, 0f, Time.fixedDeltaTime * 10f);
		}
		else if(character.gameObject.activeSelf)
		{
			distance += character.rb.velocity.z * Time.fixedDeltaTime;
			distanceText.text = "Distance: " + distance.ToString("n0") + " ft";

			wind.volume = Mathf.Lerp(wind.volume, character.velMag * 0.01f, Time.fixedDeltaTime * 10f);
		}

		wind.pitch = 0.5f + wind.volume;

		// Set by RestartGame, so every group fades out each physics step until the reload, and
		// Start then clears it.
		if(hideAllMenus)
		{
			for(int i=0; i<menuGroups.Length; i++)
			{
				menuGroups[i].FadeOut();
			}
		}
	}

	public void StartGame()
	{
		ShowOneMenu(2);

		menuOn = false;
		menuGroup.interactable = false;

		StartCoroutine(StartTimer());
	}

	/// <summary>
	/// startTime falls from 1 at 2 per second, so after about half a second the title objects are
	/// switched off and the render texture is released.
	/// </summary>
	public IEnumerator StartTimer()
	{
		while(startTime > 0f)
		{
			startTime -= Time.deltaTime * 2f;
			yield return null;
		}

		foreach(GameObject curObj in startDeactivates)
		{
			curObj.SetActive(false);
		}

		titleCam.targetTexture.DiscardContents();
		titleCam.targetTexture.Release();
		titleCam.transform.parent.gameObject.SetActive(false);
	}

	void LoadScores()
	{
		// 0 and Nobody are passed as defaults for ten entries. Scores and names pair up by index
		// before the sort puts the highest first.
		float[] floats = PlayerPrefsX.GetFloatArray("Scores", 0f, 10);
		string[] strings = PlayerPrefsX.GetStringArray("Names", "Nobody", 10);

		for(int i=0; i<highScores.Length; i++)
		{
			highScores[i] = new ScoreItem(floats[i], strings[i]);
		}
		
		System.Array.Sort(highScores, delegate(ScoreItem x, ScoreItem y) {return y.score.CompareTo(x.score);} );
	}

	public static void SaveScores()
	{
		float[] floats = new float[10];
		string[] strings = new string[10];

		for(int i=0; i<highScores.Length; i++)
		{
			floats[i] = highScores[i].score;
			strings[i] = highScores[i].name;
		}

		PlayerPrefsX.SetFloatArray("Scores", floats);
		PlayerPrefsX.SetStringArray("Names", strings);
	}

	void LoadRecords()
	{
		records = PlayerPrefsX.GetFloatArray("Records", 0f, 6);
	}

	public static void SaveRecords()
	{
		PlayerPrefsX.SetFloatArray("Records", records);
	}

	void LoadSettings()
	{
		fov = PlayerPrefs.GetFloat("FOV", 60f);
		fovEffects = PlayerPrefsX.GetBool("FOV Effects", true);
		screenEffects = PlayerPrefsX.GetBool("Screen Effects", true);
	}

	public void SaveSettings()
	{
		PlayerPrefs.SetFloat("FOV", fov);
		PlayerPrefsX.SetBool("FOV Effects", fovEffects);
		PlayerPrefsX.SetBool("Screen Effects", screenEffects);
	}

	public void DeleteSave()
	{
		PlayerPrefs.DeleteKey("Scores");
		PlayerPrefs.DeleteKey("Names");
		
		PlayerPrefs.DeleteKey("Records");

		RestartGame(true);
	}

	public void ShowOneMenu(int shower)
	{
		for(int i=0; i<menuGroups.Length; i++)
		{
			if(i == shower)
			{
				menuGroups[i].FadeIn();
			}
			else
			{
				menuGroups[i].FadeOut();
			}
		}
	}

	/// <summary>
	/// Overwrites the slot FixedUpdate chose, then re-sorts, saves, adds the run's distance to
	/// records and reloads straight into play.
	/// </summary>
	public static void AddScore(float scr, string nam)
	{
		List<ScoreItem> sList = highScores.ToList();
		
		sList.RemoveAt(newScoreIndex);
		sList.Insert(newScoreIndex, new ScoreItem(scr, nam));
		
		highScores = sList.ToArray();
		
		System.Array.Sort(highScores, delegate(ScoreItem x, ScoreItem y) {return y.score.CompareTo(x.score);} );
		
		SaveScores();
		records[0] += distance;
		SaveRecords();
		
		RestartGame(false);
	}

	/// <summary>
	/// The current level is reloaded through the persistent fader.
	/// </summary>
	public static void RestartGame(bool showMenu)
	{
		showMenuAfterLoad = showMenu;
		hideAllMenus = true;
		fadeMaker.Fade(Application.loadedLevel);
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
