/*
 * Three states of the bot's state machine. Each Execute runs on the BotController entity, decides
 * attack, block, dodge and movement input, and hands it to SetInputs with the bot's current pose.
 * MiddleDistance and LowDistance switch to each other on stamina thresholds, while Wait only
 * zeroes input.
 */
using UnityEngine;

namespace Core.Character.BotStates
{
    public class MiddleDistanceState : FSMState<BotController, BotController.States>
    {
        #region constants

        private const float STAMINA_FOR_NEXT_ACTION = 0.75f;
        private const float STAMINA_FOR_NEXT_ACTION_IN_CLINCH = 0.4f;
        private const float STOPPING_DISTANCE = 4.5f;

        #endregion

        #region states methods

        public override BotController.States StateID => BotController.States.MiddleDistance;

        public override void Enter()
        {
            
        }

        public override void Execute()
        {
            // isClinch is true when either horizontal coordinate of the bot's own position exceeds
            // 4.5 in magnitude. It lowers the stamina needed to advance from 0.75 to 0.4 and
            // suppresses dodging.
            var isClinch = Mathf.Abs(entity.GetSelfPos().x) > STOPPING_DISTANCE || Mathf.Abs(entity.GetSelfPos().z) > STOPPING_DISTANCE;
                
            if (entity.IsStaminaEnought(
                isClinch ? STAMINA_FOR_NEXT_ACTION_IN_CLINCH : STAMINA_FOR_NEXT_ACTION))
            {
                // The state change does not end this Execute, so this frame's MiddleDistance
                // inputs are still sent.
                entity.ChangeState(BotController.States.LowDistance);
            }

            // Forward speed comes from GetVertSpeed with 4.5 as the distance to hold, and this
            // state never attacks or blocks.
            var actionInput = new Vector3(0f, 1f, entity.GetVertSpeed(STOPPING_DISTANCE));

            var isAttacking = false;
            var isBlocking = false;
            var isDodging = entity.IsReadyForDodge() && !isClinch;

            entity.SetInputs(isAttacking, isBlocking, isDodging, actionInput, entity.GetSelfPos(), entity.GetSelfRot());
        }

        public override void Exit()
        {
           
        }

        #endregion
    }

    public class LowDistanceState : FSMState<BotController, BotController.States>
    {
        #region constants

        private const float STAMINA_FOR_RETREAT = 0.25f;

        #endregion

        private float _attackRange;

        #region states methods

        public override BotController.States StateID => BotController.States.LowDistance;

        public override void Enter()
        {
            // Range is read once on entry, so a stats change during this state isn't seen until
            // the state is entered again.
            _attackRange = entity.GetComponent<PlayerStats>().GetRange();
        }

        public override void Execute()
        {
            // Low stamina sends the bot back to MiddleDistance to restore it.
            if (!entity.IsStaminaEnought(STAMINA_FOR_RETREAT))
            {
                entity.ChangeState(BotController.States.MiddleDistance);
            }

            // Closes in to the weapon's range and attacks once the target is within it.
            var vertSpeed = entity.GetVertSpeed(_attackRange);
            var actionInput = new Vector3(0f, 1f, vertSpeed);

            var isAttacking = vertSpeed <= 0f;

            entity.SetInputs(isAttacking, false, false, actionInput, entity.GetSelfPos(), entity.GetSelfRot());
        }

        public override void Exit()
        {

        }

        #endregion
    }

    public class WaitState : FSMState<BotController, BotController.States>
    {
        public override BotController.States StateID => BotController.States.Wait;

        public override void Enter()
        {
           
        }

        public override void Execute()
        {
            // Passes false to the bot's own SetInputsToZero each frame, keeping the bot idle.
            entity.SetInputsToZero(false);
        }

        public override void Exit()
        {
           
        }
    }

}
