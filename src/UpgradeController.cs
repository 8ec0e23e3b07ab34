/*
 * Runs weapon upgrades through server commands. Upgrade sends the request, and the reply becomes
 * an UpgradeResult for the caller; a started upgrade also starts a CmdWait countdown that requests
 * completion when it ends. RestoreUpgrade resumes that countdown from the weapon's stored
 * "UpgradeTs". Both collections are keyed by weapon entity ID: _pendingUpgrades blocks a repeat
 * request while a reply is awaited, and _upgradeMap holds running countdowns for SheduledUpgrades.
 * A successful completion stores the new "Level", stops the countdown and raises
 * OnCompleteUpgrade, while a failed one retries after a wait of 3.
 */
using System;
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Net;
using Core.Commands.Social.Playfab;
using Core.Items.Types;
using Core.Network;
using Core.Server;
using UnityEngine;

public class UpgradeController : IUpgradeController
{
	public event Action<string> OnStartUpgrade;
	public event Action<string> OnCompleteUpgrade;

	/// <summary>
	/// Holds at most one countdown per weapon ID, because RunTicker overwrites any existing entry.
	/// </summary>
	private readonly Dictionary<string, CmdWait> _upgradeMap = new Dictionary<string, CmdWait>();
	/// <summary>
	/// Each entry is removed first thing in ProcessServerResult, whatever the outcome.
	/// </summary>
	private readonly List<string> _pendingUpgrades = new List<string>();

	public UpgradeController()
	{

	}

	public void Upgrade (IWeapon weapon, Action<UpgradeResult> onUpgradeResult)
	{
		// A repeat call while the reply is awaited returns without ever invoking onUpgradeResult.
		if (_pendingUpgrades.Contains(weapon.Entity.ID))
			return;

		_pendingUpgrades.Add(weapon.Entity.ID);

		var upgradeCmd = CmdUpgradeItem.Get(weapon);
		upgradeCmd.AddListener(result => ProcessServerResult(result as CmdUpgradeItem.Result, weapon, onUpgradeResult));
		upgradeCmd.Execute();
	}

	public void RestoreUpgrade (IWeapon weapon)
	{
		if (_pendingUpgrades.Contains(weapon.Entity.ID))
			return;

		// Without a stored UpgradeTs there is no running upgrade to resume.
		if (weapon.Entity.ObjectMap == null || !weapon.Entity.ObjectMap.ContainsKey("UpgradeTs"))
			return;

		// UpgradeTs is read as milliseconds since the Unix epoch, and a non-numeric value throws.
		var upgradeTs = long.Parse(weapon.Entity.ObjectMap["UpgradeTs"]);
		// ServerTime plus the time since startup, taken as a span from 1970, so its
		// TotalMilliseconds compares directly with UpgradeTs.
		var serverTime = NetworkController.Instance.ServerTime.AddSeconds (Time.realtimeSinceStartup).Subtract (new DateTime (1970, 1, 1));
		var diff = upgradeTs - serverTime.TotalMilliseconds;

		if (diff > 0)
		{
			var time = TimeSpan.FromMilliseconds(diff);
			// Example: a diff of 90,000 ms gives a 90-second countdown; Convert.ToInt64 rounds to
			// the nearest second.
			RunTicker (weapon, Convert.ToInt64(time.TotalSeconds));
		}
		else
		{
			//server время уже вышло, завершаем апгрейд
			CompleteUpgrade (weapon);
		}
	}

