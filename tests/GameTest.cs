using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using Core.Character;
using Core.Network.Social;
using Newtonsoft.Json.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a new machine: the engine and every stand-in server are reset. Helpers build
/// scene objects the way a scene holds them and start the game as the engine does.
/// </summary>
public abstract class GameTest
{
    private static readonly string SampleTitle = PlayFabHost.TitleFile;

    protected GameTest()
    {
        PlayFabHost.TitleFile = SampleTitle;
        EngineHost.Reset();
    }

    /// <summary>The first scene's GameController, run until the server's data is in.</summary>
    protected static GameController StartGame()
    {
        new GameObject("GameController").AddComponent<GameController>();
        EngineHost.Seconds(1f);
        return GameController.Instance;
    }

    /// <summary>The account this device signs in to, made before the game starts.</summary>
    protected static PlayFabPlayer DevicePlayer(params string[] items)
    {
        var player = PlayFabHost.CreatePlayer(PlayFabSettings.DeviceUniqueIdentifier);
        foreach (var item in items) player.Grant(item);
        return player;
    }

    protected static PlayFabPlayer Me
    {
        get { return PlayFabHost.Players.Single(p => p.PlayFabId == GPGSPlayfabSocial.Instance.PlayerID); }
    }

    /// <summary>A copy of the sample title with a change, used from now on.</summary>
    protected static void ChangeTitle(System.Action<JObject> change)
    {
        var title = JObject.Parse(File.ReadAllText(SampleTitle));
        change(title);
        PlayFabHost.TitleFile = Path.GetTempFileName();
        File.WriteAllText(PlayFabHost.TitleFile, title.ToString());
    }

    /// <summary>A scene object: its fields are set before it wakes, as a scene's are.</summary>
    protected static T Make<T>(params object[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        Set(component, fields);
        go.SetActive(true);
        return component;
    }

    /// <summary>Sets serialized fields by name: name, value, name, value...</summary>
    protected static void Set(object target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            var type = target.GetType();
            FieldInfo field = null;
            for (; field == null && type != null; type = type.BaseType)
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, fields[i + 1]);
        }
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    protected static GameObject Named(string name, bool active = false)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    protected static void Call(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }

    /// <summary>
    /// A fighter as the battle scene holds one, with its body parts, effects and foot-step audio;
    /// inactive until the scene wakes it. Its controller starts off, as PhotonPlayerMain turns it on.
    /// </summary>
    protected static PhotonPlayerMain Fighter(string name, Vector3 position, bool bot)
    {
        var go = Named(name);
        go.transform.position = position;
        go.transform.LookAt(new Vector3(0f, 0f, 0.5f));
        var animator = go.AddComponent<Animator>();
        go.AddComponent<CharacterController>();
        var audio = go.AddComponent<AudioSource>();
        new GameObject("Character_Knight_01", typeof(SkinnedMeshRenderer)).transform.parent = go.transform;
        new GameObject("Hips", typeof(Rigidbody)).transform.parent = go.transform;
        go.AddComponent<PlayerStats>();
        go.AddComponent<TargetFinder>();
        var main = go.AddComponent<PhotonPlayerMain>();
        Set(main, "_bloodPref", new GameObject("Blood"), "_dustPref", new GameObject("Dust"));
        Set(Get<FootSteps>(main, "_footSteps"), "_audioSource", audio, "_anim", animator, "_footStepSound", new AudioClip { name = "step" });
        var controller = bot ? (Behaviour)go.AddComponent<BotController>() : go.AddComponent<PlayerController>();
        controller.enabled = false;
        return main;
    }

    /// <summary>
    /// The battle scene: a player at the origin and a bot facing it, or online, another client's
    /// fighter.
    /// </summary>
    protected static BattleManager Battle(out PhotonPlayerMain player, out PhotonPlayerMain opponent, bool online = false)
    {
        player = Fighter("Player", Vector3.zero, false);
        opponent = Fighter(online ? "Opponent" : "Bot", new Vector3(0f, 0f, 1f), !online);
        if (online) EngineHost.SetRemote(opponent.photonView);
        var battle = Make<BattleManager>("_player", player, "_opponent", opponent);
        player.gameObject.SetActive(true);
        opponent.gameObject.SetActive(true);
        return battle;
    }
}
