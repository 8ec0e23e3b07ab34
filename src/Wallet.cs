/*
 * Keeps currency balances as SafeFloat values keyed by currency name, and raises OnCurrencyChanged
 * after each Change or Set. Reading a currency that is not yet present adds it at zero, so reads
 * and affordability checks also create entries. CanUpgrade compares a weapon's upgrade costs,
 * keyed by name strings, against these balances.
 */
using System;
using System.Collections.Generic;
using Core.Items.Types;
using UnityEngine;

public class Wallet : SingletonMonoBehaviour<Wallet>  
{
	public enum CurrencyType
	{
		GO,
		SR,
		Resource2,
		Resource3,
		RM,
		RV,
	}

	public event Action OnCurrencyChanged;

	public Dictionary<string, SafeFloat> _currencies = new Dictionary<string, SafeFloat> ();

    public float Get(CurrencyType type)
    {
        return Get(type.ToString());
    }

    public float Get(string type)
    {
        if (!_currencies.ContainsKey(type))
            _currencies.Add(type, 0f);

        return _currencies[type];
    }

    public void Change (CurrencyType type, int value)
	{
        float amount = Get(type);

		// A debit that would go negative throws and leaves the balance untouched: with 5 held, a
		// change of -7 throws, while -5 leaves 0.
		if (amount + value < 0)
			throw new ArgumentOutOfRangeException ("Not enought " + type);
		
		// The new total is rounded to a whole number before it is stored.
		_currencies[type.ToString()] = Mathf.RoundToInt (amount + value);

		if (OnCurrencyChanged != null)
			OnCurrencyChanged();
	}

	public void Set (CurrencyType type, int value)
	{
		float amount = Get(type);

		if (value < 0)
			throw new ArgumentOutOfRangeException ("Currency can't be less than zero");

		_currencies[type.ToString()] = value;

		if (OnCurrencyChanged != null)
			OnCurrencyChanged();
	} 

	/// <summary>
	/// Возможность купить
	/// </summary>
	/// <param name="currency">Валюта</param>
	/// <param name="value">Цена</param>
	/// <returns></returns>
	public bool CanBuy (CurrencyType currency, int value)
	{
		float amount = Get(currency);
		// Example: with 10 held, a price of 10 can be bought.
		return amount >= value;
	}

	public bool CanUpgrade (IWeapon weapon)
	{
		if (weapon == null)
			return false;
		
		// Starts true, so a weapon with no UpgradeData or no costs counts as upgradable.
		bool result = true;

		if(weapon.ActiveProperties.UpgradeData != null && weapon.ActiveProperties.UpgradeData.UpgradeCosts != null)
			foreach (var val in weapon.ActiveProperties.UpgradeData.UpgradeCosts) 
			{
				// Every listed currency must cover its cost; a single shortfall makes the result
				// false.
				result &= Get(val.Key) >= val.Value;
			}

		return result;
	}
}
