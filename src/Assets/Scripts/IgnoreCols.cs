/*
 * At start, turns off collisions between this object's collider and each listed one.
 */
using UnityEngine;

public class IgnoreCols : MonoBehaviour {

	public Collider[] ignoringCols;

	void Start () {
		foreach(Collider col in ignoringCols)
		{
			Physics.IgnoreCollision (GetComponent<Collider>(), col);
		}
	}
}
