/*
 * Drives a modal message window for the forge upgrade flow through data-bound properties. Each
 * Show method turns the window on, sets which buttons are enabled and sets a rich-text message.
 * ShowConnecting disables both buttons, ShowError leaves the close button enabled, and
 * ShowRedirect enables both buttons and stores an action. OkButtonClick runs that action once,
 * after hiding the window. Property setters raise PropertyChanged so the bound UI updates.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Core.Commands.Social.Playfab;
using Core.Items.Types;
using UnityEngine;
using UnityWeld.Binding;
using static Wallet;

namespace UI.Forge
{
    [Binding]
    public class UpgradingResultModelView : MonoBehaviour, INotifyPropertyChanged
    {
        [SerializeField] private GameObject _window;
        /// <summary>
        /// Action run by OkButtonClick. Only ShowRedirect assigns it, and OkButtonClick clears it
        /// after the call, so a later OK click does nothing until a new redirect is shown.
        /// </summary>
        private Action _onAcept = null;
        private bool _isEnableWindow;
        private bool _isEnableCloseButton;
        private bool _isEnableOkButton;
        private string _text;
        
        [Binding]
        public bool IsEnableCloseButton
        {
            get { return _isEnableCloseButton; }
            set
            {
                _isEnableCloseButton = value;
                OnPropertyChanged("IsEnableCloseButton");
            }
        }

        [Binding]
        public bool IsEnableOkButton
        {
            get { return _isEnableOkButton; }
            set
            {
                _isEnableOkButton = value;
                OnPropertyChanged("IsEnableOkButton");
            }
        }
        
        [Binding]
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        [Binding]
        public void OkButtonClick()
        {
            // Hidden first, so a window the action shows, such as Connecting, stays up.
            Hide();
            if (_onAcept != null)
            {
                _onAcept();
            }

            _onAcept = null;
        }

        [Binding]
        public void CloseButtonClick()
        {
            Hide();
        }

        /// <summary>
        /// Only turns off the window object. The text and button flags keep their last values until
        /// the next Show method sets them again.
        /// </summary>
        public void Hide()
        {
            _window.SetActive(false);
        }

        public void ShowConnecting()
        {
            _window.SetActive(true);
            IsEnableOkButton = false;
            IsEnableCloseButton = false;
            Text = "<size=58>Connecting...</size>";
        }

        public void ShowError()
        {
            _window.SetActive(true);
            IsEnableCloseButton = false;
            IsEnableCloseButton = true;
            Text = "<size=58>Error.</size>";
        }

        /// <summary>
        /// Example: scrapCount 10 and goldCount 4 build a message offering 10 of the SR currency
        /// for 4 of the GO currency, each amount following its enlarged icon. onAcept is kept for
        /// OkButtonClick.
        /// </summary>
        public void ShowRedirect(int scrapCount, int goldCount, Action onAcept)
        {
            _window.SetActive(true);
            IsEnableCloseButton = true;
            IsEnableOkButton = true;
            Text = new StringBuilder()
                    .Append("<size=58>")
                    .Append("Not enough money! Want to buy <size=130%>")
                    .ApendCurrencyIcon(CurrencyType.SR)
                    .Append("</size>")
                    .Append(scrapCount)
                    .Append(" for <size=130%>")
                    .ApendCurrencyIcon(CurrencyType.GO)
                    .Append("</size>")
                    .Append(goldCount)
                    .Append("?")
                    .Append("</size>")
                    .ToString();
                    _onAcept = onAcept;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
