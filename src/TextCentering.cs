/*
 * Moves an icon along x to just past the left or right edge of this object's rendered text,
 * leaving a gap of icon_offset. It runs on enable, from the context menu, or from
 * TranslateTextMesh after the text changes.
 */
using UnityEngine;

public class TextCentering : MonoBehaviour
{
	public Transform icon;
	public float icon_offset;
	public enum IconAlign {Left, Right};
	public IconAlign icon_align;
	private TextMesh tm;
	
    void OnEnable()
    {
		Centering();
    }
	[ContextMenu("Centering")]
	public void Centering()
	{
        tm = gameObject.GetComponent<TextMesh>();
        if (tm != null && icon != null)
		{
				Vector3 icon_pos = icon.position;
				if (icon_align == IconAlign.Left)
				{
					// Only x changes; the icon keeps its y and z.
					icon_pos.x = tm.GetComponent<Renderer>().bounds.min.x - icon_offset;
				}
				else
				{
					icon_pos.x = tm.GetComponent<Renderer>().bounds.max.x + icon_offset;
				}
				icon.position = icon_pos;
		}

	}

}
