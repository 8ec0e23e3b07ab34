/*
 * Keeps each networked character's look in step across clients. The owner broadcasts its chosen
 * character index and weapon prefab name once, and every receiving client applies them to the
 * local visual and stats.
 */
using System;
using UnityEngine;
using Core;
using Core.Character;
using Core.Items.Types;

public class CharacterVisualNet : Photon.MonoBehaviour
{
    [SerializeField]
    private CharacterVisual _visual;

    public void Start()
    {
        // The call is buffered, so players who join later still replay it.
        if (photonView.owner.IsLocal)
            photonView.RPC("RpcApplySkin", PhotonTargets.AllBuffered, SingletonMonoBehaviour<GameController>.Instance.Characters.IndexOf(SingletonMonoBehaviour<GameController>.Instance.CurrentCharacter), SingletonMonoBehaviour<GameController>.Instance.CurrentWeapon.Data.PrefabName);
    }

    [PunRPC]
    private void RpcApplySkin(int skinID, string weaponId)
    {
        // The index is resolved against the receiver's own Characters list, so all clients need
        // the same list order.
        var characterData = SingletonMonoBehaviour<GameController>.Instance.Characters[skinID];
        _visual.ChangeCharacter(characterData);

        var weapon = SingletonMonoBehaviour<GameController>.Instance.Weapons.Find(w => w.Data.PrefabName.Equals(weaponId, StringComparison.OrdinalIgnoreCase));
        _visual.ChangeWeapon(weapon);
        Debug.LogFormat("setup character {0} with id:{1}", photonView, skinID);
        GetComponent<Core.Character.PlayerStats>().SetStats(characterData, weapon);
    }
}
