// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): the controls hold
// the values a user would set; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Slider : MonoBehaviour
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		float sliderValue;

		public float value { get { return sliderValue; } set { sliderValue = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn = true;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) {}
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		GameObject selected;

		public GameObject currentSelectedGameObject { get { return selected; } }

		void Awake() { current = this; }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { this.selected = selected; }
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// Unity's standard camera effects: only switched on and off here.
	public class BloomOptimized : MonoBehaviour {}

	public class VignetteAndChromaticAberration : MonoBehaviour {}
}
