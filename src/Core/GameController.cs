using System.Collections.Generic;
using System.Linq;
using Core.Character;
using Core.Items;
using Core.Items.Types;
using Core.Leveling;
using Core.Network;
using Core.Server;
using Newtonsoft.Json;
using Shop.Data;
using UnityEngine.Events;
using Weapons;

namespace Core
{
    /// <summary>
    /// The game's state, started by the engine with the first scene: characters and weapons from the
    /// catalog, the player's inventory, levels and shop config, each with an event raised when it is
    /// set. Start connects to the server, which fills them.
    /// </summary>
    public class GameController : SingletonMonoBehaviour<GameController>
    {
        private const string CHARACTER_CLASS = "Character";
        private const string WEAPON_CLASS = "Weapon";

        public UnityEvent OnCharacterChanged = new UnityEvent();
        public UnityEvent OnWeaponChanged = new UnityEvent();
        public UnityEvent OnInventoryChanged = new UnityEvent();
        public UnityEvent OnLevelsChanged = new UnityEvent();
        public UnityEvent OnShopConfigChanged = new UnityEvent();

        private LevelTable _levels;
        private List<ItemModel> _shopConfig;

        public List<CharacterData> Characters { get; private set; }
        public CharacterData CurrentCharacter { get; private set; }
        public List<IWeapon> Weapons { get; private set; }
        public IWeapon CurrentWeapon { get; private set; }
        public Inventory PlayerInventory { get; private set; }
        public GameSettings GameSettings { get; private set; }
        public IUpgradeController UpgradeController { get; private set; }

        public LevelTable Levels
        {
            get { return _levels; }
            set
            {
                _levels = value;
                OnLevelsChanged.Invoke();
            }
        }

        public List<ItemModel> ShopConfig
        {
            get { return _shopConfig; }
            set
            {
                _shopConfig = value;
                OnShopConfigChanged.Invoke();
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            Characters = new List<CharacterData>();
            Weapons = new List<IWeapon>();
            GameSettings = new GameSettings();
            UpgradeController = new UpgradeController();
        }

        private void Start()
        {
            NetworkController.Instance.Connect();
        }

        public void SetCharacter(CharacterData character)
        {
            CurrentCharacter = character;
            OnCharacterChanged.Invoke();
        }

        public void SetActiveWeapon(IWeapon weapon)
        {
            CurrentWeapon = weapon;
            OnWeaponChanged.Invoke();
        }

        /// <summary>
        /// Gives every weapon its entity from the new inventory and keeps the current weapon by ID.
        /// </summary>
        public void SetInventory(Inventory inventory)
        {
            PlayerInventory = inventory;
            Weapons = Weapons.ConvertAll(w => CreateWeapon(w.Entity.ID, w.Data));
            if (CurrentWeapon != null)
                CurrentWeapon = Weapons.Find(w => w.Entity.ID == CurrentWeapon.Entity.ID);

            OnInventoryChanged.Invoke();
        }

        /// <summary>
        /// Characters and weapons come from the catalog items of their class, their data from the
        /// item's CustomData; the current ones are kept by ID, else the first of each.
        /// </summary>
        public void SetCatalog(Catalog catalog)
        {
            var currentCharacterId = CurrentCharacter == null ? null : CurrentCharacter.ID;
            var currentWeaponId = CurrentWeapon == null ? null : CurrentWeapon.Entity.ID;

            Characters = catalog.Items.FindAll(i => i.ItemClass == CHARACTER_CLASS).ConvertAll(i =>
            {
                var data = JsonConvert.DeserializeObject<CharacterData>(i.CustomData);
                data.ID = i.ID;
                return data;
            });
            Weapons = catalog.Items.FindAll(i => i.ItemClass == WEAPON_CLASS)
                .ConvertAll(i => CreateWeapon(i.ID, JsonConvert.DeserializeObject<WeaponData>(i.CustomData)));

            SetCharacter(Characters.Find(c => c.ID == currentCharacterId) ?? Characters.FirstOrDefault());
            SetActiveWeapon(Weapons.Find(w => w.Entity.ID == currentWeaponId) ?? Weapons.FirstOrDefault());
        }

        /// <summary>
        /// A weapon the player does not own gets an empty entity with no instances.
        /// </summary>
        private IWeapon CreateWeapon(string id, WeaponData data)
        {
            var entity = PlayerInventory == null ? null : PlayerInventory.GetItem(id);
            return new Weapon(entity ?? new InventoryItem(id, null, WEAPON_CLASS, new string[0]), data);
        }
    }
}
