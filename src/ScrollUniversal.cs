/*
 * Scrolls its own transform vertically between 0 and max_bottom_value, allowing an elastic
 * overshoot of offset at either end. Drags, flicks, the mouse wheel and optional autoscroll all
 * feed the velocity deltaY. Update integrates deltaY into new_y, clamps it, writes localPosition.y
 * and moves an optional scroll_point indicator. Touch input goes through processTouchInput when
 * Main.isTouch is set; otherwise the mouse is used.
 */
using UnityEngine;


public class ScrollUniversal : MonoBehaviour
{
    private Transform trans;
    public Transform bottom_limit_point;
    public Transform container_bottom_point;
    /// <summary>
    /// Only grows while enabled; OnEnable resets it, so content that shrinks keeps the larger limit
    /// until then.
    /// </summary>
    private float max_bottom_value = 0f;
    public float deltaY;
    public float new_y;
    /// <summary>
    /// Overshoot margin allowed past both the top and the bottom.
    /// </summary>
    public float offset;
    public bool is_autoscroll;
    public float autoscroll_speed = 0.1f;
    /// <summary>
    /// True while a finger or button drags; it suspends autoscroll and the elastic pull-back.
    /// </summary>
    private bool is_input;

    public Transform scroll_point; 
	private Transform scroll_point_parent;
	public float scroll_point_start;

	private float fingerStartTime = 0.0f;
    private float fingerStartPosY = 0.0f;
    /// <summary>
    /// A flick needs more than 50 pixels in under 0.25 seconds.
    /// </summary>
    private float minSwipeDist = 50f;
    private float maxSwipeTime = 0.25f;


    void Awake()
    {
        trans = transform;
		if (scroll_point != null)
		{
			scroll_point_parent = scroll_point.parent;
		}
    }


    /// <summary>
    /// Every enable resets the scroll to the top with no motion.
    /// </summary>
    void OnEnable()
    {
        deltaY = 0f;
        new_y = 0f;
        max_bottom_value = 0f;

        Vector3 pos = trans.localPosition;
        pos.y = 0f;
        trans.localPosition = pos;
    }


    /// <summary>
    /// Damping while dragging; release damps at rate 4 instead of 2.
    /// </summary>
    private void LerpY_0()
    {
        deltaY = Mathf.Lerp(deltaY, 0f, Time.deltaTime * 2f);
    }


    private void StartSwipe(float _pos_y)
    {
        deltaY = 0f;
        fingerStartTime = Time.time;
        fingerStartPosY = _pos_y;
    }

    private void EndSwipe(float _pos_y)
    {
        float gestureTime = Time.time - fingerStartTime;
        float gestureDist = Mathf.Abs(_pos_y - fingerStartPosY);

        if (gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
        {
            // The flick replaces the velocity, taking its size from the distance and its direction
            // from the current drag: 180 px gives ±10.
            deltaY =  (gestureDist / 18f) * Mathf.Sign(deltaY);
        }
    }


    void Update()
    {
        if (bottom_limit_point == null || container_bottom_point == null)
		{
		    return;
		}

        if (Main.isTouch == true)
        {
            processTouchInput();
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                StartSwipe(Input.mousePosition.y);
            } 
            else if (Input.GetMouseButtonUp(0))
            {
                EndSwipe(Input.mousePosition.y);
            }

            if (Input.GetMouseButton(0))
            {
                // Mouse Y movement scaled by the screen multiplier adds to velocity while the
                // button is held.
                float mouse_delta = Input.GetAxis("Mouse Y") * Main.screen_mouse_mult;
                deltaY += mouse_delta;
                is_input = true;
                LerpY_0();
            }
            else
            {
                if (is_autoscroll == false)
                {
                    deltaY = Mathf.Lerp(deltaY, 0f, Time.deltaTime * 4f);
                }
                is_input = false;
            }

            // Wheel input is applied with the opposite sign, at 15 per axis unit.
            deltaY -= Input.GetAxis("Mouse ScrollWheel") * 15f;
        }

        // autoscroll
        if (is_autoscroll == true && is_input == false)
        {
            // Autoscroll eases the velocity toward autoscroll_speed only until the bottom limit is
            // reached.
            if (new_y < max_bottom_value)
            {
                deltaY = Mathf.Lerp(deltaY, autoscroll_speed, Time.deltaTime * 4f);
            }
        }

        new_y += deltaY * Time.deltaTime * 1.5f;

        // The scroll range is the world-space vertical gap between the limit point and the
        // container's bottom point.
        float bottom_point = bottom_limit_point.position.y - container_bottom_point.position.y;
        if (max_bottom_value < bottom_point)
        {
            max_bottom_value = bottom_point;
        }

        // smooth position limit
        if (offset > 0f && is_input == false)
        {
            if (new_y > max_bottom_value)
            {
                if (new_y >= (max_bottom_value + offset))
                {
                    deltaY = 0f;
                }
                new_y = Mathf.Lerp(new_y, max_bottom_value, Time.deltaTime * 5f);
            }
            else if (new_y < 0f)
            {
                if (new_y <= -offset)
                {
                    deltaY = 0f;
                }
                new_y = Mathf.Lerp(new_y, 0f, Time.deltaTime * 5f);
            }
        }
        // With offset 0 this is a hard clamp to 0 through max_bottom_value.
        new_y = Mathf.Clamp(new_y, -offset, max_bottom_value + offset);

        Vector3 pos = trans.localPosition;
        pos.y = new_y;
        trans.localPosition = pos;

		if (scroll_point != null && scroll_point_parent != null && bottom_limit_point != null)
		{
			Vector3 point_pos = scroll_point.localPosition;
			// The indicator moves by the scrolled fraction, e.g. y 2 of max 8 puts it 25% of the
			// way from scroll_point_start to the limit point; a zero max keeps it at the start.
			point_pos.y = Mathf.Lerp(scroll_point_start, scroll_point_parent.InverseTransformPoint(bottom_limit_point.position).y,
				max_bottom_value != 0 ? trans.localPosition.y / max_bottom_value : 0f);
			scroll_point.localPosition = point_pos;
		}
    }


    private void processTouchInput()
    {
        // Two or more fingers count as no input, damping the velocity as on release.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                StartSwipe(touch.position.y);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                EndSwipe(touch.position.y);
            }

            // Frames that are not Moved add no delta and leave is_input at its last value.
            if (touch.phase != TouchPhase.Moved)
			{
			    return;
            }

            Vector2 delta = Main.FixTouchDelta(touch);
            deltaY += delta.y * 0.1f * Main.screen_touch_mult;

            LerpY_0();
            is_input = true;
        }
        else
        {
            deltaY = Mathf.Lerp(deltaY, 0f, Time.deltaTime * 4f);
            is_input = false;
        }
    }
}
