/*
 * On enable, sets a background's x scale to the length of this TextMesh's text times
 * scale_multiplier; six characters at 0.1 give 0.6.
 */
using UnityEngine;

public class TextScaler : MonoBehaviour
{
    public Transform bg_for_scale;
    public float scale_multiplier;
    private TextMesh tm;
    void OnEnable()
    {
        tm = gameObject.GetComponent<TextMesh>();
        if (tm != null && bg_for_scale != null)
        {
            Vector3 scale = bg_for_scale.localScale;
            scale.x = tm.text.Length * scale_multiplier;
            bg_for_scale.localScale = scale;
        }

    }

}
