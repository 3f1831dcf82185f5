/*
 * Places an object at a screen anchor through the menu camera. positions holds viewport points in
 * Pos order, shared by every instance. Each instance registers in Menu.screen_posers_list and
 * positions itself once, then disables its own updates.
 */
using UnityEngine;

public class ScreenPoser : MonoBehaviour
{
    public enum Pos { upper_left, upper_center, upper_right, middle_left, middle_center, middle_right, bottom_left, bottom_center, bottom_right , bottom_ONLY}
    public Pos pos = Pos.upper_left;

    public float margin_left;
    public float margin_top;

    static private Vector2[] positions = new Vector2[10];
    protected void Start()
    {
        positions[0] = new Vector2(0f, 1f);
        positions[1] = new Vector2(0.5f, 1f);
        positions[2] = new Vector2(1f, 1f);

        positions[3] = new Vector2(0f, 0.5f);
        positions[4] = new Vector2(0.5f, 0.5f);
        positions[5] = new Vector2(1f, 0.5f);

        positions[6] = new Vector2(0f, 0f);
        positions[7] = new Vector2(0.5f, 0f);
        positions[8] = new Vector2(1f, 0f);

        // bottom_ONLY has an entry, but updatePosition leaves the transform where it is for that
        // value.
        positions[9] = new Vector2(666f, 0f);

        if (Menu.I)
        {
            Menu.screen_posers_list.Add(this);
            updatePosition();
        }
    }

    public void updatePosition()
    {
        Ray ray = Menu.I.cam_menu.ViewportPointToRay(positions[(int)pos]);
        if (pos == Pos.bottom_ONLY)
        {
        }
        else
            transform.position = ray.origin + ray.direction * 5f + new Vector3(margin_left, -margin_top, 0f);

        // Positioning runs only when called, not every frame.
        enabled = false;
    }

    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, 0.5f);
    }
}
