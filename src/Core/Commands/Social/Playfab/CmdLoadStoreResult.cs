/*
 * Carries the store product models loaded by CmdLoadStoreItems together with the success flag. The
 * sequence is stored as given, without copying.
 */
using System.Collections.Generic;
using Core.Commands.Net;

namespace Core.Commands.Social.Playfab
{
    public class CmdLoadStoreResult : NetCommandResult
    {
        public CmdLoadStoreResult(bool isSuccess, IEnumerable<IProductModel> models) 
                                                : base(isSuccess)
        {
            Models = models;
        }

        public IEnumerable<IProductModel> Models { get; private set; }
    }
}
