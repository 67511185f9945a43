/*
 * Fades fadeMat to opaque white, loads the requested level, then fades back to clear. The object
 * survives level loads, so the coroutine keeps running, and fading marks the whole transition for
 * other scripts.
 */
using UnityEngine;
using System.Collections;

public class Fader : MonoBehaviour {
	
	Camera cam;
	public Material fadeMat;
	float alpha = 0f;
	[System.NonSerialized]public bool fading = false;
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		cam = GetComponent<Camera>();
		fadeMat.color = new Color(1f, 1f, 1f, 0f);
	}

	public void Fade(int targetLevel)
	{
		StartCoroutine(FadeTran(targetLevel));
	}

	IEnumerator FadeTran(int targetLevel)
	{
		fading = true;
		cam.enabled = true;
		alpha = 0f;

		while(alpha < 1f)
		{
			// At 5 per second each half lasts about 0.2 seconds. Alpha can overshoot either way,
			// so the final line resets it to zero.
			alpha += Time.deltaTime * 5f;

			fadeMat.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}

		Application.LoadLevel(targetLevel);
		
		while(alpha > 0f)
		{
			alpha -= Time.deltaTime * 5f;
			
			fadeMat.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}

		fadeMat.color = new Color(1f, 1f, 1f, 0f);

		cam.enabled = false;
		fading = false;
	}
}
