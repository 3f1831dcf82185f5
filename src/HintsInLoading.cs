/*
 * Shows one random hint, HINT_1 to HINT_13 (the upper bound of Range is exclusive). It then makes
 * the background 6 units tall plus 4 for each extra line: 3 lines give 14.
 */
using UnityEngine;

public class HintsInLoading : MonoBehaviour {

	public TextMesh label;
	public Transform bg_container;
	
	private int hint_count = 13;

	void OnEnable () {
		if (Translate.I != null && label != null) 
		{
			var key_translate = "HINT_" + UnityEngine.Random.Range(1, hint_count + 1);
			var count_strings = Main.SetText(label, Translate.I.DoTranslate(key_translate), 10);

			if (bg_container != null)
			{
				var scale = bg_container.localScale;
				scale.y = 6 + (count_strings - 1) * 4;
				bg_container.localScale = scale;
			}
		}
	}
}
