/*
 * Sends a sprite across between two fixed local positions: after a random wait of 3 to 6 seconds
 * it picks a side, mirrors its x scale to face the travel direction, moves until it passes the
 * other side's spawn x, then restarts.
 */
using UnityEngine;

public class MoonWitch : MonoBehaviour {

    int start_time = 999;
	int dir;
	Transform trans;

    Vector3 spawn_pos_right = new Vector3 (-0.43f, 0.97f, 0.5f);
    Vector3 spawn_pos_left = new Vector3 (0.055f, 1.13f, 0.5f);

	void Start () {
		trans = transform;
        StartWitch();
	}

	float timer;

	void StartWitch()
	{
		Vector3 temp_scale = trans.localScale;
		timer = 0;
        start_time = Random.Range(3, 7);
        int random = Random.Range(0, 100);
        if(random < 50)
		{
            dir = -1;
            temp_scale.x = Mathf.Abs(temp_scale.x);
            trans.localPosition = spawn_pos_right;
        }
        else 
		{
            dir = 1;
            temp_scale.x = -Mathf.Abs(temp_scale.x);
            trans.localPosition = spawn_pos_left;
        }

		trans.localScale = temp_scale;
	}

	void Update () 
	{
		if(timer > start_time) 
		{
            // Leaving this x range ends the pass; StartWitch then resets the timer, side and
            // delay.
            if (dir == -1 && trans.localPosition.x < spawn_pos_left.x || dir == 1 && trans.localPosition.x > spawn_pos_right.x)
            {
                trans.Translate(trans.right * 7f * dir * Time.deltaTime);
            }
            else
            {
                StartWitch();
            }
		}
        timer += Time.deltaTime;
	}
}
