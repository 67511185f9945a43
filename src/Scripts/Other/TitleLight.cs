using UnityEngine;

public class TitleLight : MonoBehaviour
{
    public Transform rotLight;

    void Update() //Rotate point light to lazily light up all parts of the title.
    {
        // The angular speed swings between +45 and -45 degrees per second over about 12.6 s, so
        // the light sways rather than circling.
        rotLight.RotateAround(transform.position, Vector3.up, Mathf.Sin(Time.time * .5f) * 45 * Time.deltaTime);
    }
}
