/*
 * A bomb item that sets off the global explosion at its own position, then deactivates itself.
 */
using UnityEngine;

public class Bomb : Item {

	public float explosionForce;

	public void Explode() {
		GlobalControl.bombExplosion.Explode(transform.position);
		transform.gameObject.SetActive(false);
	}
}
