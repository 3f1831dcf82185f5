/*
 * Orbits the camera around car_object every frame. Mouse drag or single-touch input builds angular
 * velocity in val_x/val_y, which decays over time and is added into pitch deltaX and yaw deltaY.
 * Input is accepted only while one of four Menu windows is current and the garage block background
 * is hidden. The static SetView picks the nearest preset yaw into next_y and records
 * start_set_view_time. Update then eases deltaY toward that target instead of adding velocity, and
 * calls Menu.I.RefreshGarage once within 15° or after 0.7 s. The yaw fields next_y, last_y and
 * last_last_y are static and shared with SetView.
 */
using System;
using UnityEngine;

/// <summary>
/// Управляет камерой в гараже и меню
/// </summary>
public class CameraGarage : MonoBehaviour
{
    private Transform trans;
    public Transform car_object;
    public GameObject halloween_garage_objects;
    public float speedFactor = 0.3f;
    public float smooth_inertia = 2f;
    public float auto_rotate_speed;

    public float new_deltaY = -1;
    public float deltaY = -1;
    public float deltaX = -1;
    public float distance = -4.0f;
    private float min_angleX = 5f;
    private float max_angleX = 20f;

    /// <summary>
    /// Preset yaw angles in degrees. ViewForward chooses between the first two, ViewBack between
    /// the last two, and Start picks any of them at random.
    /// </summary>
    public static int[] camera_angles = { 220, 130, 50, 330 };
    public static int[] camera_angles_door = { 270, 90 };

    private void Start()
    {
        trans = transform;

        // Every stored yaw value starts equal to the random yaw, so the inertia term (deltaY -
        // last_y) is zero on the first drag.
        deltaY = camera_angles[new System.Random().Next(0, camera_angles.Length)];
        var fixed_val = deltaY;
        last_last_y = fixed_val;
        last_y = fixed_val;
        next_y = fixed_val;

        var cam = GetComponent<Camera>();
        if (cam != null)
            cam.fieldOfView = field_of_view;

        if (halloween_garage_objects != null && Main.is_halloween)
            halloween_garage_objects.SetActive(true);
    }

    public float began_deltaY;

    public static float next_y;
    public static float last_y;
    public static float last_last_y;

    private bool is_input = false;

    public float val_x;
    public float val_y;

    void Update()
    {
        // Outside these windows, or while the block background is active, velocities only decay
        // and the camera keeps coasting.
        is_input = Menu.I != null &&
            (WindowGUI.current == Menu.I.w_main_menu ||
            WindowGUI.current == Menu.I.w_garage ||
            WindowGUI.current == Menu.I.w_take_photo ||
            WindowGUI.current == Menu.I.w_loader_login
            ) && !Menu.I.garage_block_bg.activeSelf;

        if (is_input)
            min_angleX = WindowGUI.current == Menu.I.w_main_menu || WindowGUI.current == Menu.I.w_loader_login ? 10 : 5;

        if (Main.isTouch)
        {
            if (Input.touchCount == 1 && is_input)
			    processTouchInput();
            else LerpAxis();
        }
        else if (Input.GetMouseButton(0) && is_input)
        {
            // A fresh press cuts yaw velocity to 1/100 and zeroes pitch velocity, so a new drag
            // starts almost from rest instead of adding to leftover spin.
            if (Input.GetMouseButtonDown(0))
            {
                val_y /= 100;
                val_x = 0;
            }

            val_x += Input.GetAxis("Mouse Y") * Main.screen_mouse_mult * 0.015f;
            val_y += Input.GetAxis("Mouse X") * Main.screen_mouse_mult * 0.015f;
            val_x = Mathf.Clamp(val_x, -0.1f, 0.1f);

            if (val_y != 0)
                next_y = deltaY + (deltaY - last_y) * smooth_inertia * (6.5f);
            LerpAxisWhileDragging();
        }
        else
            LerpAxis();

        // Stored before this frame changes deltaY, so next frame deltaY - last_y equals the change
        // made in this frame.
        last_y = deltaY;
        // Pitch is pulled back toward 10° every frame, whether or not there is input.
        deltaX = Mathf.Lerp(deltaX, 10, Time.deltaTime);

        if (start_set_view_time != 0 && Time.time - start_set_view_time < 2)
        {
            // When current and target yaw are more than 300° apart, next_y is re-wrapped into
            // 0–360 and shifted by 0.5° in the sign of next_y - last_y.
            if (Math.Abs(deltaY - next_y) > 300)
                next_y = ClampAngleY(next_y, 0, 360) + 0.5f * Mathf.Sign(next_y - last_y);

            deltaY = Mathf.Lerp(deltaY, next_y, Time.deltaTime * 3f);

			// Turns the yaw velocity to point toward the target, so any spin left after the easing
			// ends keeps the same direction.
			if (Mathf.Sign(next_y - deltaY) != Mathf.Sign (val_y))
				val_y *= -1;
        }
        else
        {
            // The factor 7·400 = 2800 converts velocity to degrees per second. A val_y of 0.003
            // with speedFactor 0.3 turns about 2.5°/s. Pitch subtracts, so it moves opposite to
            // the vertical input.
            deltaX -= val_x * speedFactor * 7 * Time.deltaTime * 400;
            deltaY += val_y * speedFactor * 7 * Time.deltaTime * 400;
        }
        deltaX = ClampAngle(deltaX, min_angleX, max_angleX);
        deltaY = ClampAngleY(deltaY, 0, 360);

        Quaternion rotation = Quaternion.Euler(deltaX, deltaY, 0);
        // Rotating (0,0,distance) puts the camera behind its own forward direction. With distance
        // -4 it sits 4 units from the car and faces it.
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, distance) + car_object.position;
        trans.rotation = rotation;
        trans.position = position;

