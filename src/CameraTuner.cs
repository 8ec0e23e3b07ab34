using UnityEngine;
using System.Collections;
using Cinemachine;
using Core.Character;

public class CameraTuner : MonoBehaviour
{
    [SerializeField] private CinemachineFreeLook _cinemachineFreeLook;
    [SerializeField] private float _cameraSens = 2;
    private bool _isTargetFound;
    private Transform _playerTransform;
    private Transform _targetForCamTransform;

    #region UnityMethods

    private void Start()
    {
        StartCoroutine(FindTargetForCam());
    }

    private void Update()
    {
        if (!_isTargetFound)
            return;

        var targetPosition = _playerTransform.position + _playerTransform.forward * 3;
        _targetForCamTransform.position = Vector3.Lerp(_targetForCamTransform.position,
            targetPosition, Time.deltaTime * _cameraSens);

        var isClose = false;
#if !MOBILE_CAMERA
         isClose = Input.GetKey(KeyCode.Mouse1) || Input.GetKey(KeyCode.Mouse0);
#endif
        _cinemachineFreeLook.m_YAxis.Value = Mathf.Lerp(_cinemachineFreeLook.m_YAxis.Value, isClose ? 1f : 0.5f, Time.deltaTime * 5f);
    }

    #endregion

    private IEnumerator FindTargetForCam()
    {
        while (!_isTargetFound)
        {
            var playerMains = FindObjectsOfType<PhotonPlayerMain>();

            for (var i = 0; i < playerMains.Length; i++)
            {
                if (playerMains[i].GetCharacterType() == CharacterType.PlayerOffline ||
                    playerMains[i].GetCharacterType() == CharacterType.PlayerOnline)
                {
                    _cinemachineFreeLook.Follow = playerMains[i].transform;
                    _playerTransform = playerMains[i].transform;
                    _targetForCamTransform = new GameObject("CameraTarget").transform;
                    _cinemachineFreeLook.LookAt = _targetForCamTransform;
                    
                    _isTargetFound = true;
                    
                    break;
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }
}
