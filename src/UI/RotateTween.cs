/*
 * On Start, spins a UI element around its local Z axis, adding _angle every _duration seconds at a
 * linear rate. A _loopCount of -1 loops forever. Objects without a RectTransform are left alone.
 */
using UnityEngine;
using DG.Tweening;

namespace UI
{
	public class RotateTween : MonoBehaviour
	{
		[SerializeField] private LoopType _loop;
		[SerializeField] private float _duration = 1.0f;
		[SerializeField] private int _loopCount = -1;
		[SerializeField] private float _angle = -360f;

		void Start ()
		{
			RectTransform rect = GetComponent<RectTransform>();
			if (rect == null) return;

			rect
				.DORotate(new Vector3(0f, 0f, _angle), _duration, RotateMode.LocalAxisAdd)
				.SetEase(Ease.Linear)
				.SetLoops(_loopCount, _loop);
		}
	}
}
