/*
 * Fetches the player's PlayFab characters and wraps each one as a name and server ID in a
 * CharactersDataResult. Before reporting, it marks the matching local characters in GameController
 * as owned. A server character's name is matched against a local character's ID, ignoring case. If
 * the current character is still not owned afterwards, the first owned character, if there is one,
 * is selected. Transport errors are logged and reported as failure, and no local state is touched
 * in that case.
 */
using System;
using System.Collections.Generic;
using Core.Character;
using Core.Commands.Net;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
    public class CmdGetCharacters : NetCommand
    {
        private CmdGetCharacters()
        {
        }
        
        public override void Execute()
        {
            var request = new ListUsersCharactersRequest();
            PlayFabClientAPI.GetAllUsersCharacters(request,OnRequestResult,OnPlayfabError);
        }

        private void OnRequestResult(ListUsersCharactersResult result)
        {
            var list = new List<CharactersDataResult.Character>();
            
            foreach (var c in result.Characters)
            {
                list.Add(new CharactersDataResult.Character
                {
                        serverUID = c.CharacterId,
                        Name =c.CharacterName
                });
            }

            var response = new CharactersDataResult(list,true);
            // ProcessData runs before RaiseOnResult, so listeners already see the updated owned
            // flags and selected character.
            ProcessData(response);
            
            RaiseOnResult(response);
        }

        private void ProcessData(CharactersDataResult data)
        {
            if(!data.IsSuccess)
                return;

            // Characters are only ever set to owned here and never cleared, so a local character
            // missing from the reply keeps its previous IsOwned. If two server characters share a
            // name, Find takes the first one's serverUID.
            foreach (var character in GameController.Instance.Characters)
            {
                var characterItem = data.Characters.Find(c => c.Name.Equals(character.ID,StringComparison.OrdinalIgnoreCase));

                if(characterItem == null)
                    continue;

                character.IsOwned = true;
                character.CharacterServerUID = characterItem.serverUID;
            }

            var currentCharacter = GameController.Instance.CurrentCharacter;

            // The fallback runs only when the current character is unowned. Find picks the first
            // owned character in GameController's list order.
            if (!currentCharacter.IsOwned)
            {
                var ownedCharacter = GameController.Instance.Characters.Find(c => c.IsOwned);

                if(ownedCharacter!=null)
                    GameController.Instance.SetCharacter(ownedCharacter);
            }
                
        }

        private void OnPlayfabError(PlayFabError err)
        {
            Debug.LogError(err.ErrorMessage);
            RaiseOnResult(new NetCommandResult(false));
        }

        public override void Undo()
        {
            throw new System.NotImplementedException();
        }

        public static CmdGetCharacters Get()
        {
            return new CmdGetCharacters();
        }
    }

    public sealed class CharactersDataResult : NetCommandResult
    {
        public readonly List<Character> Characters;
        
        public CharactersDataResult(List<Character> characters, bool isSuccess) : base(isSuccess)
        {
            // The list is copied, so later changes to the caller's list do not show up in
            // Characters.
            Characters = new List<Character>(characters);
        }

        public class Character
        {
            public string serverUID;
            public string Name;
        }
    }
}
