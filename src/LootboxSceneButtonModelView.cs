/*
 * Keeps the bound LootboxCount equal to the summed inventory counts of the IDs in LootBoxesID,
 * recomputing it on Start and on every inventory change and raising PropertyChanged so bindings
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using Core;
using Core.Character;
using UnityEngine.Events;
using System.ComponentModel;
using System.Linq;

	[Binding]
	public class LootboxSceneButtonModelView : MonoBehaviour, INotifyPropertyChanged
	{
		private int _lootboxCount;

		public event PropertyChangedEventHandler PropertyChanged;

		public string[] LootBoxesID = new string[0];

		[Binding]
		public int LootboxCount
		{
			get { return _lootboxCount; }
			set
			{
				_lootboxCount = value;
				OnPropertyChanged("LootboxCount");
			}
		}

		void Start ()
		{
			Draw();
			GameController.Instance.OnInventoryChanged.AddListener(Draw);
		}

		private void OnDestroy()
		{
			// Unsubscribes only while a controller instance still exists.
			if(GameController.HasInstance)
				GameController.Instance.OnInventoryChanged.RemoveListener(Draw);
		}

		private void Draw()
		{
			// Resetting first means a null inventory leaves the count at 0 rather than a stale
			// total.
			ClearDraw();

			Inventory inventory = GameController.Instance.PlayerInventory;
			if(inventory == null)
				return;

			// Missing items count as 0, so IDs "a" (count 2) and an absent "b" give 2.
			LootboxCount = LootBoxesID.Aggregate(0, (count, i) => count + ItemCount(inventory.GetItem(i)));
		}

		private void ClearDraw()
		{
			LootboxCount = 0;
		}

		private int ItemCount(InventoryItem item)
		{
			return item == null ? 0 : item.Count;
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

	}
