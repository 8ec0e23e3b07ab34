/*
 * Compares this build's version number with the AppVersion entry in PlayFab title data. A loading
 * indicator is shown during the check and hidden again in every path. A higher server number opens
 * an update window that sends the user to the store and then reopens itself. An equal or lower
 * number does nothing more. Any exception while reading the result, including a failed request or
 * missing data, shows a retry window whose button runs Execute again.
 */
using System;
using System.Collections.Generic;
using Core.Commands.UI;
using Localization;
using Core.Commands.Net;
using Sample.COMMAND.UI;
using UnityEngine;

namespace Core.Commands.Social.Playfab
{
	public class CmdCheckVersion : NetCommand
	{
        /// <summary>
        /// This build's version; a server value above it forces an update, for example 6 against 5.
        /// </summary>
        private const int
        APP_VERSION = 5;

        private const string
		APP_VERSION_ID = "AppVersion";

        private ICommand
        _loadingCmd;

        private CmdCheckVersion(){
            // Created once, so retries through Execute show and hide the same loading command.
            _loadingCmd = CmdShowLoading.Get("ui_version_check".Localize(), () => false );
        }

		public static CmdCheckVersion Get()
		{
			return new CmdCheckVersion();
		}

		public override void Execute()
		{
            _loadingCmd.Execute();
            var cmdGetTitleData = CmdGetTitleData.Get (new List<string>{APP_VERSION_ID});

			cmdGetTitleData.AddListener(OnTitleDataReceived);

			cmdGetTitleData.Execute ();

        }


        void OnTitleDataReceived(NetCommandResult result)
        {

            try{
                // A failed request gives a result that is not TitleDataResult, so data is null.
                // The next line then throws, and the catch shows the retry window.
                var data = result as TitleDataResult;

                var appVersionData = data.GetData<AppVersionData> (APP_VERSION_ID);

			    if (APP_VERSION < appVersionData.AppVersion)
			    {
			    	ShowRedirectModalWindow ();
			    }
                else{
                }
            }catch(Exception)
            {
                var cmdShowModal = CmdShowModal.Get(new CmdShowModalData("ui_version_check_error".Localize(), "ui_try_again".Localize(), Execute, string.Empty, null));
               cmdShowModal.Execute();
            }finally{
                // Runs on success, on update and on error, so the loading indicator is always
                // hidden.
                _loadingCmd.Undo();
            }

		}


        void ShowRedirectModalWindow()
	    {
                var RedirectModalWindow = CmdShowModal.Get(new CmdShowModalData("ui_update_app_message".Localize(), "ui_update_btn".Localize(), () =>
                {
                    RedirectToStore();
                    // Reopening the window after each store redirect keeps the user blocked until
                    // the app is updated.
                    ShowRedirectModalWindow();
                }, string.Empty, null));

                RedirectModalWindow.Execute();

        }

        void RedirectToStore()
        {
            Application.OpenURL ("market://details?id=com.IxreVik.SlashPolygon");
        }


		public override void Undo ()
		{
		}

		private sealed class AppVersionData
		{
			/// <summary>
			/// Name has to match the JSON key stored in the AppVersion title data entry.
			/// </summary>
			public int AppVersion;
		}




	}




}
