using Core.Commands.Social.Playfab;
using UnityEngine;

namespace Core.Character
{
    /// <summary>
    /// Runs a battle of its two fighters: types them offline before their Start when the opponent
    /// is this client's bot, starts the battle, and when one dies sends the result to the server.
    /// </summary>
    public class BattleManager : MonoBehaviour
    {
        [SerializeField] private PhotonPlayerMain _player;
        [SerializeField] private PhotonPlayerMain _opponent;

        private BattlePhase _battlePhase;

        public BattlePhase GetBattlePhase()
        {
            return _battlePhase;
        }

        private void Awake()
        {
            // An online opponent's copy belongs to another client: PhotonPlayerMain.Start types
            // both fighters by ownership.
            if (!_opponent.photonView.owner.IsLocal)
                return;

            _player.SetCharacterType(CharacterType.PlayerOffline);
            _opponent.SetCharacterType(CharacterType.OpponentOffline);
        }

        private void Start()
        {
            WatchDeath(_player, false);
            WatchDeath(_opponent, true);

            _battlePhase = BattlePhase.InBattle;
            _player.SetStartBattle(true);
            _opponent.SetStartBattle(true);
        }

        /// <summary>
        /// A dying fighter falls as a ragdoll; the first to die loses the battle.
        /// </summary>
        private void WatchDeath(PhotonPlayerMain fighter, bool isWin)
        {
            fighter.GetStats().OnDie.AddListener(fighter.Die);
            fighter.GetStats().OnDie.AddListener(() => EndBattle(isWin));
        }

        private void EndBattle(bool isWin)
        {
            if (_battlePhase != BattlePhase.InBattle)
                return;

            _battlePhase = isWin ? BattlePhase.Winner : BattlePhase.Looser;

            var isPlayer = _opponent.GetCharacterType() == CharacterType.OpponentOnline;
            var addExp = CmdAddExp.Get(GameController.Instance.CurrentCharacter.CharacterServerUID, isWin);
            addExp.AddListener(expResult =>
            {
                var addScores = CmdAddScoresToLeaderboard.Get(new CmdAddScoresToLeaderboard.Data(isWin, isPlayer));
                addScores.AddListener(scoresResult => _battlePhase = BattlePhase.BattleEnded);
                addScores.Execute();
            });
            addExp.Execute();
        }
    }
}
