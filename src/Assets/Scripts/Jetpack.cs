/*
 * Floats a pickup inside movementBounds. GiveJetpack counts it in records[3] and hides it.
 */
using UnityEngine;

public class Jetpack : MonoBehaviour {

	Transform tr;
	[System.NonSerialized]public Bounds movementBounds;
	[System.NonSerialized]public Vector2 speed;
	[System.NonSerialized]public float offset;

	void Start () {
		tr = transform;
	}

	void FixedUpdate () {
		// Sine waves at separate speeds sweep x and y across center plus or minus extents while z
		// stays fixed; offset puts pickups out of step.
		tr.position = new Vector3(
			movementBounds.center.x + (movementBounds.extents.x * Mathf.Sin(offset + (Time.time * speed.x))),
			movementBounds.center.y + (movementBounds.extents.y * Mathf.Sin(offset + (Time.time * speed.y))),
			movementBounds.center.z);
	}

	public void GiveJetpack()
	{
		GlobalControl.records[3]++;
		gameObject.SetActive(false);
	}
}
