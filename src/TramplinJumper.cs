/*
 * Activate destroys the bombs, then gives the platform a 100 kg interpolated Rigidbody and
 * launches it upward with an impulse of 500.
 */
using UnityEngine;

public class TramplinJumper : MonoBehaviour
{
	public GameObject platform;
	public Transform expl_pivot_1, expl_pivot_2;
	public GameObject[] bombs;

	public void Activate ()
	{
		for (int i=0; i<bombs.Length; i++)
		{
			GameObject.Destroy(bombs[i]);
		}

		Rigidbody rb = platform.AddComponent<Rigidbody>();
		rb.mass = 100;
		rb.interpolation = RigidbodyInterpolation.Interpolate;
		rb.AddForce(Vector3.up*500, ForceMode.Impulse);
	}
}
