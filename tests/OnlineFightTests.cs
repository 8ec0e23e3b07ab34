/*
 * Checks how a networked fighter shares its state. The owner's chosen character and weapon reach
 * its visual and its stats, and what one fighter writes to a PhotonStream is read back by a copy
 * whose view is marked remote. Fighters come from GameTest.Fighter and are activated by hand.
 * Frames or seconds are then advanced so the components run their setup and movement.
 */
using System.Collections.Generic;
using Core.Character;
using UnityEngine;
using Xunit;

public class OnlineFightTests : GameTest
{
    [Fact]
    public void OwnersSkinAndWeaponReachTheVisualAndTheStats()
    {
        // The device account owns Axe, so Weapons[1] can be made the active weapon.
        DevicePlayer("Axe");
        var game = StartGame();
        game.SetCharacter(game.Characters[1]);
        game.SetActiveWeapon(game.Weapons[1]);
        var owner = Fighter("Owner", Vector3.zero, false);
        var models = new List<GameObject> { Named("Character_Knight_01"), Named("Character_Skeleton_01") };
        var weapons = new List<GameObject> { Named("Sword_01"), Named("Axe_01") };
        var visual = owner.gameObject.AddComponent<CharacterVisual>();
        // Both lists follow the order of Characters and Weapons, so the expected model and weapon
        // are each at index 1.
        Set(visual, "_models", models, "_weaponsVisual", weapons, "_animatorControllers", new RuntimeAnimatorController[3]);
        Set(owner.gameObject.AddComponent<CharacterVisualNet>(), "_visual", visual);
        owner.gameObject.SetActive(true);
        // The visual is set to Characters[0] and health to 10 before the frame runs. After the
        // frame, the model is at index 1 and health is 80, which shows the owner's selection
        // overrides both.
        visual.ChangeCharacter(game.Characters[0]);
        Set(owner.GetStats(), "_health", 10f);

        EngineHost.Frames(1);

        Assert.Same(models[1], visual.ActiveModel);
        Assert.Same(weapons[1], visual.CurrentWeaponVisual);
        Assert.Equal(80f, owner.GetStats().GetHealth());
        Assert.Equal(2f, owner.GetStats().GetRange());
        Assert.Equal(CharacterType.PlayerOnline, owner.GetCharacterType());
    }

    [Fact]
    public void StreamedStateIsMirroredByAnObserver()
    {
        StartGame();
        var owner = Fighter("Owner", Vector3.zero, false);
        var copy = Fighter("Copy", new Vector3(0f, 0f, 1f), false);
        // A remote view makes the copy an OpponentOnline fighter, and the test expects it to lose
        // root motion.
        EngineHost.SetRemote(copy.photonView);
        owner.gameObject.SetActive(true);
        copy.gameObject.SetActive(true);
        EngineHost.Frames(1);
        Assert.Equal(CharacterType.OpponentOnline, copy.GetCharacterType());
        Assert.False(copy.GetAnim().applyRootMotion);

        owner.GetStats().Damage(30f, copy);
        owner.GetStats().ReduceStaminaForDodge();
        owner.SetInputs(true, false, false, Vector3.forward, new Vector3(3f, 0f, 1f), Quaternion.identity);
        // The owner's fighter and stats write into one stream, and the copy reads them back in the
        // same order. Swapping the order on either side would mix up the fields.
        var written = new PhotonStream(true, null);
        owner.OnPhotonSerializeView(written, new PhotonMessageInfo());
        owner.GetStats().OnPhotonSerializeView(written, new PhotonMessageInfo());
        var read = new PhotonStream(false, written.ToArray());
        copy.OnPhotonSerializeView(read, new PhotonMessageInfo());
        copy.GetStats().OnPhotonSerializeView(read, new PhotonMessageInfo());

        // 70 and 85 are the owner's health and stamina after 30 damage and one dodge, now seen on
        // the copy.
        Assert.Equal(70f, copy.GetStats().GetHealth());
        Assert.Equal(85f, copy.GetStats().GetStamina());
        // Once the battle starts, the copy moves to the streamed position, x = 3, within a second.
        copy.SetStartBattle(true);
        EngineHost.Seconds(1f);
        Assert.Equal(3f, copy.transform.position.x, 1);
    }
}
