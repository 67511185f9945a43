using System.Collections;
using UnityEngine;

public class Starter : MonoBehaviour //Font takes a while to load, so this script delays the changing of the scene on WebGL.
{
    void Start()
    {
        StartCoroutine(StartActual());
    }

    IEnumerator StartActual()
    {
        yield return new WaitForSeconds(2);
        // This needs an object named "Fader" with a Fader component.
        GameObject.Find("Fader").GetComponent<Fader>().Fade(1);
    }
}
