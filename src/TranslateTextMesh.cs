/*
 * Registers each text mesh with Translate and fills it with the translation of translate_key. The
 * text is set directly, or fitted through Main.SetText when max_size_text is above 0, and any
 * linked icon is then re-centred. A mesh with no size limit disables itself after translating on
 * enable; Translate.Localize re-enables it when the language changes.
 */
using UnityEngine;

public class TranslateTextMesh : MonoBehaviour
{
    public string translate_key;
	public bool is_wrap;
	public float max_size_text;
	public TextCentering script_centering;
	TextMesh tm;

	
	void Awake()
	{
	    tm = GetComponent<TextMesh>();

        // Registering in Awake lets later language switches reach this mesh even while it is
        // disabled.
        if (!Translate.global_text_meshes.Contains(this))
            Translate.global_text_meshes.Add(this);
	}

	void OnDestroy()
	{
		Translate.global_text_meshes.Remove(this);
	}

    void OnEnable()
    {
		if (tm != null)
			if (Translate.I != null)
        {
            TranslateTM();
            if (max_size_text == 0)
                enabled = false;
        }
    }

    [ContextMenu("TranslateTM")]
    public void TranslateTM()
    {
		if (tm != null)
        {
            // is_wrap picks the lookup that turns "^" into line breaks.
            string newtext = is_wrap ? Translate.I.DoTranslateWrap(translate_key) : Translate.I.DoTranslate(translate_key);

            if (max_size_text == 0)
            {
            	tm.text = newtext;
            }
            else
            {
            	Main.SetText(tm, newtext, max_size_text);
            }

			if (script_centering != null)
			{
				// Centering runs after the text is set because it reads the renderer bounds of the
				// new text.
				script_centering.Centering();
			}
        }
    }

	[ContextMenu("DebugBounds")]
	public void DebugBounds()
	{
        // Looks up the TextMesh itself so it works even if Awake has not run, for example from the
        // context menu outside play mode.
        tm = GetComponent<TextMesh>();
        if (tm != null)
		{
			Renderer rend = tm.GetComponent<Renderer>();
			if (rend != null)
			{
				Debug.Log("Bounds_size_x: "+rend.bounds.size.x);
			}
		}
	}
	
}
