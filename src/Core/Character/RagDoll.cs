/*
 * Switches a character between an animated and a physics-driven body by toggling all child
 * rigidbodies and the CharacterController together.
 */
using System;
using UnityEngine;

namespace Core.Character
{

    [Serializable]
    public class RagDoll
    {
        private Rigidbody[] _rigidBodyes;
        private CharacterController _charContr;

        public RagDoll(Transform bodyTrans)
        {
            _rigidBodyes = bodyTrans.GetComponentsInChildren <Rigidbody>();
            _charContr = bodyTrans.GetComponent <CharacterController>();
            SetRBStates(true);
        }

        /// <summary>
        /// true makes the rigidbodies kinematic with the controller on (animated); false gives a
        /// physics ragdoll with the controller off.
        /// </summary>
        public void SetRBStates(bool state)
        {
            for (var i = 0; i < _rigidBodyes.Length; i++)
                _rigidBodyes[i].isKinematic = state;

            _charContr.enabled = state;
        }
    }
   

}
