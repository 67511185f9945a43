/*
 * Moves this effect to the given point, then restarts both particle systems and the attached audio
 * source.
 */
using UnityEngine;

public class Explosion : MonoBehaviour 
{
	public ParticleSystem boomCircle;
	public ParticleSystem boomCloud;

	public void Explode(Vector3 pos)
	{
		transform.position = pos;
		boomCircle.Stop();
		boomCloud.Stop();
		boomCircle.Play();
		boomCloud.Play();
		GetComponent<AudioSource>().Play();
	}
}
