/*
 * UnityWeld view model for the settings screen. It mirrors GameSettings in private fields and
 * exposes bound colour pairs that mark the active option. Bound setters push changes into
 * GameSettings, whose OnSettingsUpdate calls Draw, which copies every value back; the equality
 * guards in the setters end that loop. Draw also runs once in Start, and the subscription exists
 * only between OnEnable and OnDisable. ConnectToGPGS shows a loading overlay and runs a LinkChain.
 * On the outcome it hides the overlay and then reloads, refreshes the connection state or shows an
 * error modal.
 */
using UnityEngine;
using System.ComponentModel;
using UnityEngine.SceneManagement;
using UnityWeld.Binding;
using Core;
using Core.Commands;
using Core.Network;
using Core.Network.Social;
using PlayFab;

#pragma warning disable 0108

[Binding]
public class SettingsViewModel : MonoBehaviour, INotifyPropertyChanged
{
    /// <summary>
    /// ActiveColor marks the selected option of each pair, and NormalColor marks the other.
    /// </summary>
    public Color NormalColor;
    public Color ActiveColor;

    /// <summary>
    /// Kept from ConnectToGPGS so that both link callbacks can undo the same loading overlay.
    /// </summary>
    private ICommand _loadingCmd;
    private string _userID;
    private bool   _enableHighGraphic;
    private bool   _enableSound;
    private bool   _enableMusic;
    private bool   _enableRuLang;

    public event PropertyChangedEventHandler PropertyChanged;

    #region PropertyBinds
    [Binding]
    public string UserID {
        get
        {
            return _userID;
        }
        set
        {
            // The stored value carries the size tag, so the getter returns the wrapped text, not
            // the raw ID.
            _userID = string.Format("<size=52>{0}</size>", value);
            OnPropertyChanged("UserID");
        } 
    }

    [Binding]
    public Color LowGraphicTxtColor
    {
        get
        {
            // Low shows as active when high graphics is off, and High mirrors it.
            return _enableHighGraphic ? NormalColor : ActiveColor;
        }
    }

    [Binding]
    public Color HighGraphicTxtColor
    {
        get
        {
            return _enableHighGraphic ? ActiveColor : NormalColor;
        }
    }

    [Binding]
    public Color OffSoundTxtColor
    {
        get
        {
            return _enableSound ? NormalColor : ActiveColor;
        }
    }

    [Binding]
    public Color OnSoundTxtColor
    {
        get
        {
            return _enableSound ? ActiveColor : NormalColor;
        }
    }

    [Binding]
    public Color OffMusicTxtColor
    {
        get
        {
            return _enableMusic ? NormalColor : ActiveColor;
        }
    }

    [Binding]
    public Color OnMusicTxtColor
    {
        get
        {
            return _enableMusic ? ActiveColor : NormalColor;
        }
    }

    [Binding]
    public Color RuLangTxtColor
    {
        get
        {
            // Read from GameSettings rather than from _enableRuLang; the two match once Draw or
            // the setter has run.
            return GameSettings.EnableRuLang ? ActiveColor : NormalColor;
        }
    }

    [Binding]
    public Color EnLangTxtColor
    {
        get
        {
            return !GameSettings.EnableRuLang ? ActiveColor : NormalColor;
        }
    }

    [Binding]
    public bool EnableHighGraphic
    {
        get
        {
            return _enableHighGraphic;
        }
        set
        {
            // This guard stops the recursion: SwitchHighGraphic raises OnSettingsUpdate, Draw
            // assigns the same value back, and that call returns here.
            if (_enableHighGraphic == value) return;
            // The field is set before GameSettings is called so that the nested Draw sees an equal
            // value. Assigning it after the call would recurse without end.
            _enableHighGraphic = value;
            GameSettings.SwitchHighGraphic(_enableHighGraphic);
            OnPropertyChanged("LowGraphicTxtColor");
            OnPropertyChanged("HighGraphicTxtColor");
            OnPropertyChanged("EnableHighGraphic");
        }
    }

    [Binding]
    public bool IsConnected
    {
        get
        {
            // The view counts as connected when the social singleton reports a non-empty SocialId.
            return !string.IsNullOrEmpty(GPGSPlayfabSocial.Instance.SocialId);
        }
    }

