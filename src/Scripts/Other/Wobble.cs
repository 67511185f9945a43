/*
 * Component holding three public floats x, y and z, editable in the Inspector, with no behaviour.
 */
using UnityEngine;

public class Wobble : MonoBehaviour
{
    public float x, y, z;
}
