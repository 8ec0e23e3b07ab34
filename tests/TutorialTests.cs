/*
 * Tests the tutorial by driving TutorManager through its five phases with simulated axis input,
 * animation events and animator states in a battle. It also checks that the completion flag in
 * PlayerPrefs under Tutor is written only at the end. Separately, it tests how TutorChecker
 * chooses between its done and undone events.
 */
using System.Linq;
using Core.Character;
using Tutorial;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void PhasesFollowThePlayersActionsAndSaveTheFlag()
    {
        StartGame();
        PhotonPlayerMain player, bot;
        Battle(out player, out bot);
        var phases = Enumerable.Range(1, 5).Select(i => Named("Phase_" + i)).ToArray();
        var stats = new[] { Named("health"), Named("stamina") };
        var move = Named("move");
        var attack = Named("attack");
        var block = Named("block");
        var dodge = Named("dodge");
        Make<TutorManager>("_stats", stats, "Phase_1_Info", phases[0], "Phase_2_Info", phases[1], "Phase_3_Info", phases[2],
            "Phase_4_Info", phases[3], "Phase_5_Info", phases[4], "_moveButton", move, "_attackButton", attack, "_blockButton", block, "_dodgeButton", dodge);

        // The first phase and its move button are shown once 0.6 seconds have passed.
        EngineHost.Seconds(0.6f);
        Assert.True(phases[0].activeSelf && move.activeSelf);

        // Holding the vertical axis for 2.1 seconds counts as the move action and ends phase one.
        EngineHost.SetOnScreenAxis("Vertical", 1f);
        EngineHost.Seconds(2.1f);
        EngineHost.SetOnScreenAxis("Vertical", 0f);
        Assert.False(phases[0].activeSelf);
        EngineHost.Seconds(1f);
        Assert.True(phases[1].activeSelf && attack.activeSelf);

        while (bot.GetStats().GetHealthPercent() > 0.8f) EngineHost.AnimationEvent(player.gameObject, "SendEvent");
        EngineHost.Seconds(1.1f);
        Assert.False(phases[1].activeSelf);
        Assert.True(phases[2].activeSelf && block.activeSelf);

        EngineHost.Seconds(2f);
        // Entering the HitBlock state on animator layer 2 counts as a successful block.
        EngineHost.SetAnimatorState(player.GetAnim(), 2, "HitBlock");
        EngineHost.Seconds(2.1f);
        Assert.False(phases[2].activeSelf);
        Assert.True(phases[3].activeSelf && dodge.activeSelf);

        // The player is made immortal before the bot's Combo_2 is entered, which completes the
        // dodge phase.
        player.GetAnim().SetFloat("Immortal", 1f);
        EngineHost.SetAnimatorState(bot.GetAnim(), 2, "Combo_2");
        EngineHost.Seconds(1.1f);
        Assert.False(phases[3].activeSelf);
        // The flag is still 0 right after phase four closes; it is saved only when phase five
        // appears two seconds later.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutor"));

        EngineHost.Seconds(2f);
        Assert.True(phases[4].activeSelf && stats.All(s => s.activeSelf) && attack.activeSelf && block.activeSelf && dodge.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutor"));
        Assert.Contains("Analytics.CustomEvent Tutorial: Dodge", EngineHost.Log);
    }

    [Fact]
    public void CheckerTellsDoneFromUndone()
    {
        var said = "";
        var done = new UnityEvent();
        var undone = new UnityEvent();
        done.AddListener(() => said += "done ");
        undone.AddListener(() => said += "undone ");
        var checker = Make<TutorChecker>("_checkTutor", true, "TutorDone", done, "TutorUndone", undone);
        // The second checker is built without _checkTutor, so it keeps that field's default.
        var always = Make<TutorChecker>("TutorDone", done, "TutorUndone", undone);

        checker.CheckTutor();
        PlayerPrefs.SetInt("Tutor", 1);
        checker.CheckTutor();
        checker.SetToDefault();
        // Trace: with no flag the checker says undone, with the flag at 1 it says done, and after
        // SetToDefault the checker without _checkTutor says done.
        always.CheckTutor();

        Assert.Equal("undone done done ", said);
    }
}
