/*
 * Reapplies each listed renderer's saved lightmap index and scale/offset at Awake.
 * SaveLightMapSetting captures the current values into the same list, and both are on the context
 * menu. When lm_new_index is 1 and a texture is set, a two-entry lightmap array is built: the
 * scene's first lightmap, then the extra texture.
 */
using UnityEngine;

public class LightingSetting : MonoBehaviour
{
	public LMSetting[] baked_objects;
	public Texture2D additional_lm_texture;
	/// <summary>
	/// -1 keeps each renderer's saved index; any other value sends every renderer to that index.
	/// </summary>
	public int lm_new_index = -1;
	//-------------------------------------------------------------------
	void Awake () 
	{
		LoadLightMapSettings ();
		if (lm_new_index == 1 && additional_lm_texture != null) {
			// Добавляем лайтмап
			LightmapData original = LightmapSettings.lightmaps[0];
			LightmapData[] datas = new LightmapData[2];
			for (int i = 0; i < datas.Length; i++) {
				if (i==0) {
					datas [i] = original;
				} else {
					datas [i] = new LightmapData ();
					datas [i].lightmapFar = additional_lm_texture;
				}	
			}
			LightmapSettings.lightmaps = datas;
		}
	}
	//-------------------------------------------------------------------
	[ContextMenu("Load Lightmap settings")]
	void LoadLightMapSettings ()
	{
		// Render
		foreach (LMSetting _mod in baked_objects)
		{
			if (_mod.ren != null) {
				_mod.ren.lightmapIndex = (lm_new_index == -1)? _mod.lm_index : lm_new_index;
				_mod.ren.lightmapScaleOffset = _mod.lm_offset;
			}
		}
	}
	//-------------------------------------------------------------------
	[ContextMenu("Save Lightmap settings")]
	public void SaveLightMapSetting ()
	{
		foreach (LMSetting _mod in baked_objects)
		{
			if (_mod.ren != null) {
				_mod.lm_index = _mod.ren.lightmapIndex;
				_mod.lm_offset = _mod.ren.lightmapScaleOffset;
			}
		}
	}
}
//=====================================================================================
[System.Serializable]
public class LMSetting
{
	public Renderer ren;
	public int lm_index;
	public Vector4 lm_offset;
}
