/*
 * On becoming visible, enables the animator and collider and starts IDLE at a random normalized
 * time up to 0.75.
 */
using UnityEngine;

public class TheBatOnVisible : MonoBehaviour 
{
	public Animator anim;
	public BoxCollider col;

	void OnBecameVisible()
	{
		anim.enabled=true;
		col.enabled=true;
		anim.Play("IDLE",-1,Random.Range(0,0.75f));
	}
}
