/*
 * Serializable button data; SetScale saves the transform's current scale and does nothing without
 * a transform.
 */
using UnityEngine;

[System.Serializable]
public class Button
{
	public Collider col;
	public	Transform trans;
	public	Vector3 start_scale;
	public bool is_tap;

	public void SetScale() 
	{
		if (this.trans != null) {
			start_scale = trans.localScale;
		}
	}

}
