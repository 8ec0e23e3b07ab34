using System.Collections.Generic;
using Core.Character.BotStates;
using UnityEngine;

namespace Core.Character
{
    /// <summary>
    /// Drives an offline opponent: the current state of its state machine runs every frame and hands
    /// its inputs on to PhotonPlayerMain.
    /// </summary>
    public class BotController : MonoBehaviour
    {
        public enum States
        {
            MiddleDistance,
            LowDistance,
            Wait
        }

        /// <summary>
        /// Seconds between two dodges.
        /// </summary>
        private const float DODGE_DELAY = 2f;

        private readonly Dictionary<States, FSMState<BotController, States>> _states = new Dictionary<States, FSMState<BotController, States>>();
        private FSMState<BotController, States> _currentState;
        private PhotonPlayerMain _playerMain;
        private PlayerStats _stats;
        private float _lastDodgeTime = -DODGE_DELAY;

        private void Awake()
        {
            _playerMain = GetComponent<PhotonPlayerMain>();
            _stats = GetComponent<PlayerStats>();

            AddState(new MiddleDistanceState());
            AddState(new LowDistanceState());
            AddState(new WaitState());
            ChangeState(States.MiddleDistance);
        }

        private void Update()
        {
            _currentState.Execute();
        }

        private void AddState(FSMState<BotController, States> state)
        {
            state.Init(this);
            _states.Add(state.StateID, state);
        }

        public void ChangeState(States state)
        {
            if (_currentState != null)
                _currentState.Exit();

            _currentState = _states[state];
            _currentState.Enter();
        }

        public Vector3 GetSelfPos()
        {
            return transform.position;
        }

        public Quaternion GetSelfRot()
        {
            return transform.rotation;
        }

        /// <summary>
        /// True when stamina is at least the share of the start stamina, e.g. 0.75.
        /// </summary>
        public bool IsStaminaEnought(float share)
        {
            return _stats.GetStaminaPercent() >= share;
        }

        /// <summary>
        /// Forward input toward the target beyond the stopping distance, backward inside it, in -1..1;
        /// 0 without a target.
        /// </summary>
        public float GetVertSpeed(float stoppingDistance)
        {
            var target = _playerMain.GetTarget();
            if (target == null)
                return 0f;

            return Mathf.Clamp(Vector3.Distance(GetSelfPos(), target.position) - stoppingDistance, -1f, 1f);
        }

        /// <summary>
        /// Ready when a dodge costs no more stamina than there is and the last one was DODGE_DELAY
        /// seconds ago; a true answer counts as the dodge.
        /// </summary>
        public bool IsReadyForDodge()
        {
            if (Time.time - _lastDodgeTime < DODGE_DELAY || !_stats.GetIsStaminaDodge())
                return false;

            _lastDodgeTime = Time.time;
            return true;
        }

        public void SetInputs(bool isAttack, bool isBlock, bool isDodge, Vector3 inputVector, Vector3 characterPosition, Quaternion characterRotation)
        {
            _playerMain.SetInputs(isAttack, isBlock, isDodge, inputVector, characterPosition, characterRotation);
        }

        public void SetInputsToZero(bool isBlock)
        {
            SetInputs(false, isBlock, false, Vector3.zero, GetSelfPos(), GetSelfRot());
        }
    }
}
