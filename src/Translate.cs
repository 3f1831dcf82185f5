/*
 * Holds the active interface language. On start it uses a saved language index or else matches the
 * device language, then loads that language's words into a shared dictionary. Loading retranslates
 * every registered TranslateTextMesh and is followed by refreshing the settings panel and swapping
 * the voice clips. SwitchLang moves to the next language and saves the choice. DoTranslate and
 * DoTranslateWrap read the static table, so every lookup sees whichever language was loaded last.
 */
using UnityEngine;
using System.Collections.Generic;

public class Translate : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start. TranslateTextMesh skips translating while it is null and relies on
    /// Localize to fill its text afterwards.
    /// </summary>
    public static Translate I; 
    public SoundScript sound_script;
    [System.Serializable]
    public class Lang
    {
        public string system_name;
        public string native_name;
        public Texture2D flag;

        public AudioClip FlipVoiceClip;
        public AudioClip Crush1VoiceClip;
        public AudioClip Crush2VoiceClip;
        public AudioClip TooSlowVoiceClip;
        public AudioClip BirdVoiceClip;
        public AudioClip ComboVoiceClip;
        public AudioClip SplatterBonusVoiceClip;
        public AudioClip ExtraStyleVoiceClip;
        public AudioClip CheckpointVoiceClip;
    }
    /// <summary>
    /// Entry 0 is the default language and the voice fallback.
    /// </summary>
    public Lang[] languages;
    public static Dictionary<string, string> words = new Dictionary<string, string>();
    /// <summary>
    /// Filled by TranslateTextMesh.Awake so that Localize can retranslate every text mesh at once.
    /// </summary>
    public static List<TranslateTextMesh> global_text_meshes = new List<TranslateTextMesh>();
    /// <summary>
    /// Static, so it outlives this component; Start recomputes it.
    /// </summary>
    public static int lang_id = 0;
    void Start()
    {
        I = this;
        string sys_name = Application.systemLanguage.ToString();

        lang_id = 0;
        // A saved index of 0 or more wins. The default of -1 means nothing is saved, so the device
        // language is matched instead. If nothing matches, lang_id stays 0; if several entries
        // match, the last one wins.
        int search_id = Main.GET_SecurePlayersPrefs("lang", -1);
        if (search_id >= 0) lang_id = search_id;
        else
        {
            for (int i = 0; i < languages.Length; i++)
            {
                if (languages[i].system_name == sys_name) lang_id = i;

            }
        }

        //localize synchronously for availability of translations at start of titles animation
        Localize(languages[lang_id].system_name);
        UpdateGUI();
        UpdateVoice();
    }

    public void SwitchLang()
    {
        // Wraps around: with 3 languages the id goes 0, 1, 2, 0.
        if (lang_id < languages.Length - 1) lang_id++;
        else lang_id = 0;
        // Localize must run before UpdateGUI, because UpdateGUI translates the version label.
        Localize(languages[lang_id].system_name);
        Main.SET_SecurePlayersPrefs("lang", lang_id);
        UpdateGUI();
        UpdateVoice();
    }

    void UpdateGUI()
    {
        // When Menu.I is null, only the word table and the voices change.
        if (Menu.I != null)
        {
            Menu.I.setting_lang_text_mesh.text = languages[lang_id].native_name;
            Menu.I.setting_lang_flag.material.mainTexture = languages[lang_id].flag;

            // A Russian or Ukrainian language selects the panel_social_with_vk variants.
            bool is_russian_lang = languages[lang_id].system_name == "Russian" || languages[lang_id].system_name == "Ukrainian";
            
			// True on these four platforms, where the _zd1 panel variants are used.
			bool is_vk_show = ( BridgePHP.sn==SN_PLATFORM.APP_STORE 
			                   || BridgePHP.sn==SN_PLATFORM.AMAZON
			                   || BridgePHP.sn==SN_PLATFORM.GOOGLE_PLAY
			                   || BridgePHP.sn==SN_PLATFORM.TIZEN );

			// With a gamepad or on any of these platforms, all four social panels are hidden and
			// store badges show only on WEBGL_PORTALS.
			if (Menu.IsGamepadAvailable()
			    ||BridgePHP.sn==SN_PLATFORM.PREMIUM 
			    ||BridgePHP.sn==SN_PLATFORM.UNDERGROUND
			    ||BridgePHP.sn==SN_PLATFORM.PREMIUM_NO_WWW
				|| BridgePHP.sn==SN_PLATFORM.WEBGL_VK
				|| BridgePHP.sn==SN_PLATFORM.WEBGL_KONG
				|| BridgePHP.sn==SN_PLATFORM.WEBGL_PORTALS
				|| BridgePHP.sn==SN_PLATFORM.PC_GAMETOP
				|| BridgePHP.sn==SN_PLATFORM.PC_STEAM
				)
			{
				Menu.I.panel_social.SetActive(false);
				Menu.I.panel_social_zd1.SetActive(false);
				Menu.I.panel_social_with_vk.SetActive(false);
				Menu.I.panel_social_with_vk_zd1.SetActive(false);

				Menu.I.panel_store_badges.SetActive(BridgePHP.sn==SN_PLATFORM.WEBGL_PORTALS);
			}else
			{
				// Exactly one of the four panels is active. The language chooses between the plain
				// and with_vk variants, and is_vk_show chooses between the plain and _zd1
				// variants. For example, Russian on APP_STORE shows panel_social_with_vk_zd1.
				Menu.I.panel_social.SetActive(!is_russian_lang && !is_vk_show);
				Menu.I.panel_social_with_vk.SetActive(is_russian_lang && !is_vk_show);
				Menu.I.panel_social_zd1.SetActive(!is_russian_lang && is_vk_show);
				Menu.I.panel_social_with_vk_zd1.SetActive(is_russian_lang && is_vk_show);
				Menu.I.panel_store_badges.SetActive(false);
			}

            Menu.I.ShowSettings(false);

			if (Menu.I.about_label_version_game != null)
			{
				// A missing VERSION key makes this label read "error" followed by the version.
				Menu.I.about_label_version_game.text = DoTranslate("VERSION") + " " + Application.version;
			}
        }
    }

    void UpdateVoice()
    {
        int default_lang_id = 0;

        // Each voice uses the current language's clip, or entry 0's clip if that one is null.
        // Passing the field by ref lets CreateNewVoice replace the static SoundScript field
        // itself.
        sound_script.CreateNewVoice(ref SoundScript.FlipVoice, languages[lang_id].FlipVoiceClip != null ? languages[lang_id].FlipVoiceClip : languages[default_lang_id].FlipVoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.Crush1Voice, languages[lang_id].Crush1VoiceClip != null ? languages[lang_id].Crush1VoiceClip : languages[default_lang_id].Crush1VoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.Crush2Voice, languages[lang_id].Crush2VoiceClip != null ? languages[lang_id].Crush2VoiceClip : languages[default_lang_id].Crush2VoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.TooSlowVoice, languages[lang_id].TooSlowVoiceClip != null ? languages[lang_id].TooSlowVoiceClip : languages[default_lang_id].TooSlowVoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.BirdVoice, languages[lang_id].BirdVoiceClip != null ? languages[lang_id].BirdVoiceClip : languages[default_lang_id].BirdVoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.ComboVoice, languages[lang_id].ComboVoiceClip != null ? languages[lang_id].ComboVoiceClip : languages[default_lang_id].ComboVoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.SplatterBonusVoice, languages[lang_id].SplatterBonusVoiceClip != null ? languages[lang_id].SplatterBonusVoiceClip : languages[default_lang_id].SplatterBonusVoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.ExtraStyleVoice, languages[lang_id].ExtraStyleVoiceClip != null ? languages[lang_id].ExtraStyleVoiceClip : languages[default_lang_id].ExtraStyleVoiceClip, 1f);
        sound_script.CreateNewVoice(ref SoundScript.CheckpointVoice, languages[lang_id].CheckpointVoiceClip != null ? languages[lang_id].CheckpointVoiceClip : languages[default_lang_id].CheckpointVoiceClip, 1f);
    }

    public void Localize(string language)
    {
        // Clearing first stops keys that are absent from the new section from keeping their old
        // text. Dictionary.Add throws if one section lists the same key twice.
        words.Clear();
        IniParser parser = new IniParser();
        string[] words_arr = parser.EnumSection(language);
        foreach (string word in words_arr)
        {
            words.Add(word, parser.GetSetting(language, word));
        }

        foreach (TranslateTextMesh ttm in global_text_meshes)
        {
            ttm.TranslateTM();
            // Re-enabling runs OnEnable on meshes that were disabled, which translates them again;
            // those with max_size_text 0 switch themselves back off there.
            if (ttm.script_centering != null || ttm.max_size_text > 0)
            {
                ttm.enabled = true;
            }
        }
    }

    void TranslateAchieves()
    {
    }

    public string DoTranslate(string _key)
    {
        // A missing key returns the literal "error", which shows on screen instead of throwing.
        if (words.ContainsKey(_key)) return words[_key];
        return "error";
    }
    public string DoTranslateWrap(string _key) //^ replace
    {
        // A "^" in the value becomes a line break, so "TAP^TO START" renders on two lines.
        if (words.ContainsKey(_key)) return words[_key].Replace("^", System.Environment.NewLine);
        return "error";
    }
}
