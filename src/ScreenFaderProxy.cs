/*
 * Scene-side wrapper that forwards fades to the ScreenFader singleton and fires its own inspector
 * event once a fade-in completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScreenFaderProxy : MonoBehaviour 
{
    [SerializeField] private UnityEvent OnFadeInComplete;

    public void FadeIn(bool autoOut)
    {
        ScreenFader.Instance.FadeIn(autoOut, () => { OnFadeInComplete.Invoke(); });
    }

    public void FadeOut()
    {
        ScreenFader.Instance.FadeOut();
    }
}
