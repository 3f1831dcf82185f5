/*
 * Shows frames per second on a text mesh. The value is recomputed at most once per frequency
 * seconds as the frames elapsed divided by the real time elapsed, so it is averaged over each
 * interval.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public TextMesh fps_label;
    private float my_last_time;
    private int my_last_frame_count;
    public float frequency = 0.5f;
	
    public int FramesPerSec
    {
        get;
        protected set;
    }

	void Update ()
    {
        if(Time.realtimeSinceStartup - my_last_time >= frequency)
        {
            var time_span = Time.realtimeSinceStartup - my_last_time;
            var frame_count = Time.frameCount - my_last_frame_count;

            // For example, 31 frames over 0.52 s gives 59.6, which rounds to 60.
            FramesPerSec = Mathf.RoundToInt(frame_count / time_span);

            fps_label.text = FramesPerSec.ToString();
           
            my_last_frame_count = Time.frameCount;
            my_last_time = Time.realtimeSinceStartup;
        }
	}
}
