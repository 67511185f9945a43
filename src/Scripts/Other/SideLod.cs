using UnityEngine;

public class SideLod : MonoBehaviour
{
    //This script handles LOD for each one of the road sides. It's done this way so that the player's
    //camera isn't layered on top of the road sides instead of staying behind them when making it switch automatically.

    Transform tr;

    MeshRenderer rend, lod;

    void Start()
    {
        tr = transform; //Cache component.

        rend = GetComponent<MeshRenderer>();
        // The first child must carry a MeshRenderer.
        lod = transform.GetChild(0).GetComponent<MeshRenderer>(); //Get mesh renderer of LOD child.
    }

    void Update()
    {
        //If within distance to camera and behind player switch to high mesh, else to low mesh.
        //Distance is still slightly off depending where player is on the road as well as the movement of the camera due to map turns.
        if ((tr.position - GlobalControl.camStatic.position).sqrMagnitude < GlobalControl.sideLodDistStatic * QualitySettings.lodBias && GlobalControl.camStatic.position.z-tr.position.z<40)
        {
            rend.enabled = true;
            lod.enabled = false;
        }
		else
		{
		    rend.enabled = false;
		    lod.enabled = true;
        }
    }
}
