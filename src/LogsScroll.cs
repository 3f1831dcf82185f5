/*
 * Scrolls the on-screen logs by mouse drag, wheel or a one-finger touch, changing
 * Menu.I.test_logs_scroll, and redraws only when its whole-number part changes.
 */
using UnityEngine;

public class LogsScroll : MonoBehaviour
{
	private float deltaY;
	private int last_scroll_value;
	private float speedFactor = 10f;
	//--------------------------------------------------------------------
	void Update () 
	{
		if (Menu.I != null && Main.isLogs)
		{
			last_scroll_value = (int)Menu.I.test_logs_scroll;
			if (!Main.isTouch)
			{
				if(Input.GetMouseButton(0)) {
					deltaY = 2f*Input.GetAxis("Mouse Y") *Main.screen_mouse_mult;
					Menu.I.test_logs_scroll -= deltaY;
				}
				
				deltaY = Input.GetAxis("Mouse ScrollWheel") *20; //less is up
				if (deltaY < -0.01f || deltaY > 0.01f)
				{
					Menu.I.test_logs_scroll += deltaY;
				}
			}
			else
			{	
				processTouchInput();	
			}
			// Comparing whole numbers lets small movements build up without redrawing.
			if (last_scroll_value != (int)Menu.I.test_logs_scroll)
			{
				Main.DrawLogs();
			}
		}
	}
	//--------------------------------------------------------------------
	void processTouchInput()
	{
		if (Input.touchCount != 1) {//Optimal 
			return;
		} 
		
		Touch touch = Input.GetTouch(0);		
		if (touch.phase != TouchPhase.Moved) {
			return;
		}
		float adaptiveMult = 1f;
		if (Screen.dpi > 0) {
			// Scales to a 320 dpi baseline, so a 640 dpi screen moves half as far; an unknown dpi
			// of 0 keeps 1.
			adaptiveMult = 320f / Screen.dpi; 
		}
		Vector2 touchDelta = Main.FixTouchDelta(touch);
		deltaY = (touchDelta.y) * speedFactor * Time.deltaTime * Main.screen_touch_mult * adaptiveMult;
		Menu.I.test_logs_scroll -= deltaY;
		
	}
	
}
