using System;
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Net;
using Core.Commands.Social.Playfab;
using Core.Leveling;
using Localization;
using Shop.Data;
using UnityEngine;

namespace Core.Network
{
    /// <summary>
    /// Signs the player in, then loads what the game needs one request after another: server time,
    /// the version check, levels and shop config, catalog, inventory and characters.
    /// </summary>
    public class NetworkController : SingletonMonoBehaviour<NetworkController>
    {
        private const string LEVELS_ID = "Levels";
        private const string SHOP_CONFIG_ID = "ShopConfig";

        /// <summary>
        /// The server's clock at startup: its time less realtimeSinceStartup, which the upgrade
        /// countdowns add back.
        /// </summary>
        public DateTime ServerTime { get; private set; }

        public void Connect()
        {
            Run(CmdAuthenticate.Get(), OnAuthenticated);
        }

        private void OnAuthenticated(NetCommandResult result)
        {
            if (!result.IsSuccess)
            {
                CmdShowModal.Get(new CmdShowModalData("ui_augh_text_error".Localize(), "ui_try_again".Localize(), Connect, string.Empty, null)).Execute();
                return;
            }

            Run(CmdGetServerTime.Get(), OnServerTime);
        }

        private void OnServerTime(NetCommandResult result)
        {
            ServerTime = ((CmdGetServerTimeResult)result).ServerTime.AddSeconds(-Time.realtimeSinceStartup);
            CmdCheckVersion.Get().Execute();
            Run(CmdGetTitleData.Get(new List<string> { LEVELS_ID, SHOP_CONFIG_ID }), OnTitleData);
        }

        private void OnTitleData(NetCommandResult result)
        {
            var data = result as TitleDataResult;
            if (data != null)
            {
                GameController.Instance.Levels = new LevelTable(data.GetData<List<LevelInfo>>(LEVELS_ID));
                GameController.Instance.ShopConfig = data.GetData<List<ItemModel>>(SHOP_CONFIG_ID);
            }

            Run(CmdGetItemsCatalog.Get(), catalog => Run(CmdGetUserInventory.Get(), OnInventory));
        }

        /// <summary>
        /// Upgrades still running on the server are picked up once the weapons have their entities.
        /// </summary>
        private void OnInventory(NetCommandResult result)
        {
            foreach (var weapon in GameController.Instance.Weapons)
            {
                GameController.Instance.UpgradeController.RestoreUpgrade(weapon);
            }

            CmdGetCharacters.Get().Execute();
        }

        private static void Run(NetCommand command, Action<NetCommandResult> next)
        {
            command.AddListener(next);
            command.Execute();
        }
    }
}
