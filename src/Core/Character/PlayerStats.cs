/*
 * Keeps a networked fighter's health and stamina, and sends both over the Photon view's stream.
 * SetStats loads the character and weapon values, then refills health and stamina to the new start
 * values. Health and stamina only change while the stamina restorer coroutine is running, so
 * StartStaminaRestoring has to be called before combat counts. The restorer refills stamina once a
 * delay has passed since the last attack, block or dodge. It stops when health reaches zero and
 * clears its field, which freezes any further changes. DieChecker waits for that same zero, raises
 * OnDie and asks the last damager to find a new target.
 */
using System.Collections;
using Localization;
using Photon;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Character {

    [RequireComponent(typeof(PhotonView))]
    public class PlayerStats : Photon.MonoBehaviour, IPunObservable {

        [SerializeField] private float _startHealth = 100f;

        [SerializeField] private float _startStamina = 100f;

        [SerializeField] private float _staminaRestoreSpeed = 5f;

        [SerializeField] private float _staminaRestoreDelay = 3f;

        [SerializeField] private float _attackSpeed = 1f;

        [SerializeField] private float _staminaRate = 25f;

        [SerializeField] private float _staminaRateForDodge = 10f;

        [SerializeField] private float _staminaRateForBlock = 0.5f;
        
        /// <summary>
        /// Current health, synced over the stream; it counts down from _startHealth.
        /// </summary>
        [SerializeField] private float _health;

        /// <summary>
        /// Current stamina, synced over the stream; attacks, blocks and dodges spend it and the
        /// restorer refills it.
        /// </summary>
        [SerializeField] private float _stamina;

        [SerializeField] private float _minDamage;

        [SerializeField] private float _maxDamage;

        /// <summary>
        /// Non-null only while StaminaRestorer runs; ChangeStamina and Damage check it before
        /// changing anything.
        /// </summary>
        private IEnumerator _staminaRestorer;

        [SerializeField] private float _range;

        [SerializeField] private float _splash;

        /// <summary>
        /// Time of the last attack, block or dodge; the restorer waits _staminaRestoreDelay seconds
        /// after it before refilling.
        /// </summary>
        private float _lastPunchTime;

        /// <summary>
        /// Set by Damage and read by DieChecker, so the last player to deal damage is told to pick
        /// a new target.
        /// </summary>
        private PhotonPlayerMain _lastDamager;
        
        private string _characterName;

        public UnityEvent OnDie;

        public UnityEvent OnChangeStaminaForAttack;

        public UnityEvent OnChangeStaminaForBlock;

        public UnityEvent OnChangeStaminaForDodge;

        public UnityEvent OnChangeHealth;

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The other side reads the values back in this same order, health then stamina, so
            // adding a field means adding it here in a matching position.
            stream.Serialize(ref _health);
            stream.Serialize(ref _stamina);
        }


        public void SetStats(CharacterData charData, Items.Types.IWeapon weaponData)
        {
            _startHealth = charData.Health;
            _startStamina = charData.Stamina;
            
            
            _characterName = charData.ID.Localize();

            // Refill health and stamina to the start values just loaded from the character data.
            SetStartingParams();

            _minDamage = weaponData.ActiveProperties.MinDamage;
            _maxDamage = weaponData.ActiveProperties.MaxDamage;
            _staminaRate = weaponData.ActiveProperties.StaminaCostPerStrike;
            _staminaRateForBlock = weaponData.ActiveProperties.StaminaCostPerBlock;
            _staminaRateForDodge = weaponData.ActiveProperties.StaminaCostPerDodge;
            _range = weaponData.ActiveProperties.Range;
            _splash = weaponData.ActiveProperties.Splash;
            _attackSpeed = weaponData.ActiveProperties.AnimationMod;

            Debug.Log("character " + charData.ModelName + " was setted and " + weaponData.ActiveProperties + " was setted to");
        }


        public void SetStartingParams()
        {
            _health = _startHealth;
            _stamina = _startStamina;
        }

        public void SetStartingStamina()
        {
            _stamina = _startStamina;
        }

        public void SetStartingHealth()
        {
            _health = _startHealth;
        }

        public bool CheckDie()
        {
            // Health at or below Epsilon counts as dead, so exactly zero or any negative value
            // returns true.
            return _health <= Mathf.Epsilon;
        }


        public float GetHealth()
        {
            return _health;
        }

        public float GetHealthPercent()
        {
            // Fraction of the start health, for example 25 of 100 gives 0.25; it is not clamped,
            // so negative health gives a negative fraction.
            return _health / _startHealth;
        }


        public float GetStamina()
        {
            return _stamina;
        }

        public float GetStaminaPercent()
        {
            return _stamina / _startStamina;
        }


        /// <summary>
        /// The health-change event fires after health is reduced, and health only drops while a
        /// stamina restorer coroutine is running. The sign of damage is ignored.
        /// </summary>
        public void Damage(float damage, PhotonPlayerMain damagerMain)
        {
            _lastDamager = damagerMain;
            if (_staminaRestorer != null)
                _health -= Mathf.Abs(damage);
            OnChangeHealth.Invoke();
        }


        public bool GetIsStaminaAttack()
        {
            // Strictly greater, so with a cost of 25 a stamina of exactly 25 cannot attack; Abs
            // makes a negative configured cost behave like a positive one.
            return _stamina > Mathf.Abs(_staminaRate);
        }

        public bool GetIsStaminaDodge()
        {
            return _stamina > Mathf.Abs(_staminaRateForDodge);
        }
        
        public bool GetIsStaminaBlock()
        {
            // Block is charged per frame, so it only needs one frame's cost, for example 0.5 times
            // a 0.02 s frame, which is 0.01 stamina.
            return _stamina > Mathf.Abs(_staminaRateForBlock) * Time.deltaTime;
        }

        public float GetAttackSpeed()
        {
            return _attackSpeed;
        }


        public float GetDamage()
        {
            // Unity's float Random.Range includes both ends, so equal min and max always give that
            // exact damage.
            return Random.Range(_minDamage, _maxDamage);
        }


        public void ReduceStaminaForAttack()
        {
            OnChangeStaminaForAttack.Invoke();
            // Restarts the restore delay, so stamina does not refill during a flurry of attacks.
            _lastPunchTime = Time.time;
            ChangeStamina(-Mathf.Abs(_staminaRate));
        }

        public void ReduceStaminaForBlock()
        {
            OnChangeStaminaForBlock.Invoke();
            _lastPunchTime = Time.time;
            // Scaled by frame time, so calling this every frame while blocking drains
            // _staminaRateForBlock per second.
            ChangeStamina(-Mathf.Abs(_staminaRateForBlock) * Time.deltaTime);
        }

        public void ReduceStaminaForDodge()
        {
            OnChangeStaminaForDodge.Invoke();
            _lastPunchTime = Time.time;
            // A dodge costs a fixed amount once, like an attack.
            ChangeStamina(-Mathf.Abs(_staminaRateForDodge));
        }


        public void ChangeStamina(float delta)
        {
            // Nothing is clamped here, and nothing changes while no restorer is running, so spends
            // and refills made then are lost.
            if (_staminaRestorer != null)
                _stamina += delta;
        }


        public void StartStaminaRestoring()
        {
            // Stops any earlier restorer, so only one refills stamina at a time.
            if (_staminaRestorer != null)
            {
                StopCoroutine(_staminaRestorer);
            }

            _staminaRestorer = StaminaRestorer();
            StartCoroutine(_staminaRestorer);
        }


        private IEnumerator StaminaRestorer()
        {
            // Refills once per frame until health drops to zero or below.
            while (_health > 0)
            {
                yield return null;
                // For example, with a 3 s delay and a last punch at 10 s, refilling starts after
                // 13 s at 5 per second. The under-start check can overshoot by one frame's gain.
                if (Time.time - _lastPunchTime > _staminaRestoreDelay && _stamina < _startStamina)
                {
                    ChangeStamina(Time.deltaTime * _staminaRestoreSpeed);
                }
            }

            // Clearing the field makes Damage and ChangeStamina ignore all further changes until
            // StartStaminaRestoring runs again.
            _staminaRestorer = null;
        }

        //Damage splash
        public float GetSplash()
        {
            return _splash;
        }

        public float GetRange()
        {
            return _range;
        }


        public IEnumerator DieChecker()
        {
            // Checks health once per frame; the caller has to run this as a coroutine for OnDie to
            // fire.
            while (_health > 0)
                yield return null;

            OnDie.Invoke();
            // Stays null when nobody has damaged this player, and then no retarget happens.
            if (_lastDamager != null)
            {
                _lastDamager.GetTargetFinder().FindNewTarget();
            }
        }

        public string GetCharacterName()
        {
            return _characterName;
        }

    }

}
