/*
 * Turns controller input into locomotion animator parameters and rotates the body toward a target.
 * It smooths the yaw while moving and flags an in-place turn animation when standing still past a
 * threshold angle.
 */
using System;
using UnityEngine;

namespace Core.Character {
    [Serializable]
    public class Moving {
        #region param_const

        private const string VERTICAL_INPUT_PARAM = "Vert";
        private const string HORIZONTAL_INPUT_PARAM = "Hor";
        private const string STATE_INPUT_PARAM = "State";
        private const string IS_ROT_INPUT_PARAM = "isRot";
        private const string ROT_INPUT_PARAM = "Rot";

        #endregion

        private Animator _anim;
        private float _sens;
        private float _turnThreshold;
        private bool _isRotation;

        public Moving (Animator anim, float sens, float turnThreshold) {
            _anim = anim;
            _sens = sens;
            _turnThreshold = turnThreshold;
        }

        public void SetAnims (Vector3 moveAxis, float deltaTime) {
            // Damp time is 1/sens; PhotonPlayerMain uses sens 30, so each float settles over about
            // 0.033 s.
            _anim.SetFloat (VERTICAL_INPUT_PARAM, moveAxis.z, 1f / _sens, deltaTime);
            _anim.SetFloat (HORIZONTAL_INPUT_PARAM, moveAxis.x, 1f / _sens, deltaTime);
            _anim.SetFloat (STATE_INPUT_PARAM, 1f, 1f / _sens, deltaTime);
        }

        public void Move (Transform bodyTrans, Vector3 targetTransPos, Vector3 moveAxis, float deltaTime) {
            _anim.SetLookAtWeight(1f, 0.7f, 0.9f, 1f, 1f);
            _anim.SetLookAtPosition(targetTransPos);
            Rot (bodyTrans, targetTransPos, Mathf.Abs (moveAxis.x) < Mathf.Epsilon && Mathf.Abs (moveAxis.z) < Mathf.Epsilon, deltaTime);
            
        }

        private void Rot (Transform bodyTrans, Vector3 targetTransPos, bool isRot, float deltaTime) {
            var startRot = bodyTrans.eulerAngles;
            // LookAt only measures the target yaw; the body is set back to startRot, possibly
            // lerped, further down.
            bodyTrans.LookAt(targetTransPos);

            var delta = Mathf.DeltaAngle (bodyTrans.eulerAngles.y, startRot.y);
            _anim.SetFloat (ROT_INPUT_PARAM, delta < 0f ? 1 : -1, 1 / _sens, deltaTime);
            delta = Mathf.Abs (delta);
            // Scaling deltaTime by sens means that at 0.02 s and sens 30 the yaw lerp covers 60%
            // of the remaining angle per call.
            deltaTime *= _sens;
            if (!isRot) {
                startRot.y = Mathf.LerpAngle (startRot.y, bodyTrans.eulerAngles.y, deltaTime);

            } else if (delta > _turnThreshold) _isRotation = true;

            bodyTrans.eulerAngles = startRot;

            if (!_isRotation) return;
            // The turn keeps running while the remaining angle in radians exceeds the scaled
            // delta. With t 0.6, 90° (1.57 rad) keeps turning, while 30° (0.52 rad) ends the turn
            // and clears both flags.
            var isRotating = delta * Mathf.Deg2Rad > deltaTime;
            if (!isRotating) _isRotation = isRot = false;
            _anim.SetBool (IS_ROT_INPUT_PARAM, isRot);
        }
    }
}
