/*
 * Stores the player's graphics, sound, music and language choices in PlayerPrefs and applies the
 * ones that affect the engine. Each Switch method sets its property, writes the pref, applies any
 * side effect and then raises OnSettingsUpdate. The constructor replays the stored values through
 * those same methods.
 */
using Core;
using UnityEngine;

public class GameSettings
{
    /// <summary>
    /// Raised after every Switch call, even when the value did not change.
    /// </summary>
    public event System.Action OnSettingsUpdate;

    public bool EnableHighGraphic { get; private set; }
    public bool EnableSound { get; private set; }
    public bool EnableMusic { get; private set; }
    public bool EnableRuLang { get; private set; }
    /// <summary>
    /// Read from the social singleton on each access and never stored here.
    /// </summary>
    public string UserID { 
        get { 
            return SingletonMonoBehaviour<Core.Network.Social.GPGSPlayfabSocial>.Instance.PlayerID;
        } 
    }

    private const string HIGH_GRAPHIC_PREFS_ID = "enable_high_graphic";
    private const string SOUND_PREFS_ID = "enable_sound";
    private const string MUSIC_PREFS_ID = "enable_music";
    public const string LANG_ID = "lang";

    public GameSettings()
    {
        // Graphics, music and sound default to on when no pref exists. Events raised during
        // construction reach no one, because no handler can be attached yet.
        SwitchHighGraphic(PlayerPrefs.GetInt(HIGH_GRAPHIC_PREFS_ID, 1) == 1);
        SwitchMusic(PlayerPrefs.GetInt(MUSIC_PREFS_ID, 1) == 1);
        SwitchSound(PlayerPrefs.GetInt(SOUND_PREFS_ID, 1) == 1);
        // Any stored language other than "ru", for example "de", becomes false here and is
        // rewritten as "en".
        SwitchRuLang(PlayerPrefs.GetString(LANG_ID, "en") == "ru");
    }

    public void SwitchHighGraphic(bool state)
    {
        EnableHighGraphic = state;
        PlayerPrefs.SetInt(HIGH_GRAPHIC_PREFS_ID, state ? 1 : 0);
        // Uses quality index 1 when on and 0 when off, into the project's list of quality levels.
        QualitySettings.SetQualityLevel(state ? 1 : 0);
        RaiseUpdate();
    }

    public void SwitchSound(bool state)
    {
        EnableSound = state;
        PlayerPrefs.SetInt(SOUND_PREFS_ID, state ? 1 : 0);
        RaiseUpdate();
    }

    public void SwitchMusic(bool state)
    {
        EnableMusic = state;
        PlayerPrefs.SetInt(MUSIC_PREFS_ID, state ? 1 : 0);
        RaiseUpdate();
    }

    public void SwitchRuLang(bool state)
    {
        EnableRuLang = state;
        string language = state ? "ru" : "en";
        PlayerPrefs.SetString(LANG_ID, language);
        SingletonMonoBehaviour<Localization.LocalizationController>.Instance.ChangeLanguage(language);
        RaiseUpdate();
    }

    private void RaiseUpdate()
    {
        if (OnSettingsUpdate != null)
        {
            OnSettingsUpdate();
        }
    }
}
