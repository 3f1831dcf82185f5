/*
 * A decal on the car. materialnew is the material that shows it; CarController.SetDecal puts the
 * chosen decal texture into it and shows or hides the decal's object.
 */
using UnityEngine;

public class Decal : MonoBehaviour
{
	public Material materialnew;
}
