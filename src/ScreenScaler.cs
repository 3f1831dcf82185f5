/*
 * Stretches the object to the menu camera's view: its height follows the orthographic size and its
 * width follows the aspect ratio. Each instance registers with Menu unless that is disabled.
 */
using UnityEngine;

public class ScreenScaler: MonoBehaviour
{
    private Transform trans;
	public bool is_disable_add_to_scalers_list = false;
	
    void Start()
    {
		if (!is_disable_add_to_scalers_list)
			if (Menu.I)
                Menu.screen_scalers_list.Add(this);
      
        trans = transform;
        start_scale = trans.localScale;
        updateScale();
    }

    Vector3 start_scale;
    public void updateScale()
    {
        Vector3 scale = start_scale;
        // Example: start y 1 with orthographic size 10 gives y 2 and x 2 × aspect_ratio; without
        // Menu, size 5 keeps y unchanged.
        float height = start_scale.y * ((Menu.I != null) ? Menu.I.cam_menu.orthographicSize : 5f);
        scale.y = height / 5f;
        scale.x = scale.y * Main.aspect_ratio; 
        trans.localScale = scale;

        enabled = false;
    }
}
