/*
 * Points the owning player at the nearest opponent whose animator is enabled, measured between
 * animator root positions. It skips the player itself and any player of the same character type.
 * The target is that opponent's chest bone. If that bone belongs to a bot, the bot is woken up.
 * When no opponent qualifies, the player's target is set to null.
 */
using UnityEngine;
using Core.Character;

namespace Core.Character {
    public class TargetFinder : MonoBehaviour {

        PhotonPlayerMain _player;

        void Awake() {
            _player = GetComponent<PhotonPlayerMain>();
        }

        public void FindNewTarget()
        {
            var shortestDistance = Mathf.Infinity;
            Transform target = null;
            var animHumanoid = _player.GetAnim();

            foreach(var player in GameObject.FindObjectsOfType<PhotonPlayerMain>())
            {
                if( player == _player) continue;

                var animBot = player.GetAnim();
                if (!animBot.enabled) continue;

                // Squared distance avoids a square root and still orders the candidates the same
                // way.
                var vectorDistance = Vector3.SqrMagnitude(animBot.rootPosition - animHumanoid.rootPosition);

                // The distance test runs before the type test, so only closer candidates are
                // checked for team.
                if (vectorDistance >= shortestDistance) continue;
                if(player.GetCharacterType() == _player.GetCharacterType()) continue;

                
                target = animBot.GetBoneTransform(HumanBodyBones.Chest);
                shortestDistance = vectorDistance;
            }

            if (target != null)
            {                
                // The bot component is searched upward from the chest bone, so it can sit on any
                // parent of the skeleton.
                var bot = target.GetComponentInParent<BotController> ();
                //wake up bot
                if(bot != null)
                    bot.ChangeState(BotController.States.LowDistance);
            }
            // Runs even when nothing was found, so a null target clears the previous one.
            _player.SetTarget (target);
        }

    }
}
