/*
 * Pans the map from mouse drags or one-finger swipes. Input adds to a velocity in deltaX/deltaY
 * that fades every frame, and a quick, long release sets a flick velocity. Update moves the
 * transform by that velocity. The move is clamped so the map's mesh bounds in world space never
 * pull inside the camera borders. Start computes the public static camera borders once from the
 * menu camera, and the map bounds are computed again every frame.
 */
using UnityEngine;

public class MapController : MonoBehaviour 
{
	private Transform trans;
	private float deltaX;
	private float deltaY;
	public MeshFilter map_mesh;
	private float min_x;
	private float max_x;
	private float min_y;
	private float max_y;
	public static float cam_min_x;
	public static float cam_max_x;
	public static float cam_min_y;
	public static float cam_max_y;
	public Transform map_trans;
	private float fingerStartTime;
	private float fingerStartPosX;
	private float fingerStartPosY;
	/// <summary>
	/// Target scale that Update eases the transform toward every frame.
	/// </summary>
	private float scale_value = 0.8f;

	/// <summary>
	/// A release counts as a flick only if the press moved farther than this many pixels within
	/// maxSwipeTime seconds.
	/// </summary>
	private float minSwipeDist = 50.0f;
	private float maxSwipeTime = 0.25f;

	void Start()
	{
		this.trans = base.transform;
		this.GetMapBorders();
		MapController.GetCameraBorder();
	}

	void OnEnable()
	{
		// Clears leftover momentum so a re-enabled map does not keep drifting.
		this.deltaX = (this.deltaY = 0f);
	}

	public static void GetCameraBorder()
	{
		// Viewport (0,1) is the top-left corner and (1,0) the bottom-right, so the ray origins
		// give the world x/y edges of the camera view.
		Ray top_left_ray = Menu.I.cam_menu.ViewportPointToRay(new Vector2(0f, 1f));
		Ray bottom_right_ray = Menu.I.cam_menu.ViewportPointToRay(new Vector2(1f, 0f));
		MapController.cam_min_x = top_left_ray.origin.x;
		MapController.cam_max_y = top_left_ray.origin.y;
		MapController.cam_max_x = bottom_right_ray.origin.x;
		MapController.cam_min_y = bottom_right_ray.origin.y;
	}

	private void GetMapBorders()
	{
		for (int i = 0; i < this.map_mesh.mesh.vertices.Length; i++)
		{
			Vector3 point = this.map_trans.TransformPoint(this.map_mesh.mesh.vertices[i]);
			// The first vertex sets all four bounds, so the comparisons start from a real point.
			if (i == 0)
			{
				this.min_x = (this.max_x = point.x);
				this.min_y = (this.max_y = point.y);
			}
			if (point.x < this.min_x)
			{
				this.min_x = point.x;
			}
			if (point.x > this.max_x)
			{
				this.max_x = point.x;
			}
			if (point.y < this.min_y)
			{
				this.min_y = point.y;
			}
			if (point.y > this.max_y)
			{
				this.max_y = point.y;
			}
		}
	}

	void LerpXY_0(int speed)
	{
		// Exponential fade toward zero: at 60 fps with speed 5, each frame keeps about 1 - 5/60,
		// or roughly 92%, of the velocity.
		deltaX = Mathf.Lerp(deltaX, 0, Time.deltaTime * speed);
		deltaY = Mathf.Lerp(deltaY, 0, Time.deltaTime * speed);
	}

	private void StartSwipe(float _pos_x, float _pos_y)
	{
		this.deltaY = (this.deltaX = 0f);
		this.fingerStartTime = Time.time;
		this.fingerStartPosX = _pos_x;
		this.fingerStartPosY = _pos_y;
	}

	private void EndSwipe(float _pos_x, float _pos_y)
	{
		float gestureTime = Time.time - this.fingerStartTime;
		float gestureDistX = Mathf.Abs(_pos_x - this.fingerStartPosX);
		float gestureDistY = Mathf.Abs(_pos_y - this.fingerStartPosY);
		if (gestureTime < this.maxSwipeTime && gestureDistX > this.minSwipeDist)
		{
			// A flick replaces the velocity with distance/20 in the current drag direction: 200 px
			// in 0.2 s gives 10.
			this.deltaX = gestureDistX / 20f * Mathf.Sign(this.deltaX);
		}
		if (gestureTime < this.maxSwipeTime && gestureDistY > this.minSwipeDist)
		{
			this.deltaY = gestureDistY / 20f * Mathf.Sign(this.deltaY);
		}
	}

	private void Update()
	{
		Vector3 target_scale = new Vector3(this.scale_value, this.scale_value, 1f);
		this.trans.localScale = Vector3.Lerp(this.trans.localScale, target_scale, 5f * Time.deltaTime);
		if (!Main.isTouch)
		{
			// A press whose ray hits the given layer mask within 40 units does not start a drag.
			if (Input.GetMouseButtonDown(0) && !Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(Input.mousePosition), 40f, 2097152))
			{
				this.StartSwipe(Input.mousePosition.x, Input.mousePosition.y);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				this.EndSwipe(Input.mousePosition.x, Input.mousePosition.y);
			}
			if (Input.GetMouseButton(0) && !Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(Input.mousePosition), 40f, 2097152))
			{
				
				this.deltaX += Input.GetAxis("Mouse X") * Main.screen_mouse_mult;
				this.deltaY += Input.GetAxis("Mouse Y") * Main.screen_mouse_mult;
				this.LerpXY_0(3);
			}
			else
			{
				this.LerpXY_0(5);
			}
		}
		else
		{
			this.processTouchInput();
		}
		// Computed again each frame because the scale easing and the movement change the mesh's
		// bounds in world space.
		this.GetMapBorders();

		// The lower limit lets the map move left only until its right edge meets the camera's
		// right edge, and the upper limit lets it move right only until its left edge meets the
		// camera's left edge.
		float clampedX = Mathf.Clamp(
			this.trans.position.x +  this.deltaX * Time.deltaTime * 1.5f, 
			this.trans.position.x - (this.max_x - MapController.cam_max_x),
			this.trans.position.x + (MapController.cam_min_x - this.min_x));

		float clampedY = Mathf.Clamp(
			this.trans.position.y + this.deltaY * Time.deltaTime * 1.5f, 
			this.trans.position.y - (this.max_y - MapController.cam_max_y),
			this.trans.position.y + (MapController.cam_min_y - this.min_y));

		Vector3 clampedPosition = new Vector3(clampedX, clampedY, this.trans.position.z);

		this.trans.position = clampedPosition;
	}

	private void processTouchInput()
	{
		// With zero fingers or several, the momentum only fades.
		if (Input.touchCount != 1)
		{
			this.LerpXY_0(5);
		}
		else
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began && !Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(touch.position), 40f, 2097152))
			{
				this.StartSwipe(touch.position.x, touch.position.y);
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				this.EndSwipe(touch.position.x, touch.position.y);
			}
			if (touch.phase != TouchPhase.Moved || Physics.Raycast(Menu.I.cam_menu.ScreenPointToRay(touch.position), 40f, 2097152))
			{
				this.LerpXY_0(3);
			}
			else
			{
				Vector2 delta = Main.FixTouchDelta(touch);

				this.deltaY += delta.y * 0.1f * Main.screen_touch_mult;
				this.deltaX += delta.x  * 0.1f * Main.screen_touch_mult;
				this.LerpXY_0(3);
			}
		}
	}
}
