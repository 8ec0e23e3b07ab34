/*
 * Singleton full-screen fader with a spinning loading icon, driven by DOTween. FadeIn tweens both
 * images to opaque. When the fade image's tween ends, it fires OnFadeInComplete, turns input
 * pass-through back on, can chain straight into FadeOut, and then runs the caller's callback.
 * FadeOut waits DELAY before fading both images out and signals the same way through
 * OnFadeOutComplete. Each fade sets raycastTarget on while it runs, so clicks are blocked only
 * during the tween.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScreenFader : SingletonMonoBehaviour<ScreenFader>
{
    private const float DURATION = 0.35f;
    private const float DELAY = 0.3f;
    private const float ROTATE_DURATION = 0.75f;

    public UnityEvent OnFadeInComplete;
    public UnityEvent OnFadeOutComplete;

    [SerializeField] private Image _fadeImg;
    [SerializeField] private Image _loadingImg;
    [SerializeField] private Transform _loadingTransform;

    /// <summary>
    /// Both images start click-through. The loading icon spins forever from here on, whether it is
    /// visible or not.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        _fadeImg.raycastTarget = false;
        _loadingImg.raycastTarget = false;

        // Incremental looping adds another 180 degrees on each 0.75 s loop instead of snapping
        // back, so the spin is continuous.
        _loadingTransform
            .DOLocalRotate(Vector3.forward * 180f, ROTATE_DURATION, RotateMode.Fast)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Incremental);
    }

    public void FadeIn(bool autoOut)
    {
        FadeIn(autoOut, null);
    }

    public void FadeIn(bool autoOut, Action callback)
    {
        // Only the fade image's tween carries the completion logic. The loading tween just runs
        // alongside it with the same duration and ease.
        _loadingImg.raycastTarget = true;
        _loadingImg
            .DOFade(1f, DURATION)
            .SetEase(Ease.InOutQuad)
            .SetAutoKill(true);

        _fadeImg.raycastTarget = true;
        _fadeImg
            .DOFade(1f, DURATION)
            .SetEase(Ease.InOutQuad)
            .SetAutoKill(true)
            .OnComplete(() =>
            {
                OnFadeInComplete.Invoke();
                _fadeImg.raycastTarget = false;
                _loadingImg.raycastTarget = false;
                if (autoOut)
                {
                    // FadeOut starts before the callback runs. Because of its 0.3 s delay, the
                    // screen stays covered for at least that long.
                    FadeOut();
                }
                if (callback != null)
                {
                    callback();
                }
            });
    }

    public void FadeOut()
    {
        FadeOut(null);
    }

    public void FadeOut(Action callback)
    {
        _loadingImg.raycastTarget = true;
        _loadingImg
            .DOFade(0f, DURATION)
            .SetDelay(DELAY)
            .SetEase(Ease.InOutQuad)
            .SetAutoKill(true);

        _fadeImg.raycastTarget = true;
        _fadeImg
            .DOFade(0f, DURATION)
            .SetDelay(DELAY)
            .SetEase(Ease.InOutQuad)
            .SetAutoKill(true)
            .OnComplete(() =>
            {
                // Completes this fader's loading fade too, before any listener starts a new fade;
                // other tweens in the game run on.
                DOTween.Complete(_loadingImg, false);
                OnFadeOutComplete.Invoke();
                _fadeImg.raycastTarget = false;
                _loadingImg.raycastTarget = false;
                if (callback != null)
                {
                    callback();
                }
            });
    }

    protected override void OnReleaseResource()
    {
        base.OnReleaseResource();
        // Releasing the singleton's resources also destroys its GameObject.
        Destroy(gameObject);
    }
}
