/*
 * Eases the target's scale toward one every frame; for example, at 60 fps with speed 6, a tenth of
 * the remaining gap closes each frame.
 */
using DG.Tweening;
using UnityEngine;

namespace UI
{
    public class Shower : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private float _showSpeed = 6;
        private void Update()
         {
            _rectTransform.localScale = Vector3.Lerp(_rectTransform.localScale,
                Vector3.one, Time.deltaTime * _showSpeed);
        }
    }
}