        // Ending the easing clears the timestamp, so velocity integration resumes on the next
        // frame.
        if (start_set_view_time != 0 && (Math.Abs(next_y - deltaY) < 15 || Time.time - start_set_view_time > 0.7f))
            if (Menu.I != null)
            {
                start_set_view_time = 0;
                Menu.I.RefreshGarage();
            }
    }

    private void LerpAxis()
    {
        // Pitch velocity is dropped when deltaX is within 0.1° of 0 or of max_angleX.
        if (deltaX < 0.1f || deltaX > max_angleX - 0.1f)
            val_x = 0;
        val_x = Mathf.Lerp(val_x, 0, Time.deltaTime * 5f);
        // When auto_rotate_speed is nonzero, yaw velocity settles at ±0.003 in its current
        // direction instead of zero. Mathf.Sign(0) is 1, so a stopped camera drifts in the
        // positive direction.
        val_y = Mathf.Lerp(val_y, auto_rotate_speed != 0 ? 0.003f * Mathf.Sign(val_y) : 0, Time.deltaTime * 4f);
    }

    /// <summary>
    /// Weaker damping than LerpAxis, so the drag still shows momentum.
    /// </summary>
    private void LerpAxisWhileDragging()
    {
        val_x = Mathf.Lerp(val_x, 0, Time.deltaTime);
        val_y = Mathf.Lerp(val_y, auto_rotate_speed != 0 ? 0.003f * Mathf.Sign(val_y) : 0, Time.deltaTime * 2f);
    }

    private void processTouchInput()
    {
        var touch = Input.GetTouch(0);
        if (Input.touchCount == 1)
        {
            LerpAxisWhileDragging();
            if (touch.phase == TouchPhase.Moved)
            {
                var deltaPos = Main.FixTouchDelta(touch);
                val_x += deltaPos.y * 0.003f * Main.screen_touch_mult;
                val_y += deltaPos.x * 0.003f * Main.screen_touch_mult;

                // The touch version uses inertia factor 2.5 instead of the mouse's 6.5.
                if (val_y != 0)
                    next_y = deltaY + (deltaY - last_y) * smooth_inertia * (2.5f);
            }
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps at most one turn, then clamps. For example, 370 becomes 10 and then stays 10
        // within [5, 20].
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    public static float ClampAngleY(float angle, float min, float max)
    {
        // One wrap only: -10 becomes 350 and 365 becomes 5. Values further out end up clamped to 0
        // or 360.
        if (angle < 0)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    public static float start_set_view_time = 0;
    public static int field_of_view = 55;
    /// <summary>
    /// The timestamp is set for every view. For wheels with last_y outside 160–200 and
    /// 0–20/340–360, no preset is chosen, yet the easing and RefreshGarage still run.
    /// </summary>
    public static void SetView(ViewCamera view)
    {
        start_set_view_time = Time.time;

        if (view == ViewCamera.forward)
        {
            ViewForward();
        }
        else if (view == ViewCamera.back)
        {
            ViewBack ();
        }
        else if (view == ViewCamera.wheels)
        {
            if (last_y > 160 && last_y < 200)
            {
                ViewForward();
            }
            else if ((last_y >= 0 && last_y < 20) || last_y > 340)
            {
                ViewBack();
            }
        }
        else if(view == ViewCamera.doors)
        {
            ViewDoors();
        }
    }
    
    private static void ViewForward()
    {
        // Nearest preset by plain difference with no wrap-around. For last_y 10: |10-220| = 210
        // and |10-130| = 120, so 130 is chosen.
        if (Math.Abs(last_y - camera_angles[0]) < Math.Abs(last_y - camera_angles[1]))
        {
            next_y = last_y = camera_angles[0];
        }
        else 
        {
            next_y = last_y = camera_angles[1];
        }
    }

    private static void ViewBack()
    {
        if (Math.Abs(last_y - camera_angles[2]) < Math.Abs(last_y - camera_angles[3]))
        {
            next_y = last_y = camera_angles[2];
        }
        else
        {
            next_y = last_y = camera_angles[3];
        }
    }

    private static void ViewDoors() 
    {
        if (Math.Abs(last_y - camera_angles_door[0]) < Math.Abs(last_y - camera_angles_door[1]))
        {
            next_y = last_y = camera_angles_door[0];
        }
        else
        {
            next_y = last_y = camera_angles_door[1];
        }
    }
}
