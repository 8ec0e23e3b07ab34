/*
 * Base for commands that finish later, through a callback, and report a NetCommandResult to their
 * listeners. Subclasses call RaiseOnResult from their success and error handlers.
 */
using System;
using Core.Commands;

namespace Core.Commands.Net
{
    
	public abstract class NetCommand : Command
	{

		protected Action<NetCommandResult> OnResult;


		public void AddListener(Action<NetCommandResult> listener)
		{
			OnResult += listener;
		}


		public void RemoveListener(Action<NetCommandResult> listener)
		{
			OnResult -= listener;
		}


		protected void RaiseOnResult(NetCommandResult result)
		{
			// With no listener attached, the result is dropped.
			if (OnResult != null)
				OnResult (result);
		}
	}


    public class NetCommandResult
    {

		/// <summary>
		/// True only when the request and any checks made by the command succeeded.
		/// </summary>
		public readonly bool IsSuccess;

        public NetCommandResult(bool isSuccess)
        {
			IsSuccess = isSuccess;

        }

    }


}
