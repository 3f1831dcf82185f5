/*
 * Label of a coin or fuel count. Callers write the count into tm and call Anim() to pulse the
 * label, which shows that the count changed. Anim(value) is for the decrease labels: it shows
 * "-value", lifts it while it fades out, and then hides the label.
 */
using UnityEngine;

public class CoinsGUI : MonoBehaviour
{
	public TextMesh tm;
	public float anim_time = 0.5f;
	public float scale_factor = 1.3f;
	public float lift_distance = 0.5f;

	private bool is_init;
	private bool is_animating;
	private bool is_decrease;
	private float start_time;
	private Transform trans;
	private Vector3 start_scale;
	private Vector3 start_pos;
	private Color start_color;

	void Init()
	{
		if (is_init)
			return;
		trans = transform;
		start_scale = trans.localScale;
		start_pos = trans.localPosition;
		start_color = tm.color;
		is_init = true;
	}

	public void Anim()
	{
		Init();
		ResetView();
		is_decrease = false;
		start_time = Time.realtimeSinceStartup;
		is_animating = true;
	}

	public void Anim(int value)
	{
		Init();
		ResetView();
		tm.text = "-" + value;
		gameObject.SetActive(true);
		is_decrease = true;
		start_time = Time.realtimeSinceStartup;
		is_animating = true;
	}

	void Update()
	{
		if (!is_animating)
			return;

		// Real time, so the label also animates while the game is paused.
		float progress = (Time.realtimeSinceStartup - start_time) / anim_time;
		if (progress >= 1f)
		{
			is_animating = false;
			ResetView();
			if (is_decrease)
				gameObject.SetActive(false);
			return;
		}

		if (is_decrease)
		{
			trans.localPosition = start_pos + Vector3.up * lift_distance * progress;
			Color color = start_color;
			color.a = start_color.a * (1f - progress);
			tm.color = color;
		}
		else
		{
			trans.localScale = Vector3.Lerp(start_scale * scale_factor, start_scale, progress);
		}
	}

	void ResetView()
	{
		trans.localScale = start_scale;
		trans.localPosition = start_pos;
		tm.color = start_color;
	}
}
