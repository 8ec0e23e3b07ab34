/*
 * Shows the current character's level and the progress toward the next level. It redraws on enable
 * and whenever GameController reports a character or level change.
 */
using Core;
using Core.Leveling;
using Core.Items.Types;
using Core.Character;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SelectCharacterScene
{
    public class CharacterLevelDrawer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _levelLabel;
        [SerializeField] private Image _fillerImage;

        private void OnEnable()
        {
            GameController.Instance.OnCharacterChanged.AddListener(OnCharacterChanged);
            GameController.Instance.OnLevelsChanged.AddListener(OnLevelsChanged);
            Draw();
        }

        private void OnDisable()
        {
            GameController.Instance.OnCharacterChanged.RemoveListener(OnCharacterChanged);
            GameController.Instance.OnLevelsChanged.RemoveListener(OnLevelsChanged);
        }

        private void OnCharacterChanged()
        {
            Draw();
        }

        private void OnLevelsChanged()
        {
            Draw();
        }

        private void Draw()
        {
            // The defaults are written first, so any failure below leaves level 1 with an empty
            // bar.
            _levelLabel.text = "1";
            if (_fillerImage != null) _fillerImage.fillAmount = 0;
            try
            {
                CharacterData character = GameController.Instance.CurrentCharacter;
                InventoryItem cInvItem = GameController.Instance.PlayerInventory.GetItem(character.ID);
                ICharacter characterLevel = cInvItem.AsCharacter();
                LevelAroundResult levelsAround = GameController.Instance.Levels.GetInfoAround(characterLevel.CurrentLevel);
                int heroExpTotal = characterLevel.CurrentExp;
                // Progress is the share of experience between the bounding levels: with
                // Left.Overall 100, Right.Overall 300 and 150 exp, it is 50 / 200 = 0.25. The
                // float cast keeps the result from truncating to 0.
                float value = (float)(heroExpTotal - levelsAround.Left.Overall) / (levelsAround.Right.Overall - levelsAround.Left.Overall);
                if (_fillerImage != null) _fillerImage.fillAmount = value;
                _levelLabel.text = levelsAround.RequestedLevel.ToString();
            }
            catch (System.Exception e)
            {
                // A missing character, inventory item or level entry lands here. The defaults stay
                // and only a log line is written.
                Debug.Log("[NOT IMPORTANT]"+e.Message);
            }
        }
    }
}
