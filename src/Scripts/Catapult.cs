using UnityEngine;

public class Catapult : MonoBehaviour {

	public Transform bucket;
	public Transform top;
	public Transform bearings;
	private Vector2 targetInput = Vector2.zero;

	public float maxTurn;
	public float maxTilt;
	private float turnAngle;
	private float tiltAngle;

	private float launchAngle;
	public float maxLaunchAngle;
	private bool launch;
	private float launchTime;
	public Character character;
	public GameObject characterFake;

	public AudioSource launchSnd;


	void Start() {
		// Initial charging position
		tiltAngle = maxTilt * 0.2f; 
	}

	void FixedUpdate() {
		
		if (!GlobalControl.menuOn) {
			targetInput.Set (Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"));

			// Only the first press counts, because launch is never cleared.
			if (Input.GetButtonDown ("Jump") && !launch) {
				launch = true;
				launchSnd.Play ();
			}
		}

		// When launch button is pressed...
		if (launch) { 
			/* The angle increases with a certain acceleration that grows with the time since launch started.
			When the angle is close to its maximum, the character is released with a velocity given by that
			acceleration if it still rests on the catapult.*/
			if (launchAngle > maxLaunchAngle - 1f) {
				// The release happens once, while the root body is still kinematic. If the
				// character was inactive, this step only activates it and the release follows on
				// the next step.
				if (character.gameObject.activeSelf && character.allBodies [0].isKinematic) {
					character.transform.parent = null;
					foreach (Rigidbody r in character.allBodies) {
						r.isKinematic = false;
					}
					// Velocity is set after the bodies become non-kinematic. launchTime caps at
					// 700, so the speed is at most 70.
					character.allBodies [0].velocity = bucket.right * launchTime * 0.1f;
				}	
				// Set character as launched and activate it
				if (!character.launched) { 
					characterFake.SetActive (false);
					character.gameObject.SetActive (true);
					GlobalControl.camStatic.GetComponent<CameraControl> ().target = character.transform;
					// Recaches the new target's bodies.
					GlobalControl.camStatic.GetComponent<CameraControl> ().Initialize ();
					character.launched = true;
					GlobalControl.launchPos = character.transform.position.z; // Save position to be used as reference in distance counting
					GlobalControl.records [2]++;
				}
			} else {
				// Grows by 5000 per second, reaching the 700 cap in 0.14 s. The launch angle then
				// increases by launchTime degrees per second.
				launchTime = Mathf.Min (700f, launchTime + Time.fixedDeltaTime * 5000f);
			}
			launchAngle = Mathf.Min (maxLaunchAngle, launchAngle + Time.fixedDeltaTime * launchTime);
		} else { // If not launching, rotate and tilt catapult
			tiltAngle = Mathf.Clamp (tiltAngle + targetInput.y * Time.fixedDeltaTime * 20f, 0f, maxTilt);
			turnAngle = Mathf.Clamp (turnAngle + targetInput.x * Time.fixedDeltaTime * 20f, -maxTurn, maxTurn);
			// While aiming, the bucket follows the tilt, so the swing starts from the aim.
			launchAngle = tiltAngle;
		}
		// Apply rotations
		top.localRotation = Quaternion.LookRotation (
			new Vector3 (-Mathf.Sin (turnAngle * Mathf.Deg2Rad), Mathf.Cos (turnAngle * Mathf.Deg2Rad), 0f), 
			Vector3.back);
		// The bearings turn half as far as the top.
		bearings.localRotation = Quaternion.LookRotation (
			new Vector3 (-Mathf.Sin (turnAngle * 0.5f * Mathf.Deg2Rad), Mathf.Cos (turnAngle * 0.5f * Mathf.Deg2Rad), 0f), 
			Vector3.back);
		bucket.localRotation = Quaternion.LookRotation (
			new Vector3 (0f, -Mathf.Sin (launchAngle * Mathf.Deg2Rad), -Mathf.Cos (launchAngle * Mathf.Deg2Rad)), 
			Vector3.left);
	}

}
