/*
 * Slides a tutorial arrow back and forth along its own left direction, up to 0.7 units from its
 * starting local position in the parent's space. It uses real time, so it keeps moving while the
 * time scale is 0. At a rate of 1.2, one trip out and back takes about 1.17 s.
 */
using UnityEngine;

public class TutorialArrowAnim : MonoBehaviour 
{
	Transform trans_root;
	Transform trans;
	Vector3 start_local_pos;
	float timer;
	float delta_move = 0.7f;

	void Awake () 
	{	
		trans = transform;
		trans_root = trans.parent;
		start_local_pos = trans.localPosition;
	}

	void OnEnable () 
	{	
		// Recording the enable time makes each showing start at the rest position.
		timer = Time.realtimeSinceStartup;
		SetPos ();
	}
	

	void Update()
	{
		SetPos();
	}

	void SetPos()
	{
		if (trans != null)
		{
			Vector3 globale_pos = trans_root.TransformPoint (start_local_pos);
			globale_pos += trans.right*-Mathf.PingPong((Time.realtimeSinceStartup-timer)*1.2f,delta_move);
			trans.position = globale_pos;
		}
	}
}
