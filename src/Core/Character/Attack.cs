/*
 * Sets a character's combat animator flags from input and stamina, and resolves a melee hit as a
 * sphere cast from the head bone that damages the first eligible opponent. PhotonPlayerMain builds
 * one per character in Start, calls Attacking on each IK pass and calls Hit from its hit event.
 */
using System;
using UnityEngine;

namespace Core.Character
{
    [Serializable]
    public class Attack
    {
        #region param_const

        private const string ATTACK_SPEED_INPUT_PARAM = "AttackSpeed";
        private const string ATTACK_0_INPUT_PARAM = "isAttack_0";
        private const string ATTACK_1_INPUT_PARAM = "isAttack_1";
        private const string ATTACK_2_INPUT_PARAM = "isAttack_2";
        private const string ATTACK_3_INPUT_PARAM = "isAttack_3";
        private const string DODGE_INPUT_PARAM = "isDodge";
        private const string BLOCK_INPUT_PARAM = "isBlock";
        private const string NEXT_STEP_INPUT_PARAM = "NextStep";
        private const string STOPED_INPUT_PARAM = "isStoped";
        private const string BLOCK_FORCE_INPUT_PARAM = "BlockForce";
        private const string IMMORTAL_INPUT_PARAM = "Immortal";
        private const string STOPED_ATTACK_INPUT_PARAM = "isBadAttack";

        #endregion

        private LayerMask _mask;
        private float _attackLength;
        private float _attackWidth;
        private Animator _anim;
        private Transform _headTrans;

        /// <summary>
        /// Needs a humanoid Animator for the head bone lookup. Attack speed is written to the
        /// animator only here, so later stat changes don't reach it.
        /// </summary>
        public Attack(Animator anim, float attackLength, float attackWidth, float attackSpeed, LayerMask attackLayer)
        {
            _anim = anim;
            _attackLength = attackLength;
            _attackWidth = attackWidth;
            _headTrans = _anim.GetBoneTransform(HumanBodyBones.Head);
            _mask = attackLayer;
            _anim.SetFloat(ATTACK_SPEED_INPUT_PARAM, attackSpeed);
        }

        public void Attacking(bool isDodge, bool isBlock, bool isAttack, bool isStaminaAttack, bool isStaminaBlock, bool isStaminaDodge)
        {
            // A combo step needs attack input while the animator's NextStep value is positive. All
            // three combo flags get the same value, and every flag is also gated by its stamina
            // check.
            var isComboStep = isAttack && _anim.GetFloat(NEXT_STEP_INPUT_PARAM) > Mathf.Epsilon;
            _anim.SetBool(DODGE_INPUT_PARAM, isDodge && isStaminaDodge);
            _anim.SetBool(BLOCK_INPUT_PARAM, isBlock && isStaminaBlock);
            _anim.SetBool(ATTACK_0_INPUT_PARAM, isAttack && isStaminaAttack);
            _anim.SetBool(ATTACK_1_INPUT_PARAM, isComboStep && isStaminaAttack);
            _anim.SetBool(ATTACK_2_INPUT_PARAM, isComboStep && isStaminaAttack);
            _anim.SetBool(ATTACK_3_INPUT_PARAM, isComboStep && isStaminaAttack);
        }

        /// <summary>
        /// Handles only the first entry in the cast's array that is another PhotonPlayerMain with
        /// an enabled, non-immortal animator, then returns. Self hits and non-characters are
        /// skipped.
        /// </summary>
        public void Hit(float damage, bool isBlocked, PhotonPlayerMain damagerMain)
        {
            Ray r = new Ray(_headTrans.position, _headTrans.forward);
            var hits = Physics.SphereCastAll(r, _attackWidth, _attackLength, _mask, QueryTriggerInteraction.Ignore);
            for (var i = 0; i < hits.Length; i++)
            {
                var main = hits[i].transform.GetComponent <PhotonPlayerMain>();
                if (main == null || main == damagerMain) continue;
                var anim = main.GetAnim();
                var isImmortal = anim.GetFloat(IMMORTAL_INPUT_PARAM) > Mathf.Epsilon;
                if (!anim.enabled || isImmortal) continue;
                var blocking = anim.GetFloat(BLOCK_FORCE_INPUT_PARAM) > Mathf.Epsilon;
                // A block counts only when the target's BlockForce is positive and the caller
                // allows blocking; the attacker then gets the bad-attack trigger and no damage.
                // Otherwise the target's block is cleared and damage and impact are applied.
                if (blocking && isBlocked) _anim.SetTrigger(STOPED_ATTACK_INPUT_PARAM);
                else {
                    anim.SetBool(BLOCK_INPUT_PARAM, false);
                    main.GetStats().Damage(damage, damagerMain);
                    main.SetImpact(hits[i].point, hits[i].normal);
                }
                anim.SetTrigger(STOPED_INPUT_PARAM);
                return;
            }
        }
    }
}
