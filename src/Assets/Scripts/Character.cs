/*
 * Drives a physics ragdoll that is launched, steered and bounced. Start caches every child
 * rigidbody, records rest rotations and random wobble phases, stops self-collisions and detaches
 * effect objects. Update reads input, handles the jump, decays effect timers and picks emotion
 * weights, which SetEmotions eases into animator floats. FixedUpdate applies the continuous
 * forces: speed cap, side wall, steering, braking, and either jetpack lift with pose-holding
 * torques or speed-scaled wobble. Collision and trigger callbacks set velocities, timers and
 * materials for splats, hits, mud, trampolines, bombs and jetpack pickups, and the update loops
 * then read them.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour 
{
	Transform tr;
	[System.NonSerialized]
	public Rigidbody rb;
	/// <summary>
	/// Written each FixedUpdate from sphere overlaps. grounded drives ground friction and the main
	/// joint limit; canJump gates the jump button.
	/// </summary>
	bool grounded;
	bool canJump;

	public LayerMask groundMask;
	public Vector3 groundCheckOffset;
	public float groundCheckRadius;

	public Vector3 jumpCheckOffset;
	public float jumpCheckRadius;

	/// <summary>
	/// Recharges toward 1 at 0.02 per second of fixed time, so a full recharge after a jump takes
	/// 50 seconds. A jump needs exactly 1.
	/// </summary>
	[System.NonSerialized]
	public float jumpPower = 1;

	/// <summary>
	/// Refreshed from the axes each Update. FixedUpdate may clamp its x while the character is
	/// beyond xLimit.
	/// </summary>
	Vector2 targetInput = Vector2.zero;

	public float xLimit;

	public float horizontalSpeed;

	Vector3 flatVel;

	/// <summary>
	/// Seconds of jetpack left. Pickup sets it to 10, and the jetpack visuals scale with
	/// jetpackTime * 0.1.
	/// </summary>
	[System.NonSerialized]
	public float jetpackTime;
	/// <summary>
	/// Stays true after jetpackTime reaches zero, so the next hit still explodes and launches. Only
	/// that hit clears it.
	/// </summary>
	bool wasUsingJetpack;

	public float jetpackSpeed;

	public GameObject jetpack;
	Material jetpackMat;

	public Transform jetpackFireBone;
	public Material fireMat;

	/// <summary>
	/// 1 in the air, draining by one per second while grounded, and 0 once the run is done. It
	/// scales steering and sets the head's drag and mass.
	/// </summary>
	[System.NonSerialized]
	public float groundMoveForce = 1;

	public Color flameColor;
	public Color flameOffColor;

	Vector3 fireBoneRotPrev;

	public float maxVelocity;
	[System.NonSerialized]
	public float velMag;

	[System.NonSerialized]
	public bool splatted;
	[System.NonSerialized]public bool launched;

	[Header("Animation")]

	public Animator anim;
	public Transform rootTransform;

	public float upOffset;
	public float downOffset;

	[System.NonSerialized]
	public Rigidbody[] allBodies;

	public ConfigurableJoint mainJoint;
	/// <summary>
	/// Indexed like allBodies. Every loop starts at 1, so the first entry is never filled or read.
	/// </summary>
	Quaternion[] originalRotations;

	public Transform[] spines;
	float[] wobbleRates;
	float[] wobbleOffsets;

	public Transform head;
	Rigidbody headBody;

	public Material smokeMat;
	public Material mudMat;
	public Material burnMudMat;

	public SkinnedMeshRenderer mainRend;

	/// <summary>
	/// Either flag alone selects the mud or smoke material; both together select burnMudMat.
	/// </summary>
	bool mudded;
	bool burned;

	public Transform looker;

	Vector3 randLook = Vector3.zero;

	/// <summary>
	/// Picks the end expression when the run is done without holeFall: 0 disgust and
	/// disappointment, 1 annoyance, 2 happiness.
	/// </summary>
	[System.NonSerialized]
	public int endFeeling = 1;

	float nondescript;
	float happiness;
	float fear;
	float annoyance;
	float disappointment;
	float awe;
	float yell;
	float disgust;

	[Header("Particles")]


	public ParticleSystem sparks;
	public ParticleSystem smoke;
	/// <summary>
	/// Smoke and spark emission is smokeTime * 10, so setting 5 seconds starts at 50 per second and
	/// fades linearly to zero.
	/// </summary>
	float smokeTime;

	public ParticleSystem hitCircle;

	public ParticleSystem mudSplat;

	public ParticleSystem mudTrail;
	float mudTime;

	public ParticleSystem jetpackGet;

	public Transform bloodSplat;
	public ParticleSystem bloodParticles;
	public ParticleSystem bloodCircle;

	[Header("Audio")]

	public AudioSource jetpackSnd;

	public AudioSource hitSource;
	public AudioClip[] hitClips;

	public AudioSource jumpSnd;

	public AudioSource jetpackGetSnd;

	public AudioSource mudSnd;

	void Start()
	{
		tr = transform;
		rb = GetComponent<Rigidbody>();

		allBodies = GetComponentsInChildren<Rigidbody>();
		Collider[] allCols = GetComponentsInChildren<Collider>();
		CharacterJoint[] allJoints = GetComponentsInChildren<CharacterJoint>();

		originalRotations = new Quaternion[allBodies.Length];
		wobbleRates = new float[allBodies.Length];
		wobbleOffsets = new float[allBodies.Length];
		headBody = head.GetComponent<Rigidbody>();

		jetpackMat = jetpack.GetComponent<MeshRenderer>().sharedMaterial;

		// Seeds the previous flame direction so the first change LateUpdate sees is zero.
		fireBoneRotPrev = -jetpackFireBone.parent.right;

		// Unparented so the hit ring stays where a hit places it instead of following the body.
		hitCircle.transform.parent = null;

		mudSplat.transform.parent = null;

		// Each body after the first gets its rest local rotation, a wobble rate from 0.5 to 1.5
		// and a random phase over a full cycle.
		for(int i = 1; i < allBodies.Length; i++)
		{
			originalRotations[i] = allBodies[i].transform.localRotation;

			wobbleRates[i] = Random.Range(0.5f, 1.5f);
			wobbleOffsets[i] = Random.Range(0, 2 * Mathf.PI);
		}

		// Makes the root collider ignore the hierarchy's other colliders; starting at 1 skips the
		// first one found.
		for(int i = 1; i < allCols.Length; i++)
		{
			Physics.IgnoreCollision(GetComponent<Collider>(), allCols[i]);
		}

		// SoftJointLimit is a struct, so each limit is copied, given bounciness 0.5, then assigned
		// back.
		foreach(CharacterJoint joint in allJoints)
		{
			SoftJointLimit limit = joint.lowTwistLimit;
			limit.bounciness = 0.5f;
			joint.lowTwistLimit = limit;

			limit = joint.highTwistLimit;
			limit.bounciness = 0.5f;
			joint.highTwistLimit = limit;

			limit = joint.swing1Limit;
			limit.bounciness = 0.5f;
			joint.swing1Limit = limit;

			limit = joint.swing2Limit;
			limit.bounciness = 0.5f;
			joint.swing2Limit = limit;
		}

		StartCoroutine(SetRandLook());

		sparks.Clear();
		smoke.Clear();
		mudTrail.Clear();
	}

	void Update()
	{
		targetInput.Set(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

		smokeTime = Mathf.Max(0, smokeTime - Time.deltaTime);
		mudTime = Mathf.Max(0, mudTime - Time.deltaTime);

		// With jumpPower at 1, the jump is a velocity change of (0, 7.5, 7.5), and it empties the
		// charge.
		if(Input.GetButtonDown("Jump") && canJump && jumpPower == 1) 
		{
			rb.AddForce(new Vector3(0, 0.5f, 0.5f) * jumpPower * 15, ForceMode.VelocityChange);
			jumpPower = 0;

			jumpSnd.Play();
		}

		sparks.emissionRate = smokeTime * 10;
		smoke.emissionRate = smokeTime * 10;

		mudTrail.emissionRate = mudTime * 10;

		// Before launch, the gaze target sits at the head's local point (-2, 0, 0) plus the random
		// jitter.
		if(!launched)
		{
			fear = 0.8f;

			looker.position = Vector3.Lerp(looker.position, head.TransformPoint(Vector3.left * 2 + randLook), 50 * Time.deltaTime);
		}
		else
		{
			if(jetpackTime > 0)
			{
				happiness = 1;
				// Awe rises with forward speed; for example, a z velocity of 50 gives 0.5.
				awe = Mathf.Max(0, rb.velocity.z * 0.01f);
				fear = 0;
				yell = 0;
			}
			else if(GlobalControl.done)
			{
				if(GlobalControl.holeFall)
				{
					yell = 1;
					fear = 0.3f;
					happiness = 0;
					awe = 0;
					annoyance = 0;
					
					disgust = 0;
					disappointment = 0;
				}
				else
				{
					if(endFeeling == 0)
					{
						happiness = 0;
						fear = 0;
						awe = 0;
						yell = 0;

						annoyance = 0.2f;
						disgust = 0.5f;
						disappointment = 0.5f;
					}
					else if(endFeeling == 1)
					{
						happiness = 0.1f;
						fear = 0;
						awe = 0;
						yell = 0;
						
						annoyance = 0.7f;
						disappointment = 0;
						disgust = 0;
					}
					else if(endFeeling == 2)
					{
						happiness = 1;
						fear = 0;
						awe = 0.3f;
						yell = 0;
						
						annoyance = 0;
						disappointment = 0;
						disgust = 0;
					}
				}
			}
			else
			{
				// In free flight, fear and yell grow with fall speed (falling at 25 gives 0.5),
				// and awe grows with height above 10. The remaining weights keep their earlier
				// values.
				happiness = 0;
				fear = Mathf.Max(0, -rb.velocity.y * 0.02f);
				awe = Mathf.Max(0, (tr.position.y - 10) * 0.01f);
				yell = Mathf.Max(0, -rb.velocity.y * 0.02f);
			}

			// Once the run is done, the gaze drifts slowly to the static camera. During the run,
			// it tracks a point ten units below the body ten times faster.
			looker.position = (GlobalControl.done) ? Vector3.Lerp(looker.position, GlobalControl.camStatic.position + randLook, Time.deltaTime) : Vector3.Lerp(looker.position, tr.position + Vector3.down * 10 + randLook, Time.deltaTime * 10);

			if(!GlobalControl.done)
				GlobalControl.records[1] += Time.deltaTime * Time.timeScale;
		}

		// Nondescript fills whatever the strongest emotion leaves. Disappointment counts at half
		// weight, so disappointment 0.5 alone leaves 0.75.
		nondescript = 1 - Mathf.Max(new float[]{happiness, fear, disgust, annoyance, awe, yell, disappointment * 0.5f});

		SetEmotions();
	}

	void FixedUpdate()
	{
		grounded = Physics.CheckSphere(tr.position + groundCheckOffset, groundCheckRadius, groundMask);
		// Jumping uses its own sphere and is disabled once the run is done.
		canJump = Physics.CheckSphere(tr.position + jumpCheckOffset, jumpCheckRadius, groundMask) && !GlobalControl.done;
		
		jumpPower = Mathf.Min(1, jumpPower + Time.fixedDeltaTime * 0.02f);

		// While grounded, the drive drains from 1 to 0 over one second, so sideways control fades
		// after landing.
		groundMoveForce = (GlobalControl.done) ? 0 : ((grounded) ? Mathf.Max(0, groundMoveForce - Time.fixedDeltaTime) : 1);

		flatVel = new Vector3(0, rb.velocity.y, rb.velocity.z);

		jetpackTime = Mathf.Max(0, jetpackTime - Time.fixedDeltaTime);

		velMag = rb.velocity.magnitude;
		// Soft speed cap: an excess of 10 over maxVelocity decelerates at ten times the current
		// velocity.
		if(velMag > maxVelocity)
		{
			rb.AddForce(-rb.velocity * (velMag - maxVelocity), ForceMode.Acceleration);
		}

		// Beyond xLimit, the body is pushed back at 100 with damping of 10 times its sideways
		// speed. Input is also clamped so it cannot steer further out.
		if(Mathf.Abs(tr.position.x) > xLimit && !GlobalControl.done)
		{
			rb.AddForce(Vector3.right * (Mathf.Sign(tr.position.x) * -100f - rb.velocity.x * 10f), ForceMode.Acceleration);
			targetInput.Set(Mathf.Clamp(targetInput.x, (tr.position.x < 0) ? 0 : -1, (tr.position.x > 0) ? 0 : 1), targetInput.y);
		}

		// The steering gain is 10 with the jetpack. Otherwise it is 4 times a factor that scales
		// y-z speed below 10, so speed 5 gives gain 2 and a resting body cannot steer.
		float flatVelMult = 1;
		if(flatVel.sqrMagnitude < 100)
			flatVelMult = flatVel.magnitude * 0.1f;
		rb.AddForce(Vector3.right * (targetInput.x * horizontalSpeed * groundMoveForce - rb.velocity.x * 0.2f) * ((jetpackTime > 0) ? 10 : 4 * flatVelMult), ForceMode.Acceleration);

		// Backward z motion is cancelled at ten times its speed during the run. Otherwise, when
		// moving forward faster than 1 without a jetpack, negative vertical input brakes at up to
		// 20.
		if(rb.velocity.z < 0 && !GlobalControl.done)
		{
			rb.AddForce(Vector3.back * Mathf.Min(0, rb.velocity.z) * 10, ForceMode.Acceleration);
		}
		else if(rb.velocity.z > 1 && jetpackTime == 0)
		{
			rb.AddForce(Vector3.forward * Mathf.Min(targetInput.y, 0) * 20, ForceMode.Acceleration);
		}

		if(jetpackTime > 0)
		{
			// Cancels 90% of gravity. Positive vertical input pushes down at 40, and forward
			// thrust toward jetpackSpeed is capped at 50 and never pushes backward.
			rb.AddForce(-Physics.gravity * 0.9f, ForceMode.Acceleration);

			rb.AddForce(Vector3.down * targetInput.y * 40, ForceMode.Acceleration);
			rb.AddForce(Vector3.forward * Mathf.Clamp(jetpackSpeed - rb.velocity.z, 0, 50), ForceMode.Acceleration);

			// Non-spine bodies get torques built from dot products of their current axes in parent
			// space with their rest axes, which holds a stiff pose in flight.
			for(int i = 1; i < allBodies.Length; i++)
			{
				if(!allBodies[i].CompareTag("Spine"))
				{
					Transform body = allBodies[i].transform;

					Vector3 localForward = body.parent.InverseTransformDirection(body.forward);
					Vector3 localUp = body.parent.InverseTransformDirection(body.up);
					Vector3 localRight = body.parent.InverseTransformDirection(body.right);

					allBodies[i].AddRelativeTorque(new Vector3(Vector3.Dot(localForward, originalRotations[i] * Vector3.up) * Mathf.Sign(Vector3.Dot(localUp, originalRotations[i] * Vector3.up)),
															   Vector3.Dot(localRight, originalRotations[i] * Vector3.forward) * Mathf.Sign(Vector3.Dot(localForward, originalRotations[i] * Vector3.forward)),
															   Vector3.Dot(localUp, originalRotations[i] * Vector3.right) * Mathf.Sign(Vector3.Dot(localRight, originalRotations[i] * Vector3.right))) * 1000, ForceMode.Acceleration);
				}
			}

			// Spine bodies are torqued against fixed world directions instead of their rest pose,
			// with a gain twice as strong.
			foreach(Transform spine in spines)
			{
				spine.GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(Vector3.Dot(spine.forward, Vector3.left), Vector3.Dot(spine.right, Vector3.up), Vector3.Dot(spine.up, Vector3.back)) * 2000, ForceMode.Acceleration);
			}

			// Glow and flame tint fade with time left; 10 seconds is full and 5 is halfway.
			jetpackMat.SetColor("_EmissionColor", Color.Lerp(Color.black, Color.white * 4, jetpackTime * 0.1f));

			fireMat.SetVector("_DeformOffset", new Vector4(0, Time.time * 10 % 10, 0, 0));
			fireMat.SetColor("_TintColor", Color.Lerp(flameOffColor, flameColor, jetpackTime * 0.1f));

			// Volume eases toward the seconds left, capped at 0.7, so it drops only in the last
			// 0.7 seconds.
			jetpackSnd.volume = Mathf.Lerp(jetpackSnd.volume, Mathf.Min(0.7f, jetpackTime), Time.deltaTime * 10);
		}
		else
		{
			// Bodies with a Wobble component get sine and cosine torques at their own rate and
			// phase, reaching full strength at speed 100. The head joins only when fear exceeds
			// 0.1.
			float speedMult = 10;
			for(int i = 1; i < allBodies.Length; i++)
			{
				if(allBodies[i].GetComponent<Wobble>())
				{
					if(allBodies[i] != headBody || fear > 0.1f)
					{
						Wobble wobble = allBodies[i].GetComponent<Wobble>();
						allBodies[i].AddRelativeTorque(new Vector3(wobble.x * Mathf.Sin(Time.time *wobbleRates[i] * speedMult + wobbleOffsets[i]),
																   wobble.y * Mathf.Cos(Time.time *wobbleRates[i] * speedMult + wobbleOffsets[i]),
																   wobble.z * Mathf.Sin(Time.time *wobbleRates[i] * speedMult + wobbleOffsets[i])) * 4000 * Mathf.Clamp01(velMag * 0.01f), ForceMode.Acceleration);
					}
				}
			}

			fireMat.SetColor("_TintColor", Color.Lerp(fireMat.GetColor("_TintColor"), Color.black, Time.deltaTime * 20));

			if(launched)
			{
				jetpackSnd.Stop();
				jetpackSnd.volume = 0;
			}
		}

		// The main joint's linear limit eases toward 1 on the ground and 0 in the air.
		SoftJointLimit linLim = mainJoint.linearLimit;
		linLim.limit = Mathf.Lerp(linLim.limit, (grounded) ? 1 : 0, Time.fixedDeltaTime * 10);
		mainJoint.linearLimit = linLim;

		// After landing, groundMoveForce 0 gives the head drag 50 and mass 0.1; in the air, the
		// floors of 0.05 and 0.01 apply.
		headBody.angularDrag = Mathf.Max(0.05f, (1 - groundMoveForce) * 50);
		headBody.mass = Mathf.Max(0.01f, (1 - groundMoveForce) * 0.1f);

		// For 10 seconds after the run ends, the head is torqued unless it faces both forward and
		// down by a dot of at least 0.5.
		if(GlobalControl.done && GlobalControl.doneTime < 10)
		{
			if(Vector3.Dot(head.forward, Vector3.forward) < 0.5f || Vector3.Dot(head.forward, Vector3.down) < 0.5f)
			{
				headBody.AddRelativeTorque(new Vector3(Vector3.Dot(head.forward, Vector3.right), Vector3.Dot(head.forward, Vector3.up), Vector3.Dot(head.up, Vector3.up)) * 200, ForceMode.Acceleration);
			}
		}
	}

	void LateUpdate()
	{
		if(jetpackTime > 0)
		{
			// The flame leans against the parent's change in direction since the last frame. A
			// larger change blends more toward the parent's rotation, and the result is smoothed.
			jetpackFireBone.rotation = Quaternion.Lerp(jetpackFireBone.rotation, Quaternion.Lerp(Quaternion.LookRotation(Vector3.right + (-jetpackFireBone.parent.right - fireBoneRotPrev) * 2, Vector3.down - (-jetpackFireBone.parent.right - fireBoneRotPrev) * 2), jetpackFireBone.parent.rotation, (-jetpackFireBone.parent.right - fireBoneRotPrev).magnitude * 5), Time.deltaTime * 5);

			fireBoneRotPrev = -jetpackFireBone.parent.right;
		}
	}

	void OnCollisionEnter(Collision col)
	{
		// A splat needs a contact normal within about 37 degrees of back, a relative z velocity
		// below -150, and a contact within 0.5 of the body in x-y.
		if(Vector3.Dot(col.contacts[0].normal, Vector3.back) > 0.8f && col.relativeVelocity.z < -150 && Vector3.Distance(new Vector3(tr.position.x, tr.position.y, 0), new Vector3(col.contacts[0].point.x, col.contacts[0].point.y, 0)) < 0.5f)
		{
			splatted = true;

			if(jetpackTime > 0 || wasUsingJetpack)
				GlobalControl.jetpackExplosion.Explode(tr.position);

			// Blood effects are unparented so they stay at the impact point.
			bloodSplat.gameObject.SetActive(true);
			bloodSplat.parent = null;
			bloodSplat.rotation = Quaternion.identity;
			bloodParticles.transform.parent = null;
			bloodParticles.transform.rotation = Quaternion.LookRotation(Vector3.back, Vector3.down);
			bloodParticles.Play();
			bloodCircle.transform.parent = null;
			bloodCircle.Play();
			bloodCircle.GetComponent<AudioSource>().Play();
		}
		else if(Mathf.Abs(col.relativeVelocity.y) > 1)
		{
			if(!GlobalControl.holeFall)
			{
				if(Mathf.Abs(col.relativeVelocity.y) > 40)
				{
					anim.SetTrigger("Hard Hit");
					anim.SetFloat("Hard Hit Index", Random.Range(0f, 2f));
				}
				else
				{
					anim.SetTrigger("Hit");
					anim.SetFloat("Hit Index", Random.Range(0f, 2f));
				}

				// The volume scale is the vertical impact speed, capped at 10.
				hitSource.PlayOneShot(hitClips[Random.Range(0, hitClips.Length)], Mathf.Min(Mathf.Abs(col.relativeVelocity.y), 10));
				hitSource.pitch = Random.Range(0.9f, 1.1f);
			}

			if(jetpackTime > 0 || wasUsingJetpack)
			{
				jetpackTime = 0;
				wasUsingJetpack = false;
				jetpack.SetActive(false);
				jetpackSnd.Stop();

				// Input y of -1 adds 30 upward, +1 adds 30 forward, and 0 adds 15 to each, on top
				// of the absolute current speeds.
				rb.velocity = new Vector3(rb.velocity.x, Mathf.Abs(rb.velocity.y) + 30 * (1 - (targetInput.y + 1) * 0.5f), Mathf.Abs(rb.velocity.z) + 30 * (targetInput.y + 1) * 0.5f);

				GlobalControl.jetpackExplosion.Explode(tr.position);

				smokeTime = 5;

				mainRend.sharedMaterial = (mudded) ? burnMudMat : smokeMat;
				burned = true;

				anim.SetTrigger("Hard Hit");
				anim.SetFloat("Hard Hit Index", Random.Range(0f, 2f));
			}
			else
			{
				// Mud cuts the bounce to a third.
				float hitStrength = 0.3f;
				if(col.contacts[0].otherCollider.GetComponent<Mud>())
				{
					hitStrength = 0.1f;
					mudSnd.Play();
				}

				// Input y blends the bounce direction from mostly up at -1 to mostly forward at
				// +1, and its size from the impact's z speed to its y speed. Input magnitude
				// scales it from 0.7 to 2, and vertical impacts under 5 are scaled down linearly.
				Vector3 jumpVec = Vector3.Lerp(new Vector3(0, 0.9f, 0.1f), new Vector3(0, 0.2f, 0.8f), (targetInput.y + 1) * 0.5f) * hitStrength;
				rb.AddForce(jumpVec * Mathf.Lerp(Mathf.Abs(col.relativeVelocity.z), Mathf.Abs(col.relativeVelocity.y), (targetInput.y + 1) * 0.5f) * Mathf.Clamp(Mathf.Abs(targetInput.y) * 2, 0.7f, 2) * Mathf.Clamp01(Mathf.Abs(col.relativeVelocity.y * 0.2f)), ForceMode.VelocityChange);

				if(!GlobalControl.holeFall)
				{
					hitCircle.transform.position = col.contacts[0].point + Vector3.up * 0.1f;
					// The ring's size is half the vertical impact speed, capped at 15.
					hitCircle.startSize = Mathf.Min(15, Mathf.Abs(col.relativeVelocity.y * 0.5f));
					hitCircle.Play();
				}
			}

			if(col.contacts[0].otherCollider.GetComponent<Mud>())
			{
				if(Mathf.Abs(col.relativeVelocity.y) > 1 || rb.velocity.z > 5)
				{
					mainRend.sharedMaterial = (burned) ? burnMudMat : mudMat;
					mudded = true;
					mudTime = 5;

					mudSplat.transform.position = col.contacts[0].point + Vector3.up * 0.1f;
					mudSplat.Play();
				}
			}
		}
	}

	void OnCollisionStay(Collision col)
	{
		// Mud drags the body on every contact frame at five times its velocity.
		if(col.contacts[0].otherCollider.GetComponent<Mud>())
			rb.AddForce(-rb.velocity * 5, ForceMode.Acceleration);
	}

	void OnTriggerEnter(Collider trig)
	{
		if(trig.GetComponent<Trampoline>())
		{
			Trampoline trampoline = trig.GetComponent<Trampoline>();
			rb.AddForce(Vector3.forward * 10 * trampoline.bounceForce, ForceMode.VelocityChange);

			// Vertical speed becomes at least 10, times bounceForce.
			rb.velocity = new Vector3(rb.velocity.x, Mathf.Max(10, Mathf.Abs(rb.velocity.y)) * trampoline.bounceForce, rb.velocity.z);

			jumpSnd.Play();
		}
		else if(trig.GetComponent<Bomb>())
		{
			Bomb bomb = trig.GetComponent<Bomb>();

			// The bomb-to-body direction along z, clamped to 0.3–0.9, splits explosionForce. A
			// bomb directly behind gives 0.9 of it forward and 0.1 up.
			float dotProduct = Mathf.Clamp(Vector3.Dot(Vector3.forward, (tr.position - trig.transform.position).normalized), 0.3f, 0.9f);
			rb.velocity = new Vector3(rb.velocity.x, Mathf.Abs(rb.velocity.y) + bomb.explosionForce * (1 - dotProduct), Mathf.Abs(rb.velocity.z) + bomb.explosionForce * dotProduct);

			bomb.Explode();

			smokeTime = 5;

			mainRend.sharedMaterial = (mudded) ? burnMudMat : smokeMat;
			burned = true;

			anim.SetTrigger("Hard Hit");
			anim.SetFloat("Hard Hit Index", Random.Range(0f, 2f));
		}
		else if(trig.GetComponent<Jetpack>())
		{
			trig.GetComponent<Jetpack>().GiveJetpack();
			jetpack.SetActive(true);
			jetpackSnd.Play();

			jetpackTime = 10;
			wasUsingJetpack = true;

			rb.velocity = new Vector3(rb.velocity.x, Mathf.Max(10, rb.velocity.y), rb.velocity.z);

			jetpackGet.Play();
			jetpackGetSnd.Play();
		}
	}

	void SetEmotions()
	{
		SetSmoothEmote("Nondescript", Mathf.Clamp01(nondescript));
		SetSmoothEmote("Happiness", Mathf.Clamp01(happiness));
		SetSmoothEmote("Fear", Mathf.Clamp01(fear));
		SetSmoothEmote("Disgust", Mathf.Clamp01(disgust));
		SetSmoothEmote("Annoyance", Mathf.Clamp01(annoyance));
		SetSmoothEmote("Awe", Mathf.Clamp01(awe));
		SetSmoothEmote("Yell", Mathf.Clamp01(yell));
		SetSmoothEmote("Disappointment", Mathf.Clamp01(disappointment));

		SetSmoothEmote("Idle Hand", Mathf.Clamp01(nondescript));
		// Fear counts double for the fist, so fear 0.5 alone gives a full fist.
		SetSmoothEmote("Fist", Mathf.Clamp01(Mathf.Max(new float[]{fear * 2, disgust, disappointment, annoyance})));
		SetSmoothEmote("Thumbs Up", Mathf.Clamp01(happiness));
		SetSmoothEmote("Wiggle", Mathf.Clamp01(Mathf.Max(yell, awe)));
	}

	void SetSmoothEmote(string emote, float value)
	{
		// Each parameter moves deltaTime * 10 of the way per frame, about a sixth at 60 fps.
		anim.SetFloat(emote, Mathf.Lerp(anim.GetFloat(emote), value, Time.deltaTime * 10));
	}

	IEnumerator SetRandLook()
	{
		// Picks new jitter inside a unit cube, waits 0.01 to 1 second, then restarts itself, so
		// the jitter keeps changing.
		randLook = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

		yield return new WaitForSeconds(Random.Range(0.01f, 1));

		StartCoroutine(SetRandLook());
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position + groundCheckOffset, groundCheckRadius);

		Gizmos.DrawWireSphere(transform.position + jumpCheckOffset, jumpCheckRadius);
	}
}
