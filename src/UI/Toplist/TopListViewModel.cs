/*
 * Requests the leaderboard once on start, then fills Players with the top records and hides the
 * loading view.
 */
using System.ComponentModel;
using System.Linq;
using Core.Commands.Social.Playfab;
using Leaderboards;
using UI.Forge;
using UnityEngine;
using UnityWeld.Binding;
using static Wallet;

namespace UI.Toplist
{
    [Binding]
    public class TopListViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        [SerializeField] private GameObject _loadingView;
        private ObservableList<PlayerViewModel> _players = new ObservableList<PlayerViewModel>();

        public event PropertyChangedEventHandler PropertyChanged;
       
        [Binding]
        public ObservableList<PlayerViewModel> Players
        {
            get { return _players; }
            private set
            {
                _players = value;
                OnPropertyChanged("Players");
            }
        }
        
        private void Start()
        {
            LeaderboardController.Instance.GetLeaderboard(OnReceiveLeaderboard);
        }

        private void OnReceiveLeaderboard(bool isSuccess, Leaderboard leaderboard)
        {
            // On failure an error is only logged. The loading view stays visible and Players keeps
            // its empty list.
            if (isSuccess == false)
            {
                Debug.LogError("Can't receive leaderboard!");
                return;
            }


            // Keeps the five records with the lowest Position, in that order. Assigning a new list
            // through the setter notifies the Players binding.
            Players = leaderboard.Records.OrderBy(x => x.Position).Take(5).Select(x => new PlayerViewModel(x.Name, x.Position, x.Value))
                    .ToObservableList();
            _loadingView.SetActive(false);
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
