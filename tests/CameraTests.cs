/*
 * Starts a battle, hands a CameraTuner the free-look camera, and checks that after three seconds
 * it follows the player fighter, with the look-at point's z near 3 and the vertical axis at 0.5;
 * holding the right mouse button for two seconds then raises that axis to 1.
 */
using Cinemachine;
using Core.Character;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    [Fact]
    public void CameraFollowsThePlayerFighter()
    {
        StartGame();
        PhotonPlayerMain player, bot;
        Battle(out player, out bot);
        var freeLook = Make<CinemachineFreeLook>();

        Make<CameraTuner>("_cinemachineFreeLook", freeLook);
        EngineHost.Seconds(3f);

        Assert.Same(player.transform, freeLook.Follow);
        Assert.Equal(3f, freeLook.LookAt.position.z, 1);
        Assert.Equal(0.5f, freeLook.m_YAxis.Value, 2);

        EngineHost.SetButton("Mouse1", true);
        EngineHost.Seconds(2f);
        Assert.Equal(1f, freeLook.m_YAxis.Value, 2);
    }
}
