// The player's part: lays out scene 0 (the title) and scene 1 (the game) as the scene files would, with every
// field and button wired the way the scenes wire them. The scene files themselves cannot be had here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Each builder runs inside Engine.Load while Engine.building is set, so AddComponent wakes nothing
/// and every field assigned below is in place before any Awake. Once the builder returns, Load
/// awakens each root object that is active, along with its active children.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Every Ground box goes on this layer, and MakeCharacter's groundMask is 1 &lt;&lt; 8 = 256,
	/// so the two must change together.
	/// </summary>
	public const int GroundLayer = 8;

	// The buttons and controls of the loaded scene, by the name a user clicks or sets.
	public static readonly Dictionary<string, Control> controls = new Dictionary<string, Control>();

	/// <summary>
	/// What a typed click or set reaches: the object whose activity and panel decide whether it is
	/// usable, and the action that receives the rest of the command (a button's action ignores it).
	/// </summary>
	public class Control
	{
		public GameObject gameObject;
		public Action<string> use;
	}

	public static void Title()
	{
		// Entries left from the game scene point at objects Load has just destroyed; clearing
		// drops them.
		controls.Clear();
		GameObject fader = Make("Fader", null);
		fader.AddComponent<Camera>().enabled = false;
		fader.AddComponent<Fader>().fadeMat = new Material();
		Make("Starter", null).AddComponent<Starter>();
	}

	public static void Game()
	{
		controls.Clear();
		GlobalControl global = Make("Global Control", null).AddComponent<GlobalControl>();

		Transform prefabs = Make("Prefabs", null).transform;
		// Because this root is inactive, Awaken stops here and none of the templates below wakes.
		// A clone made from one of them gets no parent and keeps the template's own active flag
		// (true), so the clone does wake.
		prefabs.gameObject.SetActive(false);
		// For a 4×4×1 box, Item centres it at z 0.5, so the trigger spans z 0 to 1 from the
		// trampoline's origin.
		global.trampoline = Item<Trampoline>("Trampoline", prefabs, new Vector3(4f, 4f, 1f));
		global.trampoline.GetComponent<Trampoline>().bounceForce = 2f;
		global.bomb = Item<Bomb>("Bomb", prefabs, new Vector3(2f, 2f, 2f));
		global.bomb.GetComponent<Bomb>().explosionForce = 40f;
		global.jetpack = Item<Jetpack>("Jetpack", prefabs, new Vector3(3f, 3f, 3f));
		Drawn(Make("Straps", global.jetpack.transform));
		global.maxTrampolines = 3;
		global.maxBombs = 2;
		global.explosion = Make("Explosion", prefabs);
		Explosion explosion = global.explosion.AddComponent<Explosion>();
		explosion.boomCircle = Add<ParticleSystem>("Boom Circle", global.explosion.transform);
		explosion.boomCloud = Add<ParticleSystem>("Boom Cloud", global.explosion.transform);
		global.explosion.AddComponent<AudioSource>();

		// The pair (50, 100) gives one ground box centred at y 50 and 100 long, covering the whole
		// chunk from 0 to level.length.
		GameObject plain = Chunk("Plain Chunk", prefabs, 0, 50f, 100f);
		GameObject mud = Chunk("Mud Chunk", prefabs, 0, 50f, 100f);
		// The patch sits at y 50 with a 40×30×0.1 box lifted 0.05, so it covers y 35 to 65 and
		// lies just on the road surface at z 0 (the ground box spans z -2 to 0).
		GameObject mudPatch = Drawn(Make("Mud", mud.transform, 0f, 50f, 0f));
		mudPatch.AddComponent<Mud>();
		Ground(mudPatch, new Vector3(0f, 0f, 0.05f), new Vector3(40f, 30f, 0.1f));
		// The pairs (20, 40) and (80, 40) give ground from 0 to 40 and from 60 to 100, leaving a
		// gap from y 40 to 60.
		GameObject hole = Chunk("Hole Chunk", prefabs, 1, 20f, 40f, 80f, 40f);
		GameObject wall = Chunk("Wall Chunk", prefabs, 2, 50f, 100f);
		// The wall object at y 50 has a box centred at z 15 and 30 tall, so it rises from the road
		// at z 0 to z 30 and is 4 thick, from y 48 to 52.
		Ground(Drawn(Make("Wall", wall.transform, 0f, 50f, 0f)), new Vector3(0f, 0f, 15f), new Vector3(40f, 4f, 30f));

		// This chunk is built in world axes with y up, and it is not in the pooled chunk list. Its
		// box is 2 thick centred at y -1, so the top is at y 0, and it is 60 deep, spanning world
		// z -60 to 0. The catapult at z -20 and the camera at z -25 stand over it.
		GameObject startChunk = Drawn(Make("startChunk", null, 0f, 0f, -30f));
		Ground(startChunk, new Vector3(0f, -1f, 0f), new Vector3(40f, 2f, 60f));

		Catapult catapult = Make("Catapult", null, 0f, 0f, -20f).AddComponent<Catapult>();
		catapult.maxTurn = 20f;
		catapult.maxTilt = 30f;
		catapult.maxLaunchAngle = 45f;
		catapult.launchSnd = catapult.gameObject.AddComponent<AudioSource>();
		// The bucket hangs under Top, which sits 3 above the catapult, so turning or tilting Top
		// carries the bucket, the fake character and the real character with it.
		catapult.bearings = Drawn(Make("Bearings", catapult.transform, 0f, 1f, 0f)).transform;
		catapult.top = Drawn(Make("Top", catapult.transform, 0f, 3f, 0f)).transform;
		catapult.bucket = Drawn(Make("Bucket", catapult.top)).transform;
		BoxCollider bucketCollider = catapult.bucket.gameObject.AddComponent<BoxCollider>();
		bucketCollider.size = new Vector3(2f, 2f, 2f);
		catapult.characterFake = Drawn(Make("Character Fake", catapult.bucket));

		// The real character is built inside the bucket and starts inactive (see MakeCharacter).
		Character character = MakeCharacter(catapult.bucket);
		catapult.character = character;
		// GetComponent<Collider> returns the character root's SphereCollider, the first Collider
		// it holds, so the bucket ignores only that sphere.
		catapult.bucket.gameObject.AddComponent<IgnoreCols>().ignoringCols = new Collider[] { character.GetComponent<Collider>() };
		global.character = character;
		global.fallLimit = -20f;

		Camera mainCamera = Make("Main Camera", null, 12f, 5f, -25f).AddComponent<Camera>();
		CameraControl cameraControl = mainCamera.gameObject.AddComponent<CameraControl>();
		cameraControl.target = character.transform;
		cameraControl.camAngleMin = 5f;
		cameraControl.camAngleMax = 50f;
		cameraControl.camAngleOffset = 10f;
		cameraControl.clouds = Add<ParticleSystem>("Clouds", null);
		mainCamera.gameObject.AddComponent<BloomOptimized>();
		mainCamera.gameObject.AddComponent<VignetteAndChromaticAberration>();
		global.cam = mainCamera.transform;
		global.sideLodDist = 40000f;

		// The title light is a child at local (5, 0, 0), so it sits at world (5, 50, 0).
		GameObject title = Make("Title", null, 0f, 50f, 0f);
		title.AddComponent<TitleLight>().rotLight = Make("Title Light", title.transform, 5f, 0f, 0f).transform;
		// The title camera starts disabled and renders into a 1024×512 texture with a 16-bit depth
		// buffer.
		global.titleCam = Add<Camera>("Title Camera", title.transform);
		global.titleCam.enabled = false;
		global.titleCam.targetTexture = new RenderTexture(1024, 512, 16);
		// Title Text is the only object listed in startDeactivates.
		global.startDeactivates = new GameObject[] { Drawn(Make("Title Text", title.transform)) };

		global.wind = Add<AudioSource>("Wind", null);
		global.holeFallSnd = Add<AudioSource>("Hole Fall", null);
		// Program's show command reads EventSystem.current for the selected object.
		Make("EventSystem", null).AddComponent<EventSystem>();

		LevelChunkManager chunks = Make("Level", null).AddComponent<LevelChunkManager>();
		chunks.player = character.transform;
		chunks.startChunk = startChunk;
		chunks.buffer = 1000f;
		// With this order the chunks carry difficulties 0, 0, 1 and 2.
		chunks.chunks = new GameObject[] { plain, mud, hole, wall };
		chunks.poolSize = 12;

		MakeMenus(global);
	}

	static Character MakeCharacter(Transform bucket)
	{
		// The root is parented to the bucket and set inactive before its scripts are added. Awaken
		// therefore skips it at load, and its scripts wake only when something activates it.
		GameObject root = Make("Character", bucket);
		root.SetActive(false);
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<SphereCollider>().radius = 0.5f;
		Character character = root.AddComponent<Character>();
		character.groundMask = 1 << GroundLayer;
		character.groundCheckOffset = new Vector3(0f, -0.5f, 0f);
		character.groundCheckRadius = 0.3f;
		character.jumpCheckOffset = new Vector3(0f, -1f, 0f);
		character.jumpCheckRadius = 1.5f;
		character.xLimit = 15f;
		character.horizontalSpeed = 15f;
		character.jetpackSpeed = 180f;
		character.maxVelocity = 200f;
		character.flameColor = new Color(1f, 0.6f, 0.2f, 1f);
		character.flameOffColor = Color.black;
		character.anim = root.AddComponent<Animator>();
		character.rootTransform = root.transform;

		// The spine, 0.3 above the root, carries the Spine tag and the main ConfigurableJoint, and
		// it is the only entry in spines.
		Transform spine = Body("Spine", root.transform, 0.3f).transform;
		spine.gameObject.tag = "Spine";
		character.mainJoint = spine.gameObject.AddComponent<ConfigurableJoint>();
		character.spines = new Transform[] { spine };
		character.head = Body("Head", root.transform, 0.8f).transform;
		// Looker is a root object rather than a child of the character, so moving the character
		// does not move it; the eyes track it as lookObj.
		character.looker = Make("Looker", null, 0f, 4f, -10f).transform;
		EyeControl eyes = character.head.gameObject.AddComponent<EyeControl>();
		eyes.headBone = character.head;
		eyes.eyeR = new Vector3(0.1f, 0.1f, 0.2f);
		eyes.eyeL = new Vector3(-0.1f, 0.1f, 0.2f);
		eyes.eyeRMat = new Material();
		eyes.eyeLMat = new Material();
		eyes.eyelidRMat = new Material();
		eyes.eyelidLMat = new Material();
		eyes.lookObj = character.looker;

		character.mainRend = Add<SkinnedMeshRenderer>("Body", root.transform);
		character.mainRend.sharedMaterial = new Material();
		character.smokeMat = new Material();
		character.mudMat = new Material();
		character.burnMudMat = new Material();
		character.jetpack = Make("Jetpack Visual", root.transform);
		character.jetpack.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		// The jetpack visual starts hidden, with its Fire Bone as a child, so the bone is hidden
		// with it.
		character.jetpack.SetActive(false);
		character.jetpackFireBone = Make("Fire Bone", character.jetpack.transform).transform;
		character.fireMat = new Material();

		character.sparks = Add<ParticleSystem>("Sparks", root.transform);
		character.smoke = Add<ParticleSystem>("Smoke", root.transform);
		character.hitCircle = Add<ParticleSystem>("Hit Circle", root.transform);
		character.mudSplat = Add<ParticleSystem>("Mud Splat", root.transform);
		character.mudTrail = Add<ParticleSystem>("Mud Trail", root.transform);
		character.jetpackGet = Add<ParticleSystem>("Jetpack Get", root.transform);
		character.bloodSplat = Make("Blood Splat", root.transform).transform;
		// The blood splat starts inactive.
		character.bloodSplat.gameObject.SetActive(false);
		character.bloodParticles = Add<ParticleSystem>("Blood Particles", root.transform);
		character.bloodCircle = Add<ParticleSystem>("Blood Circle", root.transform);
		character.bloodCircle.gameObject.AddComponent<AudioSource>();

		character.jetpackSnd = Add<AudioSource>("Jetpack Sound", root.transform);
		character.hitSource = Add<AudioSource>("Hit Sound", root.transform);
		character.hitClips = new AudioClip[] { new AudioClip(), new AudioClip() };
		character.jumpSnd = Add<AudioSource>("Jump Sound", root.transform);
		character.jetpackGetSnd = Add<AudioSource>("Jetpack Get Sound", root.transform);
		character.mudSnd = Add<AudioSource>("Mud Sound", root.transform);
		return character;
	}

	/// <summary>
	/// Places a body part at the given height above its parent, with a kinematic Rigidbody like the
	/// root, Wobble.x set to 1 and a CharacterJoint.
	/// </summary>
	static GameObject Body(string name, Transform parent, float height)
	{
		GameObject part = Make(name, parent, 0f, height, 0f);
		part.AddComponent<Rigidbody>().isKinematic = true;
		part.AddComponent<Wobble>().x = 1f;
		part.AddComponent<CharacterJoint>();
		return part;
	}

	static void MakeMenus(GlobalControl global)
	{
		// Show finds this root object by the name Canvas and lists its panels in the order they
		// are added below.
		Transform canvas = Make("Canvas", null).transform;

		MenuGroup main = Panel<MenuGroup>("Main Menu", canvas, false);
		// Play is the main menu's first selected object.
		main.firstSelected = Button("Play", main, global.StartGame);
		Button("Scores", main, () => global.ShowOneMenu(1));
		Button("Settings", main, () => global.ShowOneMenu(4));
		Button("Quit", main, global.QuitGame);
		global.menuGroup = main.GetComponent<CanvasGroup>();

		HighScoreTable scores = Panel<HighScoreTable>("High Scores", canvas, true);
		Transform rows = Make("Rows", scores.transform).transform;
		scores.firstItem = Make("Row", rows);
		Add<Text>("Name", scores.firstItem.transform).text = "Name";
		Add<Text>("Score", scores.firstItem.transform).text = "Score";
		Transform records = Make("Records", scores.transform).transform;
		string[] recordNames = { "Total distance", "Time in the air", "Launches", "Jetpacks", "Hole falls", "Splats" };
		// records[i] follows the order of recordNames. Show prints each record as its own line,
		// such as "Launches:" followed by the Value text.
		scores.records = new Text[recordNames.Length];
		for(int i = 0; i < recordNames.Length; i++)
		{
			Transform record = Make(recordNames[i], records).transform;
			Add<Text>("Label", record).text = recordNames[i] + ":";
			scores.records[i] = Add<Text>("Value", record);
		}
		// Back returns to menu 0, the main menu.
		scores.firstSelected = Button("Back", scores, () => global.ShowOneMenu(0));

		Hud hud = Panel<Hud>("HUD", canvas, true);
		Add<Text>("Distance", hud.transform);
		hud.jumpMeter = Add<Slider>("Jump Meter", hud.transform);
		hud.meterFill = Add<Image>("Fill", hud.transform);
		global.hud = hud.GetComponent<CanvasGroup>();

		ScoreEnter enter = Panel<ScoreEnter>("New High Score", canvas, true);
		enter.scoreText = Add<Text>("Score", enter.transform);
		enter.scoreText.text = "New high score: ";
		// The value replaces the whole text. Program splits the rest of the command only once, so
		// "set name Ann Lee" gives the field "Ann Lee".
		enter.namer = Setter<InputField>("name", enter, (field, value) => field.text = value);
		// This is the only object built with a RectTransform, passed through the Vector3 overload;
		// it sits at the field's origin.
		Make("InputField Input Caret", enter.namer.transform, Vector3.zero, typeof(RectTransform));
		enter.firstSelected = enter.namer.gameObject;

		Settings settings = Panel<Settings>("Settings", canvas, true);
		settings.qualText = Add<Text>("Quality", settings.transform);
		settings.fovText = Add<Text>("FOV", settings.transform);
		// The value is parsed under the invariant culture that Program.Boot sets, so "set fov
		// 72.5" gives 72.5. Text that is not a number throws FormatException, which Run does not
		// catch.
		settings.fovSlider = Setter<Slider>("fov", settings, (slider, value) => slider.value = float.Parse(value));
		settings.fovSlider.minValue = 30f;
		settings.fovSlider.maxValue = 110f;
		// bool.Parse takes "true" or "false" in any case, such as "False"; any other text, "on"
		// included, throws.
		settings.fovToggle = Setter<Toggle>("fovEffects", settings, (toggle, value) => toggle.isOn = bool.Parse(value));
		settings.screenToggle = Setter<Toggle>("screenEffects", settings, (toggle, value) => toggle.isOn = bool.Parse(value));
		Button("QualityUp", settings, settings.QualityUp);
		Button("QualityDown", settings, settings.QualityDown);
		// Apply saves before returning to the main menu, and Cancel first calls settings.Cancel.
		// DeleteSave leaves this panel open.
		Button("Apply", settings, () => { global.SaveSettings(); global.ShowOneMenu(0); });
		Button("Cancel", settings, () => { settings.Cancel(); global.ShowOneMenu(0); });
		Button("DeleteSave", settings, global.DeleteSave);
		settings.firstSelected = settings.fovSlider.gameObject;

		// The positions here match the numbers the buttons pass to ShowOneMenu: main at 0, scores
		// at 1 and settings at 4.
		global.menuGroups = new MenuGroup[] { main, scores, hud, enter, settings };
	}

	static T Panel<T>(string name, Transform canvas, bool hidden) where T : MenuGroup
	{
		T panel = Make(name, canvas).AddComponent<T>();
		// Only the main menu is built with hidden false.
		panel.disableOnStart = hidden;
		return panel;
	}

	static GameObject Button(string name, MenuGroup panel, Action click)
	{
		GameObject button = Make(name, panel.transform);
		// The click's text is ignored, so "click Play x" acts like "click Play".
		controls[name] = new Control { gameObject = button, use = value => click() };
		return button;
	}

	static T Setter<T>(string name, MenuGroup panel, Action<T, string> set) where T : Component
	{
		T control = Add<T>(name, panel.transform);
		// The lambda captures this control, so the command always sets this instance.
		controls[name] = new Control { gameObject = control.gameObject, use = value => set(control, value) };
		return control;
	}

	// A pickup: its trigger box stands on the ground, along the item's forward (the ground's normal).
	static GameObject Item<T>(string name, Transform prefabs, Vector3 size) where T : Component
	{
		GameObject item = Drawn(Make(name, prefabs));
		item.AddComponent<T>();
		BoxCollider box = item.AddComponent<BoxCollider>();
		// For example, a bomb of size (2, 2, 2) gets a box centre at z 1, so it spans z 0 to 2
		// from the item's origin.
		box.center = new Vector3(0f, 0f, size.z * 0.5f);
		box.size = size;
		box.isTrigger = true;
		return item;
	}

	// A road chunk, modelled with z up and y along the road (the pool turns it by LookRotation(up, forward)):
	// ground pieces given as middle and length along the road, two sides with their LODs, and spawn points.
	static GameObject Chunk(string name, Transform prefabs, int difficulty, params float[] grounds)
	{
		GameObject chunk = Drawn(Make(name, prefabs));
		LevelChunk level = chunk.AddComponent<LevelChunk>();
		level.length = 100f;
		level.difficulty = difficulty;
		// The box is flat in z: it spans x -10 to 10 and y 46 to 54 at a height of 8 above the
		// road.
		level.jetpackBounds = new Bounds(new Vector3(0f, 50f, 8f), new Vector3(20f, 8f, 0f));
		level.itemSpawnPoints = new itemSpawn[5];
		// The values come in (x, y) pairs, giving five points: (-8, 15), (8, 30), (0, 25), (-8,
		// 70) and (8, 85). All lie on the road surface at z 0 and inside its x range of -20 to 20.
		float[] spawns = { -8f, 15f, 8f, 30f, 0f, 25f, -8f, 70f, 8f, 85f };
		for(int i = 0; i < level.itemSpawnPoints.Length; i++)
			level.itemSpawnPoints[i] = new itemSpawn { point = new Vector3(spawns[i * 2], spawns[i * 2 + 1], 0f) };
		// Each (middle, length) pair becomes a box 40 wide and 2 thick, centred at z -1, so its
		// top is the road surface at z 0.
		for(int i = 0; i < grounds.Length; i += 2)
			Ground(chunk, new Vector3(0f, grounds[i], -1f), new Vector3(40f, grounds[i + 1], 2f));
		// The sides stand at x ±21, just past the ground's edges at ±20, at mid-chunk y 50. The
		// one at +21 is named Side L, and each has a SideLod and a drawn LOD child.
		foreach(float side in new[] { 21f, -21f })
		{
			GameObject sideObject = Drawn(Make(side > 0f ? "Side L" : "Side R", chunk.transform, side, 50f, 0f));
			sideObject.AddComponent<SideLod>();
			Drawn(Make("LOD", sideObject.transform));
		}
		return chunk;
	}

	static void Ground(GameObject go, Vector3 center, Vector3 size)
	{
		// A second Ground call on the same object adds another box; it does not replace the first.
		go.layer = GroundLayer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	static GameObject Drawn(GameObject go)
	{
		// The mesh is new and empty.
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		return Make(name, parent, new Vector3(x, y, z));
	}

	/// <summary>
	/// The object is parented with worldPositionStays false and then positioned, so the position is
	/// local to the parent. With a null parent it is the world position.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if(parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}
}
