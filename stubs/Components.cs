// Stand-in for what Unity draws or plays: cameras, render textures, materials, meshes, renderers, particle
// systems, audio, the animator, gizmos and the canvas group. Each holds its state and draws or plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;
	}

	public class RenderTexture : Object
	{
		public int width, height;
		bool created = true;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

		public bool IsCreated() { return created; }

		// Nothing is drawn into it, so there are no contents to discard.
		public void DiscardContents() {}

		public void Release() { created = false; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer {}

	public class SkinnedMeshRenderer : Renderer {}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startSize = 1f;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		// No particles are simulated, so there are none to clear.
		public void Clear() {}
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		// A one-shot plays over the source's own clip and does not change isPlaying.
		public void PlayOneShot(AudioClip clip, float volumeScale) {}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }
	}

	// Draws only in Unity's editor: nothing here.
	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius) {}
		public static void DrawWireCube(Vector3 center, Vector3 size) {}
		public static void DrawRay(Vector3 from, Vector3 direction) {}
	}

	public class CanvasGroup : Component
	{
		float alphaValue = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;

		public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
	}
}
