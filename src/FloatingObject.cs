/*
 * Bobs the object 0.1 units above and below its starting height at a random rate between 1.5 and
 * 2.5, while it drifts backward 0.5 units per second; ResetPosition puts it back at its starting
 * local position.
 */
using UnityEngine;
using System;

public class FloatingObject : MonoBehaviour
{
	Transform trans;
	Vector3 start_pos, start_local_pos;
	float random_speed;
	
	void Start()
	{
		trans = transform;
		start_pos = trans.position;
		start_local_pos = transform.localPosition;
		random_speed = UnityEngine.Random.Range(1.5f, 2.5f);
	}
	
	void Update()
	{
		var pos = trans.position;
		pos.y = start_pos.y + Mathf.Sin(Time.time * random_speed) * 0.1f;
		trans.position = pos;

		trans.Translate(Vector3.forward * -0.5f * Time.deltaTime);
	}
	
	public void ResetPosition()
	{
		trans.localPosition = start_local_pos;
	}
}