    [Binding]
    public Color ConnectedColor
    {
        get
        {
            return IsConnected ? ActiveColor : NormalColor;
        }
    }

    [Binding]
    public bool EnableSound
    {
        get
        {
            return _enableSound;
        }
        set
        {
            if (_enableSound == value) return;
            _enableSound = value;
            GameSettings.SwitchSound(_enableSound);
            OnPropertyChanged("OnSoundTxtColor");
            OnPropertyChanged("OffSoundTxtColor");
            OnPropertyChanged("EnableSound");
        }
    }

    [Binding]
    public bool EnableMusic
    {
        get
        {
            return _enableMusic;
        }
        set
        {
            if (_enableMusic == value) return;
            _enableMusic = value;
            GameSettings.SwitchMusic(_enableMusic);
            OnPropertyChanged("OffMusicTxtColor");
            OnPropertyChanged("OnMusicTxtColor");
            OnPropertyChanged("EnableMusic");
        }
    }

    [Binding]
    public bool EnableRuLang
    {
        get
        {
            return _enableRuLang;
        }
        set
        {
            if (_enableRuLang == value) return;
            _enableRuLang = value;
            GameSettings.SwitchRuLang(_enableRuLang);
            OnPropertyChanged("RuLangTxtColor");
            OnPropertyChanged("EnLangTxtColor");
            OnPropertyChanged("EnableRuLang");
        }
    }
    #endregion

    /// <summary>
    /// Resolved through GameController on every access, so that singleton must exist whenever
    /// settings are touched.
    /// </summary>
    private GameSettings GameSettings
    {
        get
        {            
            return GameController.Instance.GameSettings;
        }
    }

    private void Start()
    {
        Draw();
    }

    private void OnEnable()
    {
        // Unity runs OnEnable before Start, so the handler is attached before the first Draw.
        GameSettings.OnSettingsUpdate += Draw;
    }

    private void OnDisable()
    {
        GameSettings.OnSettingsUpdate -= Draw;
    }
    
    private void Draw() 
    {
        // Each assignment below goes through its bound setter. Unchanged values return early;
        // changed ones both notify and write back to GameSettings.
        UserID = GameSettings.UserID;
        EnableHighGraphic = GameSettings.EnableHighGraphic;
        EnableMusic = GameSettings.EnableMusic;
        EnableSound = GameSettings.EnableSound;
        EnableRuLang = GameSettings.EnableRuLang;
        // IsConnected has no setter, so its change, and its colour's, must be announced explicitly.
        OnPropertyChanged("IsConnected");
        OnPropertyChanged("ConnectedColor");
    }

    private void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
        
    [Binding]
    public void ConnectToGPGS()
    {
        // The loading command gets a localized message and a predicate that always returns false.
        _loadingCmd = Core.Commands.UI.CmdShowLoading.Get(Localization.LocalizationExtensions.Localize("ui_augh_text_message"), () => false);
        _loadingCmd.Execute();

        LinkChain chain = new LinkChain(OnLinkComplete, OnLinkError);
        chain.Execute();
    }

    private void OnLinkComplete(LinkChain.OpResult result)
    {
        // The overlay is hidden for every result; results other than the two below need nothing
        // more.
        _loadingCmd.Undo();
        // On a new credential, the stored PlayFab credentials are cleared, the network reconnects
        // and the scene at build index 0 reloads.
        if (result == LinkChain.OpResult.NewCredential)
        {
            PlayFab.PlayFabClientAPI.ForgetAllCredentials();
            NetworkController.Instance.Connect();
            SceneManager.LoadScene(0);
        }
        if (result == LinkChain.OpResult.LinkComplete)
        {
            OnPropertyChanged("IsConnected");
            OnPropertyChanged("ConnectedColor");
        } 
    }

    private void OnLinkError()
    {
        _loadingCmd.Undo();
        // The error modal shows localized error text and a try-again label; the remaining
        // arguments are left null or empty.
        CmdShowModal cmd = CmdShowModal.Get(new Core.Commands.CmdShowModalData(Localization.LocalizationExtensions.Localize("ui_augh_text_error"), Localization.LocalizationExtensions.Localize("ui_try_again"), null, string.Empty, null));
        cmd.Execute();
    }
}
