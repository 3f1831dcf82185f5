/*
 * Destroys its game object once every child transform is gone.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {
	void Update ()
	{
		if (transform.childCount == 0)
			Destroy(gameObject);
	}
}
