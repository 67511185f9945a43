using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraControl : MonoBehaviour
{
	private Transform tr;
	private Rigidbody targetBody;
	private Camera cam;
	private float initialFov;
	private Vector3 offsetDir = new Vector3(0f, 0.5f, -0.5f);
	private float fovSpeed = 10f;
	private Vector3 lookTemp = Vector3.zero;
	private Vector3 lookOffset = Vector3.zero;

	// Camera Follow
	public Transform target; // Character we're tracking
	private Character charScript;

	private float dist;
	public float camAngleMin;   // Furthest camera will go towards horizon (degrees)
	public float camAngleMax;   // Closest camera will go towards horizon (degrees)
	public float camAngleOffset;
	private float dirCircle;    // Angular position relative to target, in spherical coordinates, where radius is dist
	private Vector3 targetPos = Vector3.zero;
	private float targetFov;

	private VignetteAndChromaticAberration vignette;
	private BloomOptimized bloom;

	public ParticleSystem clouds;
	private Transform cloudTr;

	private Vector3 initialPos;
	private Quaternion initialRot;


	private void Start()
	{
		tr = transform;
		cam = GetComponent<Camera> ();
		initialFov = GlobalControl.fov;
		targetFov = initialFov;
		cloudTr = clouds.transform;
		initialPos = tr.position;
		initialRot = tr.rotation;

		vignette = GetComponent<VignetteAndChromaticAberration> ();
		bloom = GetComponent<BloomOptimized> ();

		// Initialize must run before the first FixedUpdate, which reads targetBody and charScript.
		// The target needs both a Rigidbody and a Character.
		Initialize ();
		clouds.Clear ();
	}

	private void FixedUpdate()
	{
		bloom.enabled = GlobalControl.screenEffects;
		// Read every step so that FOV setting changes apply mid-run.
		initialFov = GlobalControl.fov;

		// Get target velocity direction along y and z axes
		Vector2 dirTarget = new Vector2(targetBody.velocity.y, targetBody.velocity.z).normalized;

		if (GlobalControl.done)
			lookTemp.Set (0f, 0f, 0f);
		else
			lookTemp.Set(Input.GetAxis("Camera X"), Input.GetAxis("Camera Y"), 0f);
		
		// Normalized times magnitude gives back lookTemp itself, so this eases toward half the
		// stick input. With no input it decays to zero.
		lookOffset = Vector3.Lerp (lookOffset, lookTemp.normalized * lookTemp.magnitude * 0.5f, 5f * Time.fixedDeltaTime); 

		// While character is still on the catapult:
		if (!charScript.launched)
		{
			dirCircle = 170;
		}

		// On death due to hitting a wall:
		else if (GlobalControl.splatDeath)
		{
			dirCircle = 170;  // Orbits very low, so its mostly look from side
			targetFov = initialFov - 20f;  // Zoom in
			fovSpeed = 0.2f;  // Slow zoom in
		}

		// On death due to falling off the road:
		else if (GlobalControl.holeFall) {
			// During a hole fall the aim point stops following the body. It keeps its last x and z
			// and drifts up to height 20.
			dirCircle = Mathf.Lerp (dirCircle, 120f, 5f*Time.fixedDeltaTime);  // Slowly go to top
			targetFov = initialFov + 20f;  // Zoom out
			fovSpeed = 0.2f;  // Slow zoom out
		}

		// While character is moving
		else if (targetBody.velocity.sqrMagnitude > 10f)
		{			
			// Clouds spawn 50 units ahead along the velocity and face back at the target.
			cloudTr.position = target.position + targetBody.velocity.normalized * 50f;
			cloudTr.rotation = Quaternion.LookRotation((target.position - cloudTr.position).normalized, Vector3.up);
			
			// dirCircle (angular position) is calculated from the target velocity direction (dirTarget).
			// While min and max camAngle clamps dirCircle, and camAngleOffset lets it be adjusted.
			// camAngleMin rises whenever the target is close to the ground (y<40), by an amount set by its velocity.
			if (charScript.jetpackTime > 0f) {
				// Example for the clamp's lower bound below: it adds Max(0, 40 - y) degrees,
				// scaled by z speed / 10. At y = 10 and z speed 5 that is 30 * 0.5 = 15 degrees;
				// at y = 40 or higher it adds nothing.
				dirCircle = 160f;
			}
			else
				dirCircle = Mathf.Lerp(dirCircle, 180f + Mathf.Clamp(Mathf.Atan2(dirTarget.x, dirTarget.y)*Mathf.Rad2Deg - camAngleOffset, (camAngleMin + Mathf.Max(0f, (20f - target.position.y)+20f) * Mathf.Clamp01(targetBody.velocity.z * 0.1f)), camAngleMax), 10f*Time.fixedDeltaTime);
			

			// Zoom out and blur when body velocity is high enough
			if (targetBody.velocity.z > 150f) {
				targetFov = initialFov + 20f;
				fovSpeed = 2f;
				if (GlobalControl.screenEffects)
					vignette.enabled = true;
			} else {
				targetFov = initialFov;
				fovSpeed = 2f;
				vignette.enabled = false;
			}
		}

		if (GlobalControl.done) {
			vignette.enabled = false;
			clouds.emissionRate = 0f;
		}
		else
			clouds.emissionRate = targetBody.velocity.magnitude * 0.1f;
		
		// Lerps dir vector to a complete new one, dir is mostly defined by angular position
		// The y component of dir is defined by the sinus of dirCircle
		// The x component of dir is defined by the inverse of target velocity, for a sideways look

		// The z component of dir is defined by the cosinus of dirCircle modified by the z velocity of the target, for a front/back look
		// The "Mathf.Max(1f, ...)" means that it only adjusts back from z=1, never front, to avoid it spinning all the way back
		offsetDir = Vector3.Lerp(offsetDir, new Vector3(Mathf.Clamp(-targetBody.velocity.x*0.02f, -1f, 1f)*0.05f, Mathf.Sin(dirCircle*Mathf.Deg2Rad), Mathf.Cos(dirCircle*Mathf.Deg2Rad) * Mathf.Max(1f, Mathf.Abs(targetBody.velocity.z*0.01f))).normalized, 10f*Time.fixedDeltaTime);
		


		// Position camera with a distance from target given by the speed of the target up to a maximum determined by a clamp
		if (charScript.jetpackTime > 0f) {
			// Outside the jetpack, the distance grows with speed inside 7..10. It reaches the 10
			// cap from a speed of about 52.6.
			dist = Mathf.Lerp (dist, 7f, 10f * Time.fixedDeltaTime);
		}
		else
			dist = Mathf.Lerp (dist, Mathf.Clamp (targetBody.velocity.magnitude * 0.19f, 7f, 10f), 10f * Time.fixedDeltaTime);

		// The pos vector is where the camera will aim towards, and it's set by the target position, and camera direction.
		// The y component is based on the cosinus of the dirCircle
		// The z component is based on the sinus of the dirCircle
		// The dot product between the camera direction and a vector point forward to remove a delay when the camera has to face forwards again
		if (!GlobalControl.holeFall)
		targetPos = target.position + offsetDir * dist + new Vector3 (0f, -Mathf.Cos (dirCircle*Mathf.Deg2Rad) * 0.7f, Mathf.Clamp (Mathf.Sin (dirCircle * Mathf.Deg2Rad), -0.5f, 0.8f) - Vector3.Dot (tr.forward, Vector3.forward)) * dist * 0.3f;
		else
			targetPos = Vector3.Lerp (targetPos, new Vector3 (targetPos.x, 20f, targetPos.z), Time.fixedDeltaTime*0.2f);

		// While the menu is on the camera does not move. At a 0.02 s step the x factor is 2, which
		// Lerp clamps to 1, so x snaps. z snaps as well at 1.0. Only y eases, at 0.2 per step.
		if (!GlobalControl.menuOn)
		{
		// Lerp position (faster along x and z than y to avoid lagging, and limiting height)
		tr.position = new Vector3(Mathf.Lerp(tr.position.x, targetPos.x, Time.fixedDeltaTime * 100f), Mathf.Lerp(tr.position.y, Mathf.Max(1f, targetPos.y), Time.fixedDeltaTime * 10f), Mathf.Lerp(tr.position.z, targetPos.z, Time.fixedDeltaTime * 50f));

		// After a finish that is not a death, the camera turns slowly toward the head.
		if (GlobalControl.done && !GlobalControl.holeFall && !GlobalControl.splatDeath)
			tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.LookRotation((charScript.head.position - tr.position).normalized, Vector3.up), Time.fixedDeltaTime * 0.2f);
		else if (GlobalControl.startTime > 0f) { // When the game starts...
				// The blend factor is 1 - startTime, clamped to 0..1 by Lerp. A startTime of 1 or
				// more keeps the initial pose, and 0.25 lands three quarters of the way.
				tr.rotation = Quaternion.Lerp (initialRot, Quaternion.LookRotation (-offsetDir + lookOffset, Vector3.up), 1f - GlobalControl.startTime); // Start looking at the side of the character...
				tr.position = Vector3.Lerp (initialPos, targetPos, 1f - GlobalControl.startTime); // and then slowly get behind it
			} else
				tr.rotation = Quaternion.LookRotation (-offsetDir + lookOffset, Vector3.up);

			cam.fieldOfView = GlobalControl.fovEffects ? Mathf.Lerp (cam.fieldOfView, targetFov, Time.fixedDeltaTime * fovSpeed) : initialFov;
		} else {
			cam.fieldOfView = initialFov;
			// Keeps targetFov in line so that leaving the menu causes no zoom jump.
			targetFov = cam.fieldOfView;
		}
	}

	public void Initialize()
	{
		// These are cached, so Initialize has to be called again whenever target changes, as the
		// catapult does on launch.
		targetBody = target.GetComponent<Rigidbody>();
		charScript = target.GetComponent<Character>();
	}

}
