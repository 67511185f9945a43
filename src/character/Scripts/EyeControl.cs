/*
 * Animates cartoon eyes through material texture offsets. Update slides both eyelids by the larger
 * of the blink and forced-close amounts, and shifts each eye's detail texture by the direction
 * from that eye to lookObj, or lookPoint, in head space. Blink runs only in play mode, because the
 * component also executes in the editor.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class EyeControl : MonoBehaviour 
{
	public Transform headBone;
	public Vector3 eyeR;
	public Vector3 eyeL;

	public Material eyeRMat;
	public Material eyeLMat;
	public Material eyelidRMat;
	public Material eyelidLMat;

	[Range(0,1)]
	public float eyeForceClose;
	float eyeClose;

	public Transform lookObj;
	public Vector3 lookPoint;

	Vector3 lookDirR;
	Vector3 lookDirL;

	Vector2 eyelidOffset = Vector2.zero;

	void Start () 
	{
		if(Application.isPlaying)
			StartCoroutine(Blink());
	}

	void Update () 
	{
		eyelidOffset.Set(0, Mathf.Max(eyeClose, eyeForceClose) - 0.5f);

		eyelidRMat.SetTextureOffset("_MainTex", eyelidOffset);
		eyelidLMat.SetTextureOffset("_MainTex", eyelidOffset);

		if(lookObj)
		{
			lookPoint = lookObj.position;
		}

		lookDirR = headBone.InverseTransformDirection(lookPoint - headBone.TransformPoint(eyeR)).normalized;
		lookDirL = headBone.InverseTransformDirection(lookPoint - headBone.TransformPoint(eyeL)).normalized;

		eyeRMat.SetTextureOffset("_DetailAlbedoMap", new Vector2(Mathf.Clamp(-lookDirR.y * 0.4f - 0.1f,-0.4f,0.5f), Mathf.Clamp(lookDirR.x * 0.4f + 0.2f,-0.4f,0.5f)));
		eyeLMat.SetTextureOffset("_DetailAlbedoMap", new Vector2(Mathf.Clamp(-lookDirL.y * 0.4f + 0.1f,-0.4f,0.5f), Mathf.Clamp(lookDirL.x * 0.4f + 0.2f,-0.4f,0.5f)));
	}

	IEnumerator Blink()
	{
		float blinkTime = 1;

		while(blinkTime > 0)
		{
			// blinkTime falls from 1 to 0 in an eighth of a second. eyeClose peaks at 1 at the
			// midpoint and returns to 0, then the coroutine waits 0.5 to 5 seconds before
			// restarting.
			blinkTime = Mathf.Max(0, blinkTime - Time.deltaTime * 8);

			eyeClose = 1 - Mathf.Abs(blinkTime - 0.5f) * 2;

			yield return null;
		}

		yield return new WaitForSeconds(Random.Range(0.5f, 5));

		StartCoroutine(Blink());
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(headBone.TransformPoint(eyeR), 0.1f);
		Gizmos.DrawWireSphere(headBone.TransformPoint(eyeL), 0.1f);
	}
}
