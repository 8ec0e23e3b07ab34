/*
 * Parses the data of a started upgrade as a JSON object into CompleteInfo. If the data is not a
 * JObject or cannot be converted, the error message is logged and Info stays null.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class UpgradeStartedResult : UpgradeResult
{
	public UpgradeStartedResult(UpgradeResultType reason, object data) : base(reason, data)
    {
        try
        {
            var jo = data as JObject;
            Info = jo.ToObject<CompleteInfo>();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }

    }

    public CompleteInfo Info { get; private set; }

    public sealed class CompleteInfo
    {
        /// <summary>
        /// Countdown length that UpgradeController passes to its ticker.
        /// </summary>
        public long UpgradeTime;
    }
}
