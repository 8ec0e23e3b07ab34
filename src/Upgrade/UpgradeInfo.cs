/*
 * Holds an upgrade's identifier with its start and end times, which are fixed by the constructor.
 */
using System;

namespace Upgrade
{
	[Serializable]
	public sealed class UpgradeInfo
	{
		public readonly string ID;
		public readonly DateTime Start;
		public readonly DateTime End;

		public UpgradeInfo(string id, DateTime start, DateTime end)
		{
			ID = id;
			Start = start;
			End = end;
		}
	}
}
