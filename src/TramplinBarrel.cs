/*
 * While is_anim is set, turns plane about its local x axis at anim_speed degrees per second for as
 * long as its euler x stays above 300 - max_angle (280 for 20), then disables itself.
 */
using UnityEngine;

public class TramplinBarrel : MonoBehaviour
{
	public Transform plane;
	public bool is_anim;
	public GameObject barrel;
	public int anim_speed = 80;
	public int max_angle = 20;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (is_anim)
		{
			if (plane.localRotation.eulerAngles.x > 300 - max_angle)
			{
				plane.Rotate(-Vector3.right*anim_speed*Time.deltaTime);
			}
			else enabled = false;
		}
	}
}
