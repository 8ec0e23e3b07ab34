/*
 * Runs the offline tutorial as one coroutine started in Start, stepping through movement, attack,
 * block and dodge lessons before a free fight. Each lesson enables its button and info panel and
 * waits until the player meets a condition. It then sends an analytics event and hides the panel.
 * Meanwhile the bot is switched between Wait and LowDistance, and the player's stats are restored
 * every frame during the lessons. At the end the Tutor preference is set to 1, which TutorChecker
 * reads.
 */
using System.Collections;
using UnityEngine;
using Core.Character;
using UnityStandardAssets.CrossPlatformInput;

namespace Tutorial
{
    public class TutorManager : MonoBehaviour
    {
        [SerializeField] GameObject[] _stats;
        [SerializeField] GameObject Phase_1_Info;
        [SerializeField] GameObject Phase_2_Info;
        [SerializeField] GameObject Phase_3_Info;
        [SerializeField] GameObject Phase_4_Info;
        [SerializeField] GameObject Phase_5_Info;
        [SerializeField] GameObject _moveButton;
        [SerializeField] GameObject _attackButton;
        [SerializeField] GameObject _blockButton;
        [SerializeField] GameObject _dodgeButton;

        // Use this for initialization
        void Start()
        {
            StartCoroutine(TutorTick());
        }

        IEnumerator TutorTick()
        {
            BattleManager battleManager = FindObjectOfType<BattleManager>();
            // Characters are looked up only after the battle phase is InBattle, checked once per
            // frame, plus a further half second.
            while (battleManager.GetBattlePhase() != BattlePhase.InBattle)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            PhotonPlayerMain[] characters = FindObjectsOfType<PhotonPlayerMain>();
            PhotonPlayerMain player = null;
            PhotonPlayerMain enemy = null;
            // If several characters share a type, the last one found of each type is used.
            for (int i = 0; i < characters.Length; ++i)
            {
                if (characters[i].GetCharacterType() == CharacterType.PlayerOffline)
                {
                    player = characters[i];
                }
                if (characters[i].GetCharacterType() == CharacterType.OpponentOffline)
                {
                    enemy = characters[i];
                }
            }
            PlayerStats playerStats = player.GetStats();
            BotController enemyController = enemy.GetComponent<BotController>();
            enemyController.ChangeState(BotController.States.Wait);
            _moveButton.SetActive(true);
            Phase_1_Info.SetActive(true);
            float moveSum = 0f;
            // Movement is measured as time weighted by input deflection, summing both axes of the
            // cross-platform and standard inputs. For example, holding one axis fully takes 2
            // seconds, and pushing both axes fully takes 1 second.
            while (moveSum < 2f)
            {
                yield return null;
                moveSum += Time.deltaTime * (Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) + Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) +
                    Mathf.Abs(Input.GetAxis("Vertical")) + Mathf.Abs(Input.GetAxis("Horizontal")));
            }
            UnityEngine.Analytics.Analytics.CustomEvent("Tutorial: Movement");
            Phase_1_Info.SetActive(false);
            yield return new WaitForSeconds(1f);
            _attackButton.SetActive(true);
            Phase_2_Info.SetActive(true);
            PlayerStats enemyStats = enemy.GetStats();
            // The lesson ends once the enemy's health percent drops to 0.8 or less; meanwhile the
            // player's starting parameters are restored every frame.
            while (enemyStats.GetHealthPercent() > 0.8f)
            {
                playerStats.SetStartingParams();
                yield return null;
            }
            PlayerController playerController = player.GetComponent<PlayerController>();
            _attackButton.SetActive(false);
            UnityEngine.Analytics.Analytics.CustomEvent("Tutorial: Attack");
            Phase_2_Info.SetActive(false);
            playerController.SetInputsToZero(5f);
            yield return new WaitForSeconds(1f);
            _blockButton.SetActive(true);
            Phase_3_Info.SetActive(true);
            yield return new WaitForSeconds(2f);
            // The bot switches to LowDistance two seconds after the block hint appears.
            enemyController.ChangeState(BotController.States.LowDistance);
            // Completes when the player's animator layer 2 is in the HitBlock state; enemy stamina
            // and player stats are refilled every frame until then.
            while (!player.GetAnim().GetCurrentAnimatorStateInfo(2).IsName("HitBlock"))
            {
                enemyStats.SetStartingStamina();
                playerStats.SetStartingParams();
                yield return new WaitForEndOfFrame();
            }
            _blockButton.SetActive(false);
            UnityEngine.Analytics.Analytics.CustomEvent("Tutorial: Block");
            Phase_3_Info.SetActive(false);
            playerController.SetInputsToZero(5f);
            enemyController.ChangeState(BotController.States.Wait);
            yield return new WaitForSeconds(2f);
            enemyController.ChangeState(BotController.States.LowDistance);
            _dodgeButton.SetActive(true);
            Phase_4_Info.SetActive(true);
            bool dodgeDone = false;
            float dodgeTime = 0f;
            // dodgeTime adds up only the frames in which the player's Immortal parameter is above
            // 0.5 while the enemy's layer 2 plays Combo_0 to Combo_3. The frames need not be
            // consecutive, so two 0.5-second dodges finish the lesson.
            while (dodgeTime < 1f)
            {
                bool playerImmortal = player.GetAnim().GetFloat("Immortal") > 0.5f;
                bool playerHit = enemy.GetAnim().GetCurrentAnimatorStateInfo(2).IsName("Combo_0") ||
                    enemy.GetAnim().GetCurrentAnimatorStateInfo(2).IsName("Combo_1") ||
                    enemy.GetAnim().GetCurrentAnimatorStateInfo(2).IsName("Combo_2") ||
                    enemy.GetAnim().GetCurrentAnimatorStateInfo(2).IsName("Combo_3");
                dodgeDone = playerImmortal && playerHit;
                if (dodgeDone)
                {
                    dodgeTime += Time.deltaTime;
                }
                playerStats.SetStartingParams();
                enemyStats.SetStartingStamina();
                yield return new WaitForEndOfFrame();
            }
            enemyController.ChangeState(BotController.States.Wait);
            _dodgeButton.SetActive(false);
            UnityEngine.Analytics.Analytics.CustomEvent("Tutorial: Dodge");
            Phase_4_Info.SetActive(false);
            playerController.SetInputsToZero(5f);
            yield return new WaitForSeconds(2f);
            playerStats.SetStartingParams();
            // The free fight shows all stat objects and every control, with the bot back in
            // LowDistance.
            for (int i = 0; i < _stats.Length; ++i)
            {
                _stats[i].SetActive(true);
            }
            enemyController.ChangeState(BotController.States.LowDistance);
            Phase_5_Info.SetActive(true);
            _attackButton.SetActive(true);
            _blockButton.SetActive(true);
            _dodgeButton.SetActive(true);
            // Marks the tutorial done, and the coroutine ends while the free fight goes on.
            PlayerPrefs.SetInt("Tutor", 1);
        }
    }
}
