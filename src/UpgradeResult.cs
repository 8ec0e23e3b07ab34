/*
 * Carries the outcome of an upgrade request as a reason plus an untyped payload. The not-enough
 * subclass turns a JSON array payload into a list of resource shortfalls.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class UpgradeResult
{
    public readonly UpgradeResultType Reason;
    public readonly object Data;

    public UpgradeResult(UpgradeResultType reason, object data)
    {
        this.Reason = reason;
        this.Data = data;
    }
}

public class NotEnoughUpgradeResult : UpgradeResult
{
    public NotEnoughUpgradeResult(UpgradeResultType reason, object data) : base(reason, data)
    {
        // If data is not a JArray, the cast yields null and the conversion throws; the message is
        // then logged and Info stays null.
        try
        {
            var json = data as JArray;
            this.Info = json.ToObject<List<ResourceInfo>>();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public IEnumerable<ResourceInfo> Info { get; private set; }

    public sealed class ResourceInfo
    {
        public string Name;

        public int Required;

        public int Owned;
    }
}
