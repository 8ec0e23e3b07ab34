/*
 * Checks the settings view against saved settings. Flipping switches on the view recolours their
 * labels, changes the language and quality level, and writes PlayerPrefs that a new GameSettings
 * reads back. A switch made through GameSettings redraws an active view through PropertyChanged,
 * but not a view whose object is inactive.
 */
using Core.Network.Social;
using Localization;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Distinct colours let the asserts tell an active label from a normal one.
    /// </summary>
    private static readonly Color Normal = new Color(1f, 1f, 1f);
    private static readonly Color Active = new Color(0f, 1f, 0f);

    [Fact]
    public void SwitchesAreSavedAndReadBackWithColoursAndLanguage()
    {
        var game = StartGame();
        var settings = Make<SettingsViewModel>("NormalColor", Normal, "ActiveColor", Active);
        EngineHost.Frames(1);
        // UserID wraps the signed-in player id in a TMP size tag.
        Assert.Equal("<size=52>" + GPGSPlayfabSocial.Instance.PlayerID + "</size>", settings.UserID);
        Assert.Equal("Try again", "ui_try_again".Localize());
        Assert.Equal(Active, settings.HighGraphicTxtColor);

        settings.EnableHighGraphic = false;
        settings.EnableSound = false;
        settings.EnableMusic = false;
        // Turning on EnableRuLang switches localization at once, so the same key then reads in
        // Russian.
        settings.EnableRuLang = true;

        Assert.Equal(Active, settings.LowGraphicTxtColor);
        Assert.Equal(Normal, settings.HighGraphicTxtColor);
        Assert.Equal(Active, settings.OffSoundTxtColor);
        Assert.Equal(Active, settings.OffMusicTxtColor);
        Assert.Equal(Active, settings.RuLangTxtColor);
        Assert.Equal(Normal, settings.EnLangTxtColor);
        Assert.Equal("Повторить", "ui_try_again".Localize());
        // Turning high graphics off sets quality level 0.
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        // A fresh GameSettings reads from PlayerPrefs, which shows that each switch was saved.
        var saved = new GameSettings();
        Assert.False(saved.EnableHighGraphic);
        Assert.False(saved.EnableSound);
        Assert.False(saved.EnableMusic);
        Assert.True(saved.EnableRuLang);
        Assert.Equal("ru", PlayerPrefs.GetString(GameSettings.LANG_ID));
        // A key with no entry localizes to itself.
        Assert.Equal("ui_no_such_key", "ui_no_such_key".Localize());
    }

    [Fact]
    public void SettingsChangedElsewhereRedrawTheView()
    {
        var game = StartGame();
        var settings = Make<SettingsViewModel>("NormalColor", Normal, "ActiveColor", Active);
        EngineHost.Frames(1);
        var changed = new System.Collections.Generic.List<string>();
        settings.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        game.GameSettings.SwitchSound(false);

        Assert.False(settings.EnableSound);
        Assert.Contains("OnSoundTxtColor", changed);
        Assert.Equal(0, PlayerPrefs.GetInt("enable_sound", 1));

        // Once its object is inactive the view stops following changes, so EnableSound stays
        // false.
        settings.gameObject.SetActive(false);
        game.GameSettings.SwitchSound(true);
        Assert.False(settings.EnableSound);
    }
}
