// The language switch and the translation rules it rests on: the device language, the saved
// choice, a missing key and the "^" line break.
using System;
using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
    [Fact]
    public void SwitchingLanguageRetranslatesTheScreenAndTheChoiceIsKeptOnTheNextRun()
    {
        Start();
        Do("tap notif_ok");
        Do("tap main_settings");
        Assert.Contains("title=\"Settings\"", Show());
        Assert.True(Menu.I.panel_social_zd1.activeSelf);

        Do("tap lang_selector");
        string screen = Show();
        Assert.Contains("title=\"Einstellungen\"", screen);
        Assert.Contains("lang_selector/label=\"Deutsch\"", screen);

        for (int i = 0; i < 7; i++) Do("tap lang_selector");
        screen = Show();
        Assert.Contains("title=\"Настройки\"", screen);
        Assert.Contains("facebook_toggle/label=\"Отключено\"", screen);
        Assert.Contains("lang_selector/label=\"Русский\"", screen);
        Assert.True(Menu.I.panel_social_with_vk_zd1.activeSelf && !Menu.I.panel_social_zd1.activeSelf);

        Restart();
        Assert.Contains("title=\"Играть\"", Show());

        // A choice changed without its hash is dropped for the phone's language.
        PlayerPrefs.SetInt("lang", 1);
        Restart();
        Assert.Contains("title=\"Play\"", Show());
    }

    [Fact]
    public void DeviceLanguagePicksItsSectionUntilAChoiceIsSaved()
    {
        GameHost.DeviceLanguage = SystemLanguage.Russian;
        try
        {
            Start();
            Assert.Contains("title=\"Разрешить напоминания?\"", Show());
            Do("tap notif_ok");
            Do("tap main_settings");
            // From the last language the switch goes round to the first.
            Do("tap lang_selector");
            Assert.Contains("lang_selector/label=\"English\"", Show());
            Restart();
            Assert.Contains("title=\"Play\"", Show());
        }
        finally
        {
            GameHost.DeviceLanguage = SystemLanguage.English;
        }
    }

    [Fact]
    public void CaretInATranslationBreaksTheLineOfAWrappedText()
    {
        Start();
        Do("tap notif_ok");
        Do("tap main_reset");
        TextMesh title = Menu.I.w_reset_profile.GetComponentsInChildren<TextMesh>()[0];
        Assert.Equal("Reset your progress?" + Environment.NewLine + "Settings and bought packs are kept", title.text);
    }
}
