/*
 * Checks the screen fader. A fade in blocks input through its image and raises its event before
 * the callback. An automatic fade out then follows and unblocks input, while the spinner turns and
 * other DOTween tweens keep running. The proxy forwards fades and its own event, and a second
 * fader removes itself so the first stays the instance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class ScreenFadeTests : GameTest
{
    private static ScreenFader Fader(out Image fade, out Transform spinner)
    {
        fade = Make<Image>();
        spinner = Named("spinner", true).transform;
        // Make sets the image, loading image and spinner before the fader wakes, so they are in
        // place when it starts.
        return Make<ScreenFader>("_fadeImg", fade, "_loadingImg", Make<Image>(), "_loadingTransform", spinner);
    }

    [Fact]
    public void FadeInThenAutoOutRaiseEventsAndCallbacksInOrder()
    {
        Image fade;
        Transform spinner;
        var fader = Fader(out fade, out spinner);
        var order = new List<string>();
        fader.OnFadeInComplete.AddListener(() => order.Add("in"));
        fader.OnFadeOutComplete.AddListener(() => order.Add("out"));
        Assert.False(fade.raycastTarget);
        var other = Named("other", true).transform;
        // A five-second tween on another object, checked at the end to show the fader does not
        // stop other tweens.
        other.DOMove(Vector3.one, 5f);

        fader.FadeIn(true, () => order.Add("callback"));
        Assert.True(fade.raycastTarget);
        // 0.36 seconds covers the fade in. The OnFadeInComplete listener runs before the callback
        // given to FadeIn.
        EngineHost.Seconds(0.36f);

        Assert.Equal(1f, fade.color.a);
        Assert.Equal(new[] { "in", "callback" }, order);
        Assert.True(fade.raycastTarget);

        // Another 0.66 seconds covers the automatic fade out that true asked for.
        EngineHost.Seconds(0.66f);
        Assert.Equal(0f, fade.color.a);
        Assert.Equal(new[] { "in", "callback", "out" }, order);
        Assert.False(fade.raycastTarget);
        Assert.NotEqual(0f, spinner.localEulerAngles.z);
        // Other tweens in the game run on.
        Assert.InRange(other.position.x, 0.1f, 0.3f);
    }

    [Fact]
    public void ProxyForwardsAndASecondFaderReleasesItself()
    {
        Image fade;
        Transform spinner;
        var fader = Fader(out fade, out spinner);
        var done = 0;
        var proxyEvent = new UnityEvent();
        proxyEvent.AddListener(() => done++);
        // The proxy's UnityEvent is set by field name. With false, the screen stays covered until
        // FadeOut is called.
        var proxy = Make<ScreenFaderProxy>("OnFadeInComplete", proxyEvent);

        proxy.FadeIn(false);
        EngineHost.Seconds(0.4f);
        Assert.Equal(1, done);
        Assert.Equal(1f, fade.color.a);

        proxy.FadeOut();
        EngineHost.Seconds(0.7f);
        Assert.Equal(0f, fade.color.a);

        var second = Fader(out fade, out spinner);
        // The second fader is destroyed, which Unity's == reports as null.
        Assert.True(second == null);
        Assert.Same(fader, ScreenFader.Instance);
    }
}