	private void ProcessServerResult (CmdUpgradeItem.Result result, IWeapon weapon, Action<UpgradeResult> callback)
	{
		_pendingUpgrades.Remove(weapon.Entity.ID);

		UpgradeResult response = null;

		// Проверяем ошибки обработки запросов
		if(result == null || !result.IsSuccess)
		{
			// This also covers a reply that is not a CmdUpgradeItem.Result, since the as-cast
			// yields null.
			response = new UpgradeResult(UpgradeResultType.Error, string.Empty);
		}
		else
		{
			// Only NotEnoughResources and UpgradeStarted pass the server's data on to be parsed. A
			// reason outside these four cases leaves response null, and the callback still
			// receives it.
			switch (result.Data.Reason)
			{
				case UpgradeResultType.Error:
					response = new UpgradeResult(UpgradeResultType.Error, string.Empty);
					break;
				case UpgradeResultType.MaxUpgradeReached:
					response = new UpgradeResult(UpgradeResultType.MaxUpgradeReached, string.Empty);
					break;
				case UpgradeResultType.NotEnoughResources:
					response = new NotEnoughUpgradeResult(UpgradeResultType.NotEnoughResources, result.Data.Data);
					break;
				case UpgradeResultType.UpgradeStarted:
					var startedResult = new UpgradeStartedResult(UpgradeResultType.UpgradeStarted, result.Data.Data);
					response = startedResult;
					// The countdown length comes from the server's UpgradeTime, and it is
					// registered before the start event fires.
					RunTicker(weapon, startedResult.Info.UpgradeTime);
					RaiseOnStartUpgrade (weapon);
					break;
			}
		}

		// Отправляем результат
		callback.Invoke(response);
	}

	private void RunTicker (IWeapon weapon, long timeforUpgrade)
	{
		// Запускаем таймер для апгрейда
		var ticker = CmdWait.Get (timeforUpgrade, () => CompleteUpgrade (weapon));
		ticker.Execute();

		if (_upgradeMap.ContainsKey(weapon.Entity.ID))
			_upgradeMap[weapon.Entity.ID] = ticker;
		else
			_upgradeMap.Add (weapon.Entity.ID, ticker);
	}

	private void CompleteUpgrade (IWeapon weapon)
	{
		// Called when a countdown ends, when RestoreUpgrade finds the time already passed, and
		// from SpeedUpByAd.
		var complete = CmdCompleteUpgrade.Get(weapon);
		complete.AddListener(result =>
		{
			if(result.IsSuccess)
			{
				var completeResult = result as CmdCompleteUpgrade.Result;
				
				if(weapon.Entity.ObjectMap == null)
					weapon.Entity.ObjectMap = new Dictionary<string, string>();

				// Level is stored as a string, which Weapon.CurrentLevel parses back.
				if (weapon.Entity.ObjectMap.ContainsKey ("Level"))
					weapon.Entity.ObjectMap["Level"] = completeResult.Data.CurrentLevel.ToString();
				else
					weapon.Entity.ObjectMap.Add ("Level", completeResult.Data.CurrentLevel.ToString());
    				
   				RemoveTicker (weapon);

				Debug.Log ("Upgrade completed");

				// OnCompleteUpgrade fires here and fires again when the inventory refresh replies,
				// whether or not that refresh succeeded.
				RaiseOnCompleteUpgrade  (weapon);

				CmdGetUserInventory getInventory = CmdGetUserInventory.Get();
				getInventory.AddListener((NetCommandResult commandResult) => {
					RaiseOnCompleteUpgrade (weapon);
				});
				getInventory.Execute();
			}
			else
			{
				// A failed completion schedules another attempt, which repeats until the server
				// accepts it.
				var ticker = CmdWait.Get(3, () => CompleteUpgrade(weapon));
				ticker.Execute();
			}
		});
		complete.Execute();
	}

	private void RemoveTicker (IWeapon weapon)
	{
		// The countdown stops too, so a completion sped up by an ad is not requested again.
		CmdWait ticker;
		if (_upgradeMap.TryGetValue(weapon.Entity.ID, out ticker))
			ticker.Undo();
		_upgradeMap.Remove(weapon.Entity.ID);
	}

	public void SpeedUpByAd(IWeapon weapon)
	{
		CompleteUpgrade (weapon);
	}

	public IEnumerable<SheduledUpgrade> SheduledUpgrades ()
	{
		var result = new List<SheduledUpgrade>();
		// Builds a fresh list so callers get a snapshot of remaining times per weapon ID.
		foreach (var keyval in _upgradeMap)
		{
			var upg = new SheduledUpgrade (keyval.Key, keyval.Value.EstimateInSeconds);
			result.Add(upg);
		}
		return result;
	}

	private void RaiseOnStartUpgrade (IWeapon weapon)
	{
		if (OnStartUpgrade != null)
			OnStartUpgrade(weapon.Entity.ID);
	}

	private void RaiseOnCompleteUpgrade (IWeapon weapon)
	{
		if (OnCompleteUpgrade != null)
			OnCompleteUpgrade(weapon.Entity.ID);
	}
}
