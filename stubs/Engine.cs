// Stand-in for the Unity player's frame loop and its static services (Time, Application, Input, Screen,
// QualitySettings). The host (the example) lists the scene builders, loads a scene and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action[] scenes = new Action[0];
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static bool building;
		internal static int frame;
		internal static int pendingLevel = -1;

		// Destroys every object, kept ones too, and starts the clock again.
		public static void Reset()
		{
			foreach(GameObject go in objects)
				Destroy(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			Physics.Reset();
			Input.Reset();
			frame = 0;
			Time.time = 0f;
			pendingLevel = -1;
			quit = false;
		}

		// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.
		public static void Load(int level)
		{
			foreach(GameObject go in objects)
			{
				if(!go.transform.root.gameObject.kept)
					Destroy(go);
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			EndCoroutines();
			Application.loadedLevel = level;
			int first = objects.Count;
			building = true;
			try
			{
				scenes[level]();
			}
			finally
			{
				building = false;
			}
			for(int i = first; i < objects.Count; i++)
			{
				if(objects[i].transform.parent == null)
					Awaken(objects[i]);
			}
		}

		static void Destroy(GameObject go)
		{
			go.destroyed = true;
			foreach(Component c in go.components)
				c.destroyed = true;
		}

		// One frame: Start, FixedUpdate, physics, Update, coroutines, LateUpdate, then a pending level load.
		public static void Step()
		{
			frame++;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			for(int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if(!b.started && b.enabled && Live(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			Broadcast("FixedUpdate");
			Physics.Simulate(Time.fixedDeltaTime);
			Broadcast("Update");
			foreach(Coroutine c in coroutines.ToArray())
			{
				if(!c.done && Live(c.owner) && frame >= c.readyFrame && Time.time >= c.readyTime - 1e-4f)
					c.done = !Advance(c);
			}
			EndCoroutines();
			Broadcast("LateUpdate");
			if(pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

		static void Broadcast(string message)
		{
			for(int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if(b.started && b.enabled && Live(b))
					Send(b, message);
			}
		}

		// Sends a message with its argument to the enabled scripts of an object.
		internal static void Send(GameObject go, string message, object argument)
		{
			foreach(Component c in go.components.ToArray())
			{
				if(c is MonoBehaviour b && b.enabled && Live(b))
					Send(b, message, argument);
			}
		}

		static void Send(MonoBehaviour b, string message, params object[] arguments)
		{
			Type type = b.GetType();
			if(!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for(Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(type, message)] = method;
			}
			if(method != null)
				method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : arguments, null);
		}

		internal static void Awake(MonoBehaviour b)
		{
			if(!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		// Awake for every script of an object and its children that is now active and not yet awake.
		internal static void Awaken(GameObject go)
		{
			if(!go.activeInHierarchy || building)
				return;
			foreach(Component c in go.components.ToArray())
			{
				if(c is MonoBehaviour)
					Awake((MonoBehaviour)c);
			}
			foreach(Transform child in go.transform.children.ToArray())
				Awaken(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if(Advance(c))
				coroutines.Add(c);
			return c;
		}

		// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time.
		static bool Advance(Coroutine c)
		{
			if(!c.routine.MoveNext())
				return false;
			c.readyFrame = frame + 1;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.readyTime = wait == null ? 0f : Time.time + wait.seconds;
			return true;
		}

		// Coroutines end with their object's destruction or deactivation.
		internal static void EndCoroutines()
		{
			coroutines.RemoveAll(c => c.done || !Live(c.owner));
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
		public static float time { get; internal set; }
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static int loadedLevel { get; internal set; }

		// Loads at the end of the frame.
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }

		public static void Quit() { Engine.quit = true; }
	}

	public enum KeyCode { Return, KeypadEnter }

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> pressed = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

		// The host holds an axis at a value.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		// The host presses a button or key (by its name): down in the next frame only.
		public static void Press(string name) { pressed.Add(name); }

		internal static void NextFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Reset()
		{
			axes.Clear();
			pressed.Clear();
			down.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static float lodBias = 1f;
		static int level = names.Length - 1;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Max(0, Mathf.Min(names.Length - 1, index)); }
		public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level + 1); }
		public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level - 1); }
	}
}
