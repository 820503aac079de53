using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The core of an island scene as the engine would load it: the "Database" object (DatabaseComponents,
/// DataBaseManager, PlayerLeveling, with the weapon slots, inventory database, store and save
/// inventories as its children), "FPS Player" with its camera and "FPS Weapons", the HUD, the
/// inventory and store panels, the pause/popup container, the event system, an NPC registry and the
/// ground. The references the editor bakes into the scene (DatabaseComponents.LoadDataComps and the
/// save inventories' set-up buttons) are made before Awake runs, as a saved scene holds them.
/// </summary>
public class LevelScene
{
    public const string Name = "island_1";
    public const int Pistol = 1, BrokenSword = 28;
    /// <summary>The scene the pause menu's Quit button loads.</summary>
    public const string MainMenu = "main_menu";

    /// <summary>The level built by the last load of the island.</summary>
    public static LevelScene Current { get; private set; }

    public DatabaseComponents dataComps;
    public DataBaseManager dataManager;
    public PlayerLeveling leveling;
    public InventoryDatabase inventory;
    public InventoriesItems invItems;
    public Store store;
    public ItemDataBaseList items;
    /// <summary>The recipe (blueprint) slots of the crafting tab, with four slots.</summary>
    public RecipeSlot recipes;
    public FPSPlayer player;
    public PlayerWeapons weapons;
    public HpandHungerUI hud;
    public Image[] hearts;
    /// <summary>The HUD's spriteSource: 0 full heart to 4 empty, 5 to 8 meat, 13 to 17 armour.</summary>
    public Sprite[] hudSprites;

    /// <summary>Puts the island in the build, with this builder, and loads it.</summary>
    public static LevelScene Open()
    {
        EngineHost.RegisterScene(Name, () => Current = Build());
        EngineHost.LoadScene(Name);
        return Current;
    }

    /// <summary>Opens the island whose scene also holds the objects more adds (built with the core on every load).</summary>
    public static LevelScene Open(System.Action<LevelScene> more)
    {
        EngineHost.RegisterScene(Name, () => { Current = Build(); more(Current); });
        EngineHost.LoadScene(Name);
        return Current;
    }

    /// <summary>Puts a further island in the build (where a portal leads), holding the same core.</summary>
    public static void AddIsland(string name) => EngineHost.RegisterScene(name, () => Current = Build());

    static LevelScene Build()
    {
        LevelScene level = new LevelScene();
        BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.size = new Vector3(200, 1, 200);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        new GameObject("NPCRegistry").AddComponent<NPCRegistry>();
        new GameObject("Pause").AddComponent<SimplePause>();
        GameObject events = new GameObject("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<StandaloneInputModule>();

        level.items = ScriptableObject.CreateInstance<ItemDataBaseList>();
        for (int id = 0; id < 140; id++)
        {
            ItemType type = id < 100 ? ItemType.Weapon : id < 132 ? ItemType.Material : ItemType.Ammo;
            level.items.itemList.Add(new Item { itemID = id, itemName = "Item " + id, itemType = type, maxStack = 99, cubeCost = 5 });
        }

        // The database object and the managers beside and under it.
        GameObject database = new GameObject("Database") { tag = "Database" };
        level.dataComps = database.AddComponent<DatabaseComponents>();
        level.dataManager = database.AddComponent<DataBaseManager>();
        level.leveling = database.AddComponent<PlayerLeveling>();
        Serialized(level.leveling, "canvasUI", new GameObject[1]);
        WeaponSlots weaponSlots = Child<WeaponSlots>(database.transform, "WeaponSlots Database");
        weaponSlots.slotWeaponIndex = new[] { BrokenSword, 0, 0, 0, 0, 0 };
        level.inventory = Child<InventoryDatabase>(database.transform, "Inventory Database");
        level.inventory.invState = InventoryState.WepSlots;
        level.inventory.craftingSlotsText = new Text[3];
        level.inventory.dpadInputNames = new[] { "Horizontal", "Vertical" };
        level.inventory.eventSystemRefreshUI = new InventoryDatabase.EventSystemRefreshUI[8];
        for (int i = 0; i < 8; i++) level.inventory.eventSystemRefreshUI[i] = new InventoryDatabase.EventSystemRefreshUI();
        level.store = level.inventory.gameObject.AddComponent<Store>();
        Serialized(level.store, "ammoItemId", new[] { 132, 133, 134, 135 });
        level.store.storeItemid = new int[4];
        level.store.storeAmmoItems = new Item[4];
        level.store.storeItemitems = new Item[4];
        level.invItems = Child<InventoriesItems>(database.transform, "InventoriesItems");
        level.invItems.weaponSlots = new InventoriesItems.WeaponSlots[6];
        for (int i = 0; i < 6; i++) level.invItems.weaponSlots[i] = new InventoriesItems.WeaponSlots();
        level.invItems.itemSlots = new InventoriesItems.ItemSlots[4];
        for (int i = 0; i < 4; i++) level.invItems.itemSlots[i] = new InventoriesItems.ItemSlots();
        level.invItems.weaponsSaveInventory = new[] { new InventoriesItems.WeaponsSaveInventory() };
        level.invItems.itemsSaveInventory = new[] { new InventoriesItems.ItemsSaveInventory() };
        level.invItems.recipeList = new[] { new InventoriesItems.RecipesList() };

        DatabaseComponents dataComps = level.dataComps;
        dataComps.inv_ref = level.inventory;
        dataComps.invItems_ref = level.invItems;
        dataComps.itemDataBaseList_ref = level.items;
        dataComps.bluePrintData_ref = ScriptableObject.CreateInstance<BlueprintDatabase>();
        // Inspector lengths of the arrays LoadDataComps fills.
        dataComps.levelupUI = new GameObject[1];
        dataComps.wepHotbarSlot = new SelectedInvSlot[6];
        dataComps.itemHotbarSlot = new SelectedInvSlot[4];
        dataComps.craftingSlotTxt = new Text[3];
        dataComps.ammoStoreSlots = new SelectedInvSlot[4];
        dataComps.itemStoreSlots = new SelectedInvSlot[4];
        dataComps.ammoPriceTxt = new Text[4];
        dataComps.itemPriceTxt = new Text[4];

        // The player, its camera and its weapons.
        GameObject playerObj = new GameObject("FPS Player") { tag = "Player", layer = 11 };
        playerObj.transform.position = new Vector3(0, 1, 0);
        playerObj.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        playerObj.AddComponent<CapsuleCollider>();
        playerObj.AddComponent<AudioSource>();
        playerObj.AddComponent<InputControl>();
        playerObj.AddComponent<FPSRigidBodyWalker>();
        PlayerSpeaker speaker = playerObj.AddComponent<PlayerSpeaker>();
        playerObj.AddComponent<PlayerInventory>();
        playerObj.AddComponent<UseItem>();
        level.player = playerObj.AddComponent<FPSPlayer>();
        level.player.playerSpeaker_ref = speaker;
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.SetParent(playerObj.transform, false);
        cam.transform.localPosition = new Vector3(0, 0.7f, 0);
        cam.AddComponent<Camera>();
        level.weapons = Child<PlayerWeapons>(cam.transform, "FPS Weapons");
        level.weapons.weaponOrder = new GameObject[BrokenSword + 1];
        for (int i = 0; i <= BrokenSword; i++)
        {
            string name = i == 0 ? "Unarmed" : i == Pistol ? "Pistol" : i == BrokenSword ? "Broken Sword" : "Weapon " + i;
            WeaponBehavior weapon = Child<WeaponBehavior>(level.weapons.transform, name);
            weapon.wepIndex = weapon.weaponNumber = i;
            level.weapons.weaponOrder[i] = weapon.gameObject;
        }
        // A new game starts with the broken sword in the first hotbar slot.
        WeaponBehavior pistol = level.Weapon(Pistol), sword = level.Weapon(BrokenSword);
        pistol.ammo = 30;
        pistol.maxAmmo = 90;
        sword.haveWeapon = sword.isMelee = true;
        sword.meleeSwingDelay = 0.3f;
        Serialized(weaponSlots, "playerWeps_ref", level.weapons);

        // The HUD: hearts, armour and meat rows, the xp sliders and the control prompts.
        GameObject canvas = new GameObject("GameplayCanvas");
        level.hud = canvas.AddComponent<HpandHungerUI>();
        level.hudSprites = new Sprite[22];
        for (int i = 0; i < 22; i++) level.hudSprites[i] = new Sprite { name = "hud " + i };
        level.hud.spriteSource = level.hudSprites;
        GameObject heartPiece = new GameObject("Heart Piece");
        heartPiece.AddComponent<Image>();
        heartPiece.AddComponent<Rigidbody2D>();
        heartPiece.SetActive(false);
        Serialized(level.hud, "heartPiece", heartPiece);
        level.hearts = Row(canvas.transform, "HealthIcons", 5);
        Row(canvas.transform, "ArmorIcons", 4);
        Row(canvas.transform, "Hunger Icons", 6);
        Child<Slider>(canvas.transform, "Exp Slider");
        Child<Slider>(canvas.transform, "Exp Slider Lighter");
        Child<SpriteObjToggler>(canvas.transform, "Control Prompts");
        GameObject notification = new GameObject("Notification");
        notification.AddComponent<RectTransform>();
        notification.AddComponent<Text>();
        notification.SetActive(false);
        Child<NotificationSystem>(canvas.transform, "Panel - Notifications").notificationPrefab = notification;

        // Inventory panels (hidden until opened) and the two hotbars.
        GameObject weaponsInv = Panel("Panel - Inventory Weapons", "MainInventory", "Slots - Inventory Weapons", 8);
        GameObject itemsInv = Panel("Panel - Inventory Items", "ItemsInv", "Slots - Inventory Items", 8);
        GameObject materialsInv = Panel("Panel - Inventory Materials", "MaterialInv", "Slots - Inventory Materials", 8);
        Panel("Panel - HotbarWeapons", "Untagged", "Slots - Inventory WeaponsHotbar", 6);
        Panel("Panel - HotbarItems", "Untagged", "Slots - Inventory Items Hotbar", 4);

        // The crafting panel in the materials tab: three crafting slots, the result slot, the owned
        // amount labels of the slots, and the recipe (blueprint) slots with their tooltip.
        GameObject craftPanel = new GameObject("Panel - CraftSystem");
        craftPanel.transform.SetParent(materialsInv.transform);
        craftPanel.AddComponent<Inventory>();
        craftPanel.AddComponent<CraftSystem>();
        Slots(craftPanel.transform, "Slots - crafting", 3);
        CraftResultSlot resultSlot = Child<CraftResultSlot>(craftPanel.transform, "ResultSlot - CraftSystem");
        resultSlot.gameObject.AddComponent<Button>();
        Serialized(resultSlot, "spriteBounce_ref", resultSlot.gameObject.AddComponent<SpriteBounce>());
        for (int i = 1; i <= 3; i++) Child<Text>(Child<Transform>(craftPanel.transform, "MaterialAmmount Slot " + i), "Text");
        dataComps.craftingSlots_ref = new SelectedInvSlot[3];
        GameObject recipes = new GameObject("Panel - Recipes") { tag = "Recipes" };
        recipes.transform.SetParent(materialsInv.transform);
        level.recipes = recipes.AddComponent<RecipeSlot>();
        Serialized(level.recipes, "bluePrintData_ref", dataComps.bluePrintData_ref);
        Serialized(level.recipes, "itemBaseData_ref", level.items);
        Transform recipeSlots = Child<Transform>(recipes.transform, "Slots - Recipes");
        for (int i = 0; i < 4; i++) Child<Image>(recipeSlots, "Recipe Slot " + i);
        Serialized(level.recipes, "RecipeSlotsParent", recipeSlots);
        level.recipes.recipeTooltip = Child<Animator>(recipes.transform, "Recipe Tooltip").gameObject;
        level.recipes.recipeFinalItem = Child<Image>(level.recipes.recipeTooltip.transform, "Final Item");
        level.recipes.recipeFinalITemName = Child<Text>(level.recipes.recipeTooltip.transform, "Final Item Name");
        level.recipes.recipeItemDisplay = new RecipeSlot.RecipeItemDisplay[3];
        for (int i = 0; i < 3; i++)
        {
            Image icon = Child<Image>(level.recipes.recipeTooltip.transform, "Material " + (i + 1));
            level.recipes.recipeItemDisplay[i] = new RecipeSlot.RecipeItemDisplay { materialNumber = "Material " + (i + 1), materialIcon = icon, matName = Child<Text>(icon.transform, "Name"), matAmmount = Child<Text>(icon.transform, "Ammount") };
        }

        // The store panel and the pause menu, level-up and store pop-ups.
        GameObject storePanel = new GameObject("Panel - InventoryStore");
        Slots(storePanel.transform, "Slots - Store Items", 8);
        Slots(storePanel.transform, "Slots - Store Upgrade", 1);
        Transform goldIcon = Child<Image>(storePanel.transform, "GoldCube_Icon").transform;
        Child<Image>(goldIcon, "Icon");
        Child<Text>(goldIcon, "Price");
        for (int p = 1; p <= 2; p++)
        {
            Transform prices = new GameObject("PricePanel_" + p).transform;
            prices.SetParent(storePanel.transform);
            for (int i = 0; i < 4; i++) Child<Text>(Child<Image>(prices, "Price " + i).transform, "Text");
        }
        UIContainerComps container = new GameObject("UI Container").AddComponent<UIContainerComps>();
        Transform c = container.transform;
        container.levelUp_obj = Child<Transform>(c, "LevelUp").gameObject;
        container.levelUp_abilityIcon = Child<Image>(container.levelUp_obj.transform, "Ability Icon");
        container.pausePanel = Child<Transform>(c, "Pause Panel").gameObject;
        container.panelSettings = Child<Transform>(c, "Settings Panel").gameObject;
        container.transition = Child<Transform>(c, "Transition").gameObject;
        container.spiral = Child<Image>(c, "Spiral");
        container.storePopup_Main = Child<Transform>(c, "Store Popup").gameObject;
        container.storePopup_Purchase = Child<Transform>(c, "Store Popup Purchase").gameObject;
        container.storePopup_NotEnoughGold = Child<Transform>(c, "Store Popup Not Enough Gold").gameObject;
        container.storePopup_Upgrade = Child<Transform>(c, "Store Popup Upgrade").gameObject;
        container.storePopup_alreadyMaxAmmo = Child<Transform>(c, "Store Popup Max Ammo").gameObject;
        container.storePopup_itemMaxStack = Child<Transform>(c, "Store Popup Max Stack").gameObject;
        // The pause menu's buttons and its restart panel, wired as the scene wires them.
        Transform pause = container.pausePanel.transform;
        container.resumeButton = MenuButton(pause, "Resume", container.Resume);
        container.restartButton = MenuButton(pause, "Restart", container.RestartBtn);
        container.settingsButton = MenuButton(pause, "Settings", container.SettingsBtn);
        container.graphicsButton = MenuButton(pause, "Graphics", container.GraphicsBtn);
        container.quitButton = MenuButton(pause, "Quit", container.QuitToMainMenu);
        Serialized(container, "mainMenuName", MainMenu);
        CloseMenu restart = Child<CloseMenu>(c, "Restart Panel");
        restart.UIComps = container;
        container.panelRestart = restart.gameObject;
        container.restartCheckpoint = MenuButton(restart.transform, "Restart Checkpoint", container.RestartCheckPoint);
        MenuButton(restart.transform, "Restart Level", container.RestartLevel);
        container.panelRestart.SetActive(false);
        container.pausePanel.SetActive(false);
        container.panelSettings.SetActive(false);

        // What the editor did when the scene was saved.
        dataComps.LoadDataComps();
        level.invItems.InitializeArrays();
        level.invItems.SetWeaponInitialValues();
        weaponsInv.SetActive(false);
        itemsInv.SetActive(false);
        materialsInv.SetActive(false);
        return level;
    }

    /// <summary>The two mission banners (an Image with a Text) and a MissionsManager with two canvas
    /// slots, for a scene being built.</summary>
    public MissionsManager AddMissions()
    {
        dataComps.OptionalMissionsUI = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject banner = dataComps.OptionalMissionsUI[i] = new GameObject("Mission UI " + i);
            banner.AddComponent<Image>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(banner.transform);
        }
        MissionsManager missions = new GameObject("MissionsManager").AddComponent<MissionsManager>();
        missions.missionCanvas = new GameObject[2];
        return missions;
    }

    /// <summary>An enemy that does the player no harm, built as its scene holds it; parts adds to it before it wakes.</summary>
    public static AI HarmlessEnemy(string name, Vector3 position, Action<GameObject> parts = null)
    {
        AI ai = null;
        EngineHost.BuildScene(() =>
        {
            ai = AddEnemy(name, position);
            ai.GetComponent<NPCAttack>().damage = 0;
            parts?.Invoke(ai.gameObject);
        });
        return ai;
    }

    /// <summary>
    /// Adds an enemy soldier standing at position, facing the player: AI, NPCAttack, CharacterDamage,
    /// NPCAnim, a NavMeshAgent, legacy animations and one capsule collider.
    /// </summary>
    public static AI AddEnemy(string name, Vector3 position)
    {
        AI ai = null;
        EngineHost.BuildScene(() =>
        {
            GameObject npc = new GameObject(name);
            npc.transform.position = position;
            npc.transform.LookAt(new Vector3(0, position.y, 0));
            npc.AddComponent<CapsuleCollider>().center = Vector3.up;
            npc.AddComponent<NavMeshAgent>();
            Animation anim = npc.AddComponent<Animation>();
            foreach (string clip in new[] { "idle", "run", "shoot", "hurt", "death" })
                anim.AddClip(new AnimationClip { name = clip, wrapMode = WrapMode.Loop }, clip);
            npc.AddComponent<CharacterDamage>().isEnemy = true;
            npc.AddComponent<NPCAttack>();
            npc.AddComponent<NPCAnim>();
            ai = npc.AddComponent<AI>();
        });
        return ai;
    }

    public WeaponBehavior Weapon(int index) => weapons.weaponOrder[index].GetComponent<WeaponBehavior>();

    /// <summary>An Inventory panel tagged as LoadDataComps looks it up, with its slots and the level label.</summary>
    static GameObject Panel(string name, string tag, string slots, int count)
    {
        GameObject panel = new GameObject(name) { tag = tag };
        panel.AddComponent<Inventory>();
        Slots(panel.transform, slots, count);
        Transform label = Child<Transform>(panel.transform, "Panel - Character Level");
        Child<Text>(Child<Transform>(label, "Level"), "Text");
        return panel;
    }

    static GameObject MenuButton(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Child<Button>(parent, name);
        button.onClick.AddListener(onClick);
        return button.gameObject;
    }

    static void Slots(Transform parent, string name, int count)
    {
        Transform slots = Child<Transform>(parent, name);
        for (int i = 0; i < count; i++)
        {
            GameObject slot = new GameObject("Slot " + i);
            slot.transform.SetParent(slots);
            slot.AddComponent<Button>();
            slot.AddComponent<SelectedInvSlot>();
        }
    }

    static Image[] Row(Transform parent, string name, int count)
    {
        Transform row = Child<Transform>(parent, name);
        Image[] icons = new Image[count];
        for (int i = 0; i < count; i++) icons[i] = Child<Image>(row, "Icon " + i);
        return icons;
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
    }

    /// <summary>Sets a private serialized field, as the Inspector does.</summary>
    static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
