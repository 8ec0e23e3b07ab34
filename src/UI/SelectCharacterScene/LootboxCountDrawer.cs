/*
 * Shows the total number of lootboxes in the player's inventory, hides the badge when there are
 * none, and redraws on each inventory change.
 */
using Core;
using Core.Character;
using TMPro;
using UnityEngine;

namespace UI.SelectCharacterScene
{
    public class LootboxCountDrawer : MonoBehaviour 
    {
        [SerializeField] private GameObject _view;
        [SerializeField] private TextMeshProUGUI _label;

        private void OnEnable()
        {
            GameController.Instance.OnInventoryChanged.AddListener(OnInventoryChanged);
            DrawInfo();
        }

        private void OnDisable()
        {
            GameController.Instance.OnInventoryChanged.RemoveListener(OnInventoryChanged);
        }

        private void OnInventoryChanged()
        {
            DrawInfo();
        }

        private void DrawInfo()
        {
            int lootboxCount = 0;
            if (GameController.Instance.PlayerInventory != null)
            {
                foreach (InventoryItem invItem in GameController.Instance.PlayerInventory.GetItems())
                {
                    // Matches any item whose ID contains "Lootbox", case-sensitively. Counts are
                    // added, so items holding 2 and 3 show 5.
                    if (invItem.ID.Contains("Lootbox"))
                    {
                        lootboxCount += invItem.Count;
                    }
                }
            }
            // A null inventory counts as zero and hides the view, but the label is still set to
            // "0".
            _view.SetActive(lootboxCount > 0);
            _label.text = lootboxCount.ToString();
        }
    }
}
