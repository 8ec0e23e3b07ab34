/*
 * View model for a loading overlay bound through UnityWeld: each property setter stores its value
 * and raises PropertyChanged with the property's name so bound views re-read it.
 */
using System.ComponentModel;
using UnityWeld.Binding;

namespace Sample.COMMAND.UI
{
    /// <summary>
    /// The loading overlay of CmdShowLoading; its panel is shown while IsShown is true.
    /// </summary>
    [Binding]
    public class LoadingViewModel : SingletonMonoBehaviour<LoadingViewModel>, INotifyPropertyChanged
    {
        private bool _isShown;
        private string _text;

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
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public void Show(string text)
        {
            // Text is set before IsShown, so the panel appears already holding the new message.
            Text = text;
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a listener removed between the null check and the call from
            // making the invoke fail.
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
