/*
 * Checks small scene behaviours: DoMove tweens switched by AnimationsToggle, an endless
 * RotateTween, a Shower scale-in, ActivitySwitcher, a social link button, a gizmo, the TextMesh
 * Pro Benchmark03 spawner, and the upgrade testing script logging the server's reason. Most are
 * built with Make, so their fields are set before they wake. Timing is checked by advancing engine
 * seconds.
 */
using System.Linq;
using AltaTo;
using PlayFab;
using TMPro;
using UI;
using UnityEngine;
using Xunit;

public class SmallBehaviourTests : GameTest
{
    [Fact]
    public void MovesRotationsAndScalesPlayOverTime()
    {
        var onTrue = Make<DoMove>("ToPosition", new Vector2(4f, 2f), "Time", 1f);
        var onFalse = Make<DoMove>("Time", 1f);
        onFalse.transform.position = new Vector3(3f, 3f, 0f);
        // The false move gets no target field. SetPosition stores (3, 3, 0) as its target, and the
        // object then goes back to the origin, so the tween has a distance to cover.
        onFalse.SetPosition();
        onFalse.transform.position = Vector3.zero;
        var toggle = Make<AnimationsToggle>("AnimationOnTrue", onTrue, "AnimationOnFalse", onFalse);
        var rotating = new GameObject("spinner", typeof(RectTransform));
        rotating.SetActive(false);
        // A rotation of -360 degrees per second gives -72 after 0.2 seconds, which
        // localEulerAngles reports as 288.
        Set(rotating.AddComponent<RotateTween>(), "_duration", 1f, "_loopCount", -1, "_angle", -360f);
        rotating.SetActive(true);
        var shown = new GameObject("popup", typeof(RectTransform)).transform;
        shown.localScale = Vector3.zero;
        Make<Shower>("_rectTransform", shown);

        toggle.Go(true);
        // Both moves start at once. After 0.5 of its 1 second, onTrue has gone from x = 0 halfway
        // to 4, so x = 2.
        toggle.Go(false);
        EngineHost.Seconds(0.2f);
        Assert.Equal(288f, rotating.transform.localEulerAngles.z, 1);
        EngineHost.Seconds(0.3f);

        Assert.Equal(2f, onTrue.transform.position.x, 3);
        Assert.InRange(shown.localScale.x, 0.9f, 1f);
        // By 1.1 seconds both one-second moves have reached their targets.
        EngineHost.Seconds(0.6f);
        Assert.Equal(new Vector3(4f, 2f, 0f), onTrue.transform.position);
        Assert.Equal(new Vector3(3f, 3f, 0f), onFalse.transform.position);
    }

    [Fact]
    public void SwitchLinkGizmoAndLabelsDoTheirPart()
    {
        var switcher = Make<ActivitySwitcher>();
        switcher.IsActive = false;
        Assert.False(switcher.gameObject.activeSelf);
        // Go opens the URL, which the engine host records in its log.
        Make<SocialButton>("_url", "https://example.org/game").Go();
        var gizmo = Make<DrawGizmo>("_size", 2f);
        gizmo.transform.position = new Vector3(1f, 0f, 0f);
        // OnDrawGizmos is private, so it is called by reflection. It draws a sphere at the
        // object's position with _size, in green.
        Call(gizmo, "OnDrawGizmos");
        Make<TMPro.Examples.Benchmark03>("NumberOfNPC", 3);
        var font = new Font { material = new Material() };
        // With SpawnType 1 and a font, the spawner makes TextMesh objects that use the font's
        // material. The first spawner, left at its default, makes centred "@" TextMeshPro labels.
        // Each makes as many as NumberOfNPC.
        Make<TMPro.Examples.Benchmark03>("SpawnType", 1, "TheFont", font, "NumberOfNPC", 2);
        EngineHost.Frames(1);

        Assert.Contains("Application.OpenURL https://example.org/game", EngineHost.Log);
        Assert.Contains("Gizmos.DrawSphere at (1.00, 0.00, 0.00) size 2", EngineHost.Log);
        Assert.Equal(Color.green, Gizmos.color);
        Assert.Equal(3, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@" && t.alignment == TextAlignmentOptions.Center));
        var meshes = Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(2, meshes.Length);
        Assert.All(meshes, m => Assert.Same(font.material, m.GetComponent<Renderer>().sharedMaterial));
    }

    [Fact]
    public void UpgradeTestingScriptLogsTheServersReason()
    {
        // The server function answers with only a reason, and the script logs that reason as its
        // last log line.
        PlayFabHost.Register("OnStartUpgrade", (player, args) => new { Reason = "MaxUpgradeReached" });
        StartGame();

        Call(Make<UpgradeTestingScript>(), "Test");
        EngineHost.Frames(1);

        Assert.Equal("MaxUpgradeReached", EngineHost.Log.Last());
    }
}
