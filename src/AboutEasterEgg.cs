/*
 * Animates credits figures and a text label. After a three-second delay each figure slides between
 * its start x and the mirror of that x while bobbing vertically, and part of the label pulses
 * between white and yellow. Start positions are captured on the first enable and restored on later
 * ones, so every showing replays from the same layout.
 */
using UnityEngine;

public class AboutEasterEgg : MonoBehaviour {

    public Transform[]
        trans_array = new Transform[3];
    private Vector3[] 
        start_pos_array = new Vector3[3];

    public TextMesh text_label;


    private float y_flow = 0.5f;
    private float 
        cur_time,
        start_time;

    private float delay_start_move = 3;

    private bool is_init;

	void OnEnable () 
    {
        cur_time = 0;
        start_time = Time.time;

        if (!is_init)
        {
            is_init = true;

            start_pos_array = new Vector3[trans_array.Length];
            for (int n = 0; n < trans_array.Length; n++)
            {
                trans_array[n].gameObject.SetActive(true);
                start_pos_array[n] = trans_array[n].localPosition;
            }
        }
        else
        {
            for (int n = 0; n < trans_array.Length; n++)
                trans_array[n].localPosition = start_pos_array[n];
        }
	}
	
	void Update () {

        cur_time = Time.time - start_time;

        if (cur_time > delay_start_move)
        {
            for (int n = 0; n < trans_array.Length; n++)
            {
                Vector3 _loc = trans_array[n].localPosition;

                // max_x spans the distance to the mirrored point; for example, a start x of -4
                // (or 4) gives 8, so x ping-pongs over 0..8 at 3 units per second and the figure
                // travels from -4 to 4 (or from 4 to -4) and back.
                float max_x = Mathf.Abs(start_pos_array[n].x * -2);

                float x = Mathf.PingPong((cur_time - delay_start_move) * 3, max_x);

                _loc.x = start_pos_array[n].x - Mathf.Sign(start_pos_array[n].x) * x;
                // The n*0.7 offset staggers each figure's bob, and subtracting half of y_flow
                // centres it, giving ±0.25 around the start y.
                _loc.y = start_pos_array[n].y + Mathf.PingPong((cur_time - delay_start_move + n * 0.7f) / 2f, y_flow) - y_flow / 2f;

                trans_array[n].localPosition = _loc;

                // Within 0.5 of either end of the sweep, the x scale takes the sign opposite to
                // position x, which flips the figure to face back the way it came.
                if (x > (max_x - 0.5f) || x < 0.5f)
                {
                    Vector3 _scale = trans_array[n].localScale;
                    _scale.x = -Mathf.Sign(trans_array[n].localPosition.x) * Mathf.Abs(_scale.x);

                    trans_array[n].localScale = _scale;
                }
            }
        }
        
        if (text_label != null)
        {
            string _heart_color = "red";
            string _partner_color = Main.ColorToHex(Color32.Lerp(Color.white, Color.yellow, Mathf.PingPong(cur_time, 1)));
            text_label.text = "John 'Sample' Doe <color=" + _heart_color + "><3</color> <color=#" + _partner_color + ">Jane Doe</color>";
        }
	}
}
