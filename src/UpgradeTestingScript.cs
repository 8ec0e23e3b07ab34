/*
 * Editor context-menu action that upgrades the current weapon and logs the reason returned.
 */
using Core;
using UnityEngine;

public class UpgradeTestingScript: MonoBehaviour
{
	[ContextMenu("Run")]
	void Test()
	{
		var weapon = GameController.Instance.CurrentWeapon;
		GameController.Instance.UpgradeController.Upgrade(weapon, (result) =>
			{
				Debug.Log(result.Reason);
			});
	}

	static System.Action<UpgradeResult> ads;
}
