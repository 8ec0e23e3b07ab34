/*
 * Loads the title's PlayFab item catalog and converts each entry into a Core.Items.Catalog.Item
 * with its ID, custom data, display name, class and tags. The resulting Catalog is installed on
 * GameController before success is reported. On error the message is logged, failure is reported
 * and the existing catalog stays as it was.
 */
using System;
using System.Collections.Generic;
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetItemsCatalog:NetCommand
    {
        private CmdGetItemsCatalog()
        {}
            
        public static CmdGetItemsCatalog Get()
        {
            return new CmdGetItemsCatalog();
        }
            
        public override void Execute()
        {
            var request = new GetCatalogItemsRequest();
            PlayFabClientAPI.GetCatalogItems(request,OnCatalogLoaded,OnFail);
        }
        
        private void OnCatalogLoaded(GetCatalogItemsResult result)
        {
            var list = new List<Core.Items.Catalog.Item>();

            foreach (var item in result.Catalog)
            {
                // An item without tags gets an empty list of them.
                var entity = new Core.Items.Catalog.Item(item.ItemId,item.CustomData,item.DisplayName, item.ItemClass, item.Tags == null ? new string[0] : item.Tags.ToArray());
                list.Add(entity);
            }

            var catalog = new Core.Items.Catalog(list);
            // The whole catalog is replaced rather than merged, and this happens before listeners
            // are told of success.
            GameController.Instance.SetCatalog(catalog);
            RaiseOnResult(new NetCommandResult(true));
        }
            
        private void OnFail(PlayFabError err)
        {
            Debug.LogError(err.ErrorMessage);
            RaiseOnResult(new NetCommandResult(false));
        }
            
        public override void Undo()
        {
            throw new NotImplementedException();
        }
            
    }
}
