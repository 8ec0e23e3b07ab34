/*
 * Defines the serializable weapon config, its per-level stats and upgrade costs, and Weapon, which
 * pairs a config with an inventory item. The item's ObjectMap "Level" string selects the active
 * entry of Upgrades, clamped to the list's range. InstancesID decides ownership.
 */
using System;
using System.Collections.Generic;
using Core.Character;
using Core.Items.Types;
using UnityEngine;

namespace Weapons
{
	//Класс используется при создании JSON-конфигов
    [Serializable]
	public class WeaponData
	{
		//Идентификатор данных, отображается в имени файла конфигурации
		public string ID;
		public string Name;
		public WeaponStyleType Style;
		//Имя префаба с моделью
		public string PrefabName;
		//индексируемый список доп. параметров (уровней) оружия
		public List<WeaponLevelData> Upgrades;

		public void AddUpgradeLevel(WeaponLevelData data)
		{
			// Creates the list on first use, so configs without levels can still be extended.
			if(Upgrades == null)
				Upgrades = new List<WeaponLevelData>();
			
			Upgrades.Add(data);
		}

		public void SetUpgradeLevels(List<WeaponLevelData> data)
		{
			// Replaces the list as given; a null here is replaced by a new list on the next
			// AddUpgradeLevel.
			Upgrades = data;
		}
	}

    //Данные по апгрейдам
    [Serializable]
    public class WeaponLevelData
    {
		//Минимальный урон
		public int MinDamage;
		public int MaxDamage;
        public float Range;
        public float Splash;
        //Урон от чарджового удара
        public float PowerStrike;
		public float StaminaCostPerStrike = 10;
		public float StaminaCostPerDodge = 10;
		public float StaminaCostPerBlock = 30;
        public float AnimationMod = 1;
		public int MaxCombo;
		//переопределение префаба для данного уровня
		public string OverridePrefabName;
		public int ComboID;
		public WeaponUpgradeData UpgradeData;
    }

	public class WeaponUpgradeData
	{
		/// <summary>
		/// Keys are currency names, which Wallet.CanUpgrade looks up against balances.
		/// </summary>
		public Dictionary<string, int> UpgradeCosts;
		public float UpgradeTimeInSeconds;
	}

	/// <summary>
	/// Представление об оружии у новой системы
	/// </summary>
	public class Weapon : IWeapon, IConvertable
	{
		public Weapon (InventoryItem entity, WeaponData data)
		{
			Entity = entity;
			Data = data;
		}

		public InventoryItem Entity { get; private set; }

		public bool IsValid() { return Entity != null && Data != null; }

		public WeaponData Data { get; private set; }

	  public int CurrentLevel
		{
			get
			{
				// A missing ObjectMap or Level means level 0, and a non-numeric Level makes
				// int.Parse throw.
				int result = 0;
				
				if(Entity.ObjectMap != null && Entity.ObjectMap.ContainsKey("Level"))
					result = int.Parse(Entity.ObjectMap["Level"]);

				return result;
			}
		}

		public WeaponLevelData ActiveProperties
		{
			get
			{
				// Example: with 3 entries and a stored Level of 5, maxLvl is 2 and the third entry
				// is returned; an empty list makes the index -1 and throws.
				int maxLvl = Data.Upgrades.Count - 1;
				int lvl = Mathf.Clamp(CurrentLevel, 0, maxLvl);
				return Data.Upgrades[lvl];
			}
		}

		public bool IsMaxWeaponLvl()
		{
			// An exact match with the last index: with 3 entries, only a Level of 2 counts.
			return Data.Upgrades.Count - 1 == CurrentLevel;
		}
	  
		public bool IsOwned
		{
		  get
		  {
			// Owned once the item has at least one instance ID.
			return Entity.InstancesID.Length > 0;
		  }
		}
	}
}
