/*
 * Fades a logo in while scaling it up by 5%, then fades it out, timed from Menu.show_logos_time.
 */
using UnityEngine;

public class LogoAnimator : MonoBehaviour
{
	private Transform trans;
	private float curTime;
	private Vector3 start_scale;
	private Color normal_color;
	private Color transp_color = Color.white;
	Renderer ren;
	//=====================================================
	void Start () 
	{
		ren = GetComponent<Renderer>();
		transp_color.a = 0;
		normal_color = ren.material.color;
		ren.material.color = transp_color;
		trans = transform;
		start_scale = trans.localScale;
	}
	
	//=====================================================
	void Update () 
	{
		// With a show time of 2.6 s, growth lasts 2 s; the fade-in finishes after 0.5 s, and the
		// fade-out reaches transparent about 0.4 s after growth ends.
		float max_time = Menu.show_logos_time/1.3f;
		if (curTime < max_time) {
			trans.localScale = Vector3.Lerp(start_scale,start_scale*1.05f, curTime/max_time);
			ren.material.color = Color.Lerp(transp_color,normal_color, curTime*2);
		} else {
			float anim_time = (curTime-max_time)/(Menu.show_logos_time-max_time);
			ren.material.color = Color.Lerp(normal_color,transp_color, anim_time*1.5f);
		}
		curTime += Time.deltaTime;
	}
}
