/*
 * Controllers push attack, block, dodge and movement input plus pose through SetInputs. Photon
 * serialisation syncs those same fields across clients, and the animator IK pass replays them
 * through Moving and Attack, so local and remote copies animate from the same values. Start
 * settles the character type and enables the matching controller, and battle logic runs only after
 * SetStartBattle(true). Remote online opponents are also pulled toward the synced pose in
 * FixedUpdate, and Die hands the body to the ragdoll.
 */
using UnityEngine;

namespace Core.Character {
    [RequireComponent (typeof (PhotonView))]
    public class PhotonPlayerMain : Photon.MonoBehaviour, IPunObservable {
        private const float INTERPOLATE_VALUE = 10f;
        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private FootSteps _footSteps;
        [SerializeField] private GameObject _bloodPref;
        [SerializeField] private GameObject _dustPref;
        private CharacterType _characterType;
        private bool _startBattle;
        private bool _isAttack;
        private bool _isDodge;
        private bool _isBlock;
        private Vector3 _characterPosition;
        private Quaternion _characterRotation;
        private Vector3 _inputVector;
        private Moving _moving;
        private Attack _attack;
        private RagDoll _ragDoll;
        private Transform _targetTrans;
        private Transform _selfTrans;
        private Animator _anim;
        private PlayerStats _stats;
        private TargetFinder _targetFinder;


        #region UnityMethods
        /// <summary>
        /// stream.Serialize writes these fields on the owner and overwrites them on other clients,
        /// in this fixed order, which both sides must share.
        /// </summary>
        public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) {
            stream.Serialize (ref _isAttack);
            stream.Serialize (ref _isDodge);
            stream.Serialize (ref _isBlock);
            stream.Serialize (ref _characterPosition);
            stream.Serialize (ref _characterRotation);
            stream.Serialize (ref _inputVector);
        }

        public void SetCharacterType(CharacterType type)
        {
            _characterType = type;
        }

        public CharacterType GetCharacterType()
        {
            return _characterType;
        }

        private void Awake () {
            _selfTrans = transform;
            _anim = GetComponent <Animator> ();
            _stats = GetComponent <PlayerStats> ();
            _targetFinder = GetComponent<TargetFinder>();
            // Stats start from the local GameController selection; CharacterVisualNet's RPC can
            // replace them later.
            _stats.SetStats(GameController.Instance.CurrentCharacter,GameController.Instance.CurrentWeapon);
           
        }

        private void Start () {

            // A zero enum value means SetCharacterType was not called before Start, so the type is
            // taken from Photon ownership instead.
            if (_characterType == 0) {
                _characterType = photonView.owner.IsLocal ? CharacterType.PlayerOnline : CharacterType.OpponentOnline;
            }
            
            StartCoroutine(_stats.DieChecker());

            switch (_characterType) {
                case CharacterType.PlayerOnline:
                    GetComponent<PlayerController> ().enabled = true;

                    _stats.StartStaminaRestoring();
                    break;
                case CharacterType.OpponentOnline:
                    _anim.applyRootMotion = false;
                    break;
                case CharacterType.PlayerOffline:
                    GetComponent<PlayerController> ().enabled = true;

                    _stats.StartStaminaRestoring();
                    break;
                case CharacterType.OpponentOffline:
                    GetComponent<BotController> ().enabled = true;

                    _stats.StartStaminaRestoring();
                    break;
                default:
                    Debug.Log ("Something wrong :(");
                    break;
            }
            // Attack geometry and speed are captured from stats once, here, so they reflect
            // whatever stats are set by Start.
            _moving = new Moving (_anim, 30f, 60f);
            _attack = new Attack (_anim, _stats.GetRange (), _stats.GetSplash (), _stats.GetAttackSpeed (), _layerForAttack);

            // RagDoll's constructor makes the rigidbodies kinematic and enables the
            // CharacterController, keeping the body animated until Die.
            _ragDoll = new RagDoll (_selfTrans);
        }

        private void OnAnimatorIK () {
            if (!_startBattle) return;
            _moving.SetAnims (_inputVector, Time.deltaTime);
            var isStaminaAttack = _stats.GetIsStaminaAttack();
            var isStaminaBlock = _stats.GetIsStaminaBlock();
            var isStaminaDodge = _stats.GetIsStaminaDodge();
            _attack.Attacking (_isDodge, _isBlock, _isAttack, isStaminaAttack, isStaminaBlock, isStaminaDodge);
            // Without a target, the finder is asked for a new one and movement and facing are
            // skipped this pass; the animator inputs above are still applied.
            if (_targetTrans == null)
            {
                _targetFinder.FindNewTarget();
                return;
            }
            _moving.Move (_selfTrans, _targetTrans.position, _inputVector, Time.deltaTime);
        }

        private void FixedUpdate () {
            if (!_startBattle) return;
            // Once CheckDie reports death, footsteps and interpolation stop.
            if (_stats.CheckDie ()) return;

            _footSteps.PlayAudio ();

            if (_characterType == CharacterType.OpponentOnline)
            {
               // The lerp factor is fixedDeltaTime*10, so at 0.02 s each step covers 20% of the
               // remaining gap to the synced position and rotation.
               InterpolatePosition(Time.fixedDeltaTime * INTERPOLATE_VALUE);
            }
        }

        private void InterpolatePosition(float interpolateTime)
        {
            _selfTrans.position = Vector3.Lerp (_selfTrans.position, _characterPosition, interpolateTime);
            _selfTrans.rotation = Quaternion.Lerp (_selfTrans.rotation, _characterRotation, interpolateTime);
        }

        #endregion

        public void Die()
        {
            // Disabling the animator also makes Attack.Hit skip this character as a target.
            _anim.enabled = false;
            _ragDoll.SetRBStates (false);
        }

        private void SendEvent () {
            // Passing true lets a target with positive BlockForce stop the hit.
            _attack.Hit (_stats.GetDamage (), true, this);
        }

        public void SetStartBattle(bool state) {
            _startBattle = state;
        }
        
        #region targets

        public void SetTarget(Transform newTarget)
        {
          _targetTrans = newTarget;
        }

         public Transform GetTarget()
        {
          return _targetTrans;
        }

        #endregion

        #region controller_methods

         public void SetInputs(bool isAttack,
             bool isBlock, bool isDodge, Vector3 inputVector, Vector3 characterPosition, Quaternion characterRotation)
        {
          _isAttack = isAttack;
          _isBlock = isBlock;
          _isDodge = isDodge;
          _inputVector = inputVector;
          // The position and rotation given here are what Photon sends and what remote copies
          // interpolate toward.
          _characterPosition = characterPosition;
          _characterRotation = characterRotation;
        }

        public void SetImpact(Vector3 impactPos, Vector3 impactRot) {
            // Chooses dust when the first SkinnedMeshRenderer found among the children is named
            // Character_Skeleton_01, and blood otherwise. The spawned effect is destroyed after 5
            // s.
            var dust = GetComponentInChildren<SkinnedMeshRenderer>().gameObject.name == "Character_Skeleton_01";
            var effect = Instantiate (dust ? _dustPref : _bloodPref);
            effect.transform.position = impactPos;
            effect.transform.eulerAngles = impactRot;
            Destroy (effect.gameObject, 5f);
        }
       #endregion

        public Animator GetAnim () {
            return _anim;
        }

        public PlayerStats GetStats () {
            return _stats;
        }

        public TargetFinder GetTargetFinder()
        {
            return _targetFinder;
        }
    }
}
