using System;
using UnityEngine.Advertisements;

namespace Core
{
    /// <summary>
    /// Shows ads through Unity Ads and reports how each one ended.
    /// </summary>
    public class AdService
    {
        private static AdService _instance;

        public static AdService Instance
        {
            get { return _instance ?? (_instance = new AdService()); }
        }

        public void Show(string placementId, Action<ShowResult> callback)
        {
            Advertisement.Show(placementId, new ShowOptions { resultCallback = callback });
        }
    }
}
