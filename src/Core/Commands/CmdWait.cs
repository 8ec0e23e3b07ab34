/*
 * A command that runs for a set time, spread over frames, on its own GameObject. Get creates the
 * object and calls Construct, and Execute starts the wait only from the Inited state. On each
 * frame the wait checks the fail condition, calls OnExecute, then adds the frame time, until the
 * executed time reaches the execution time. Pause stops it without resetting progress, and Undo
 * returns it to Inited with zero progress so it can run again.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Core.Commands {

    public class CmdWait : MonoCommand {

        private Action OnComplete;

        private Action OnExecute;

        private Action OnFail;

        private Func<bool> FailCondition;

        public CMDState CurrentState { get; private set; }

        private float _executionTime;

        private float _executedTime;

        /// <summary>
        /// Time left; it can go slightly negative, because the last frame can push the executed
        /// time past the total.
        /// </summary>
        public float EstimateInSeconds {
            get {
                return _executionTime - _executedTime;
            }
        }

        public float ExecutedTime {
            get {
                return _executedTime;
            }
        }

        public float Progress {
            get {
                // Clamped to 0 to 1, so 1.2 s done of 1 s gives 1.
                return Mathf.Clamp01(_executedTime / _executionTime);
            }
        }

        public void Construct(float executionTime, Action onComplete, Action onExecute, Action onFail,
            Func<bool> failCondition) {
            OnComplete = onComplete;
            OnExecute = onExecute;
            OnFail = onFail;
            FailCondition = failCondition;
            _executionTime = executionTime;
            _executedTime = 0;
            CurrentState = CMDState.Inited;
        }

        public override void Execute() {
            // Only the Inited state starts the wait, so a running, paused, complete or failed
            // command ignores Execute until Undo resets it.
            if (CurrentState == CMDState.Inited && CurrentState != CMDState.Paused)
                StartCoroutine(WaitCoroutine());
        }

        private void Fail() {
            StopAllCoroutines();
            CurrentState = CMDState.Fail;
            if (OnFail != null)
                OnFail();
        }

        public void Pause() {
            StopAllCoroutines();
            CurrentState = CMDState.Paused;
        }

        /// <summary>
        /// Not clamped, so a value at or above the execution time makes the next run complete at
        /// once.
        /// </summary>
        public void SetExecutedTime(float time) {
            _executedTime = time;
        }

        private IEnumerator WaitCoroutine() {
            CurrentState = CMDState.Running;
            // For example, 1 s at 0.02 s frames takes about 50 frames. An execution time of zero
            // completes inside Execute without calling OnExecute.
            while (_executedTime < _executionTime) {

                // The fail check happens before OnExecute on each frame, and a failure ends the wait.
                if (FailCondition != null && FailCondition()) {
                    Fail();
                    yield break;
                }

                if (OnExecute != null) {
                    OnExecute();
                }
                // Time is added after OnExecute, so the callback sees the progress from before
                // this frame.
                SetExecutedTime(_executedTime + Time.deltaTime);
                yield return null;
            }
            CurrentState = CMDState.Complete;
            if (OnComplete != null)
                OnComplete();
        }



        public override void Undo() {
            StopAllCoroutines();
            // Resets the state and the progress but keeps the callbacks, so Execute replays the
            // same wait.
            CurrentState = CMDState.Inited;
            _executedTime = 0;
        }

        public static CmdWait Get(float executionTime, Action onComplete,
                Action onExecute = null, Action onFail = null, Func<bool> failCondition = null, bool keepAlive = false) {

            var go = new GameObject("cmdWait_exectionTime:" + executionTime);
            var cmd = go.AddComponent<CmdWait>();
            cmd.Construct(executionTime, onComplete, onExecute, onFail, failCondition);
            // Lets the command object survive scene loads.
            if (keepAlive)
                DontDestroyOnLoad(go);
            return cmd;
        }

        public enum CMDState {
            Inited,
            Running,
            Paused,
            Complete,
            Fail
        }
    }

}
