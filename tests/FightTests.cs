/*
 * Fights offline and online battles through the shared game fixture and checks damage, defence,
 * death, phases and what is reported to the server. FightServer registers fake AddExp and
 * AddLeaderboardScore scripts that keep their arguments in fields, so it must run before a battle
 * ends for the later checks to find them. A hit is applied by firing the attacker's "SendEvent"
 * animation event directly, so no clip has to play. Frames and on-screen axes are driven through
 * EngineHost, and errors logged during a fight are expected to stay empty.
 */
using System.Linq;
using Core;
using Core.Character;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    /// <summary>
    /// The arguments of the latest AddExp call, null until the battle's end reports experience.
    /// </summary>
    private JObject _addExp;
    private JObject _scores;

    private void FightServer()
    {
        PlayFabHost.Register("AddExp", (player, args) =>
        {
            _addExp = args;
            // The reply carries the player's own inventory and currency, so the client's refresh
            // after the call changes nothing else.
            return new { AddExpResult = new { NewLevel = 1 }, Inventory = new GetUserInventoryResult { Inventory = player.Inventory, VirtualCurrency = player.VirtualCurrency } };
        });
        // The assignment expression also yields the arguments, which then serve as the script's
        // reply.
        PlayFabHost.Register("AddLeaderboardScore", (player, args) => _scores = args);
    }

    private static void Hit(PhotonPlayerMain attacker)
    {
        EngineHost.AnimationEvent(attacker.gameObject, "SendEvent");
    }

    [Fact]
    public void OfflineBattleIsFoughtToTheEndAndReported()
    {
        FightServer();
        StartGame();
        PhotonPlayerMain player, bot;
        var battle = Battle(out player, out bot);
        // Forward input held over three frames is expected to push the player's "Vert" animator
        // value above 0.5.
        EngineHost.SetOnScreenAxis("Vertical", 1f);
        EngineHost.Frames(3);

        Assert.Equal(CharacterType.PlayerOffline, player.GetCharacterType());
        Assert.Equal(CharacterType.OpponentOffline, bot.GetCharacterType());
        Assert.Equal(BattlePhase.InBattle, battle.GetBattlePhase());
        Assert.True(player.GetComponent<PlayerController>().enabled);
        Assert.True(bot.GetComponent<BotController>().enabled);
        // Each fighter targets the chest bone of the other.
        Assert.Same(bot.GetAnim().GetBoneTransform(HumanBodyBones.Chest), player.GetTarget());
        Assert.Same(player.GetAnim().GetBoneTransform(HumanBodyBones.Chest), bot.GetTarget());
        Assert.True(player.GetAnim().GetFloat("Vert") > 0.5f);
        // The bot is inside its weapon's reach, so its low-distance state backs off while attacking.
        Assert.True(bot.GetAnim().GetFloat("Vert") < 0f);
        Assert.Equal(100f, bot.GetStats().GetHealth());

        Hit(player);
        var health = bot.GetStats().GetHealth();
        // One hit from full health of 100 is expected to take between 10 and 20.
        Assert.InRange(health, 80f, 90f);
        // The hit spawns a blood effect, found as the last Transform in the scene.
        Assert.Equal("Blood", Object.FindObjectsOfType<Transform>().Last().name);

        // A block value of 1 stops the second hit and an immortal value of 1 stops the third; both
        // are reset so the loop below can land hits.
        bot.GetAnim().SetFloat("BlockForce", 1f);
        Hit(player);
        bot.GetAnim().SetFloat("BlockForce", 0f);
        bot.GetAnim().SetFloat("Immortal", 1f);
        Hit(player);
        Assert.Equal(health, bot.GetStats().GetHealth());
        bot.GetAnim().SetFloat("Immortal", 0f);

        while (!bot.GetStats().CheckDie()) Hit(player);
        EngineHost.Frames(1);

        // Death turns the bot into a ragdoll: its animator and CharacterController are switched
        // off, its body rigidbody is left to physics, and the player loses its target.
        Assert.False(bot.GetAnim().enabled);
        Assert.False(bot.GetComponent<CharacterController>().enabled);
        Assert.False(bot.GetComponentInChildren<Rigidbody>().isKinematic);
        Assert.Null(player.GetTarget());
        Assert.Equal(BattlePhase.Winner, battle.GetBattlePhase());

        // Two more frames let the end-of-battle reports reach the server; isPlayer is false
        // because the opponent was a bot.
        EngineHost.Frames(2);
        Assert.Equal(Me.Characters.Single().CharacterId, (string)_addExp["charId"]);
        Assert.True((bool)_addExp["isWin"]);
        Assert.True((bool)_scores["isWin"]);
        Assert.False((bool)_scores["isPlayer"]);
        Assert.Equal(BattlePhase.BattleEnded, battle.GetBattlePhase());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PlayerWhoDiesFirstLoses()
    {
        FightServer();
        StartGame();
        PhotonPlayerMain player, bot;
        var battle = Battle(out player, out bot);
        EngineHost.Frames(2);

        while (!player.GetStats().CheckDie()) Hit(bot);
        EngineHost.Frames(1);
        Assert.Equal(BattlePhase.Looser, battle.GetBattlePhase());

        // Killing the bot after the player has died still reports a loss, so the first death
        // decides the result.
        bot.GetStats().Damage(1000f, player);
        EngineHost.Frames(3);
        Assert.False((bool)_addExp["isWin"]);
        Assert.Equal(BattlePhase.BattleEnded, battle.GetBattlePhase());
    }

    [Fact]
    public void OnlineBattleKeepsOwnershipTypesAndScoresAsPlayer()
    {
        FightServer();
        StartGame();
        PhotonPlayerMain player, opponent;
        // The third argument asks for an online battle, giving both fighters the online character
        // types.
        var battle = Battle(out player, out opponent, true);
        EngineHost.SetOnScreenAxis("Vertical", 1f);
        EngineHost.Frames(3);

        Assert.Equal(CharacterType.PlayerOnline, player.GetCharacterType());
        Assert.Equal(CharacterType.OpponentOnline, opponent.GetCharacterType());
        Assert.True(player.GetAnim().GetFloat("Vert") > 0.5f);

        // 1000 damage is far above the 100 health, so one call kills the player.
        player.GetStats().Damage(1000f, opponent);
        EngineHost.Frames(3);
        Assert.False((bool)_scores["isWin"]);
        Assert.True((bool)_scores["isPlayer"]);
        Assert.Equal(BattlePhase.BattleEnded, battle.GetBattlePhase());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StepsSoundWhenAFootLands()
    {
        StartGame();
        PhotonPlayerMain player, bot;
        Battle(out player, out bot);
        EngineHost.Frames(2);
        var foot = player.GetAnim().GetBoneTransform(HumanBodyBones.LeftFoot);

        // With the foot raised 0.5, no step sound has played yet.
        foot.localPosition = new Vector3(0f, 0.5f, 0f);
        EngineHost.Frames(1);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("AudioSource.PlayOneShot"));
        foot.localPosition = Vector3.zero;
        EngineHost.Frames(1);

        // Lowering the foot back to zero must log exactly one step sound for the player.
        Assert.Single(EngineHost.Log, "AudioSource.PlayOneShot step on Player");
    }
}
