/*
 * Plays a footstep sound when a foot touches down, detected by short downward raycasts from each
 * foot bone. PhotonPlayerMain calls PlayAudio every physics step during battle.
 */
using System;
using UnityEngine;

namespace Core.Character {

    [Serializable]
    public class FootSteps {
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioClip _footStepSound;
        [SerializeField] private Animator _anim;
        [SerializeField] private float _rayLength = 0.075f;
        private bool _lFootOnGround = true;
        private bool _lFootOnGroundOld = true;
        private bool _rFootOnGround = true;
        private bool _rFootOnGroundOld = true;
        private Ray _ray = new Ray();

        public void PlayAudio () {
            _ray.direction = Vector3.down;
            _ray.origin = _anim.GetBoneTransform (HumanBodyBones.LeftFoot).position;
            _lFootOnGround = Physics.Raycast (_ray, _rayLength);
            _ray.origin = _anim.GetBoneTransform (HumanBodyBones.RightFoot).position;
            _rFootOnGround = Physics.Raycast (_ray, _rayLength);
            // The sound plays only on the change from airborne to grounded since the previous
            // call. Both old flags start true, so a character already standing makes no sound on
            // the first call.
            if (_lFootOnGround && !_lFootOnGroundOld)
                _audioSource.PlayOneShot (_footStepSound);
            if (_rFootOnGround && !_rFootOnGroundOld)
                _audioSource.PlayOneShot (_footStepSound);
            _lFootOnGroundOld = _lFootOnGround;
            _rFootOnGroundOld = _rFootOnGround;
        }
    }
}
