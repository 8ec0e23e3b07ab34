/*
 * View model for a modal window bound through UnityWeld. Show stores the data, announces each text
 * property and the second-button flag, then raises IsShown. Each button method hides the modal and
 * then runs the matching action from the stored data. The text properties read straight from that
 * data and give null until Show is first called.
 */
using System;
using System.ComponentModel;
using Core.Commands;
using UnityWeld.Binding;

namespace Sample.COMMAND.UI
{
    /// <summary>
    /// The modal window of CmdShowModal; its panel is shown while IsShown is true.
    /// </summary>
    [Binding]
    public class ModalViewModel : SingletonMonoBehaviour<ModalViewModel>, INotifyPropertyChanged
    {
        private CmdShowModalData _data;
        private bool _isShown;

        [Binding]
        public bool IsShown
        {
            get { return _isShown; }
            set
            {
                _isShown = value;
                OnPropertyChanged("IsShown");
            }
        }

        [Binding]
        public string Text
        {
            get { return _data == null ? null : _data.Text; }
        }

        [Binding]
        public string ButtonText
        {
            get { return _data == null ? null : _data.ButtonText; }
        }

        [Binding]
        public string SecondButtonText
        {
            get { return _data == null ? null : _data.SecondButtonText; }
        }

        [Binding]
        public bool IsEnableSecondButton
        {
            // The second button is enabled only when its label is non-empty; null data or an empty
            // label leaves it off.
            get { return _data != null && !string.IsNullOrEmpty(_data.SecondButtonText); }
        }

        public void Show(CmdShowModalData data)
        {
            _data = data;
            // These properties have no setters, so each change must be announced by name for bound
            // views to read the new data.
            OnPropertyChanged("Text");
            OnPropertyChanged("ButtonText");
            OnPropertyChanged("SecondButtonText");
            OnPropertyChanged("IsEnableSecondButton");
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }

        [Binding]
        public void ButtonClick()
        {
            Click(_data.OnButton);
        }

        [Binding]
        public void SecondButtonClick()
        {
            Click(_data.OnSecondButton);
        }

        /// <summary>
        /// Hides first, so an action that shows the modal again leaves it shown.
        /// </summary>
        private void Click(Action action)
        {
            Hide();
            // A null action just closes the modal.
            if (action != null)
            {
                action();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
