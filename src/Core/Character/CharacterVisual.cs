/*
 * Holds the serialisable character definition and switches which pre-placed model and weapon
 * object is active on a character, plus the animator controller that matches the weapon style. It
 * applies GameController's current selection in Awake and then follows that selection through
 * GameController's change events while enabled. CharacterVisualNet calls the same change methods
 * with data received over the network.
 */
using System;
using System.Collections.Generic;
using Core.Items;
using Core.Items.Types;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Character
{

    /// <summary>
    /// Serialised with Newtonsoft.Json. The two JsonIgnore fields stay out of the JSON and are
    /// filled at runtime.
    /// </summary>
    [Serializable]
    public class CharacterData
    {
        public string ID;

        public string CharacterName;

        public float Health;

        public float Stamina;

        public string ModelName;

        public float MovingSpeed;

        [JsonIgnore] 
        public string CharacterServerUID;

        [JsonIgnore] 
        public bool IsOwned;
    }

    public class CharacterVisual : MonoBehaviour
    {
        private const int DEFAULT_VALUE = 0;

        [SerializeField] 
        private List<GameObject> _models;

        [SerializeField] 
        private List<GameObject> _weaponsVisual;

        [SerializeField] 
        private RuntimeAnimatorController[] _animatorControllers;

        [SerializeField] 
        private bool _setupAnimatorToActiveModel = true;

        private UnityAction _onCharacterChanged;
        private UnityAction _onWeaponChanged;

        public GameObject ActiveModel { get; private set; }
        
        public GameObject CurrentWeaponVisual { get; private set; }

        private void Awake()
        {
            ChangeCharacter(GameController.Instance.CurrentCharacter);
            ChangeWeapon(GameController.Instance.CurrentWeapon);
        }

        private void OnEnable()
        {
            // The lambdas are kept in fields so OnDisable can remove the exact delegate instances
            // it added.
            _onCharacterChanged = () => { ChangeCharacter(GameController.Instance.CurrentCharacter); };
            _onWeaponChanged = () => { ChangeWeapon(GameController.Instance.CurrentWeapon); };
            GameController.Instance.OnCharacterChanged.AddListener(_onCharacterChanged);
            GameController.Instance.OnWeaponChanged.AddListener(_onWeaponChanged);
        }

        private void OnDisable()
        {
            GameController.Instance.OnCharacterChanged.RemoveListener(_onCharacterChanged);
            GameController.Instance.OnWeaponChanged.RemoveListener(_onWeaponChanged);
        }

        #region change_visual

        public void ChangeRandomCharacter()
        {
            ChangeCharacter(GameController.Instance.Characters.PeekRandomItem());
        }

        /// <summary>
        /// Models are matched by GameObject name against ModelName, ignoring case. With no match,
        /// ActiveModel becomes null and every model stays hidden.
        /// </summary>
        public void ChangeCharacter(CharacterData data)
        {
            if (ActiveModel != null)
                ActiveModel.SetActive(false);

            ActiveModel = _models.Find(a => a.name .Equals(data.ModelName, StringComparison.InvariantCultureIgnoreCase));
            if (ActiveModel != null)
                ActiveModel.SetActive(true);
        }

        public void ChangeWeapon(IWeapon weapon)
        {
            var battle = FindObjectOfType <BattleManager>();
            // Weapon swaps are ignored once a BattleManager in the scene reports an ended, losing
            // or winning phase. With no BattleManager present, the swap goes ahead.
            var battleIsEnded = (battle != null && (battle.GetBattlePhase() == BattlePhase.BattleEnded ||
                                  battle.GetBattlePhase() == BattlePhase.Looser || battle.GetBattlePhase() == BattlePhase.Winner));
            if (battleIsEnded) return;
            if (weapon != null) Debug.Log("weapon was changed on " + weapon.Data.Name);
            
            if (weapon == null) return;
            if (CurrentWeaponVisual != null)
                CurrentWeaponVisual.SetActive(false);

            // Unlike models, weapon objects are matched by exact, case-sensitive name against
            // PrefabName.
            CurrentWeaponVisual = _weaponsVisual.Find(w => w.name == weapon.Data.PrefabName);
            CurrentWeaponVisual.SetActive(true);
            ChangeAnimator(weapon);
        }

        private void ChangeAnimator(IWeapon weapon)
        {
            // When this flag is off, neither the controller nor ComboID is touched.
            if (!_setupAnimatorToActiveModel) return;
            var anim = GetComponent<Animator>();
            // The style picks the controller slot: OneHand uses 0, TwoHand 1 and OneHandShield 2.
            // Any other style keeps the current controller but still sets ComboID.
            switch (weapon.Data.Style)
            {
                case Weapons.WeaponStyleType.TwoHand:
                    anim.runtimeAnimatorController = _animatorControllers[1];
                    break;
                case Weapons.WeaponStyleType.OneHand:
                    anim.runtimeAnimatorController = _animatorControllers[0];
                    break;
                case Weapons.WeaponStyleType.OneHandShield:
                    anim.runtimeAnimatorController = _animatorControllers[2];
                    break;
            }

            anim.SetInteger("ComboID", weapon.ActiveProperties.ComboID);
        }

        #endregion
    }
}
