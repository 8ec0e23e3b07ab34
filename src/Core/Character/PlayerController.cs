/*
 * Reads local player input each frame and forwards it, with the current transform pose, to
 * PhotonPlayerMain, which enables this component for local players in Start.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace Core.Character
{
    public class PlayerController : MonoBehaviour
    {
        #region variables

        private float _powerAttackInputTimer;
        private PhotonPlayerMain _playerMain;
        private bool _isAttack;
        private bool _isBlock;
        private bool _isDodge;
        private Vector3 _inputVector;
        private Transform _selfTrans;

        [SerializeField] private float _timeForPowerAttack = 0.2f;

        #endregion

        #region UnityMethods

        private void Start()
        {
            _playerMain = GetComponent<PhotonPlayerMain>();
            _selfTrans = transform;
        }

        private void Update()
        {
            if (_playerMain.GetTarget() == null)
            {
                // With no target, the buttons clear and movement eases to zero. At 60 fps the
                // factor is about 0.083, so each frame keeps roughly 92% of the previous vector.
                SetInputsToZero(Time.deltaTime * 5);
            }
            else
            {
                SetInputs();
            }
            
            _playerMain.SetInputs(_isAttack, _isBlock, _isDodge, _inputVector, _selfTrans.position, _selfTrans.rotation);
        }

        #endregion


        public void SetInputsToZero(float speed)
        {
            _isAttack = false;
            _isBlock = false;
            _isDodge = false;
            _inputVector = Vector3.Lerp(_inputVector, Vector3.zero,
            speed);
        }

        private void SetInputs()
        {
            // A button counts as held when either input system reports it held.
            _isAttack = Input.GetButton("Attack") || CrossPlatformInputManager.GetButton("Attack");
            _isBlock = Input.GetButton("Block") || CrossPlatformInputManager.GetButton("Block");
            _isDodge = Input.GetButton("Jump") || CrossPlatformInputManager.GetButton("Jump");

            // Legacy Input and CrossPlatformInputManager values are added, so keyboard and
            // on-screen controls both work and a combined axis can exceed 1 when both are used at
            // once.
            _inputVector.x = Input.GetAxis ("Horizontal") + CrossPlatformInputManager.GetAxis("Horizontal");
            _inputVector.y = Input.GetAxis ("State") + CrossPlatformInputManager.GetAxis("State");
            _inputVector.z = Input.GetAxis ("Vertical") + CrossPlatformInputManager.GetAxis("Vertical");
        }
        
    }
}
