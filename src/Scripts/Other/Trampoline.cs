/*
 * Adds a single public bounce force value to Item, with no logic here.
 */
using UnityEngine;

public class Trampoline : Item
{
    public float bounceForce;
}
