// The start program's scenes: the stand-in for the game's scene files, which are not written.
// Each scene is built as the scripts expect it, with the inspector fields that they read set.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Loaded on each use. MainMenu and Level both walk its weapons list in order, so weapon i,
    /// menu button i and player weapon object i always line up.
    /// </summary>
    internal static WeaponsInfo Weapons => (WeaponsInfo)Resources.Load("Data/Weapons/WeaponsInfo");

    /// <summary>Sets the build list and starts the game afresh on the menu.</summary>
    public static void Load()
    {
        // Index 0 is the menu, which LoadScene(0) opens. The three levels share one fill method,
        // so they differ only by name and build index.
        SceneManager.buildList = new (string, Action)[] { ("MainMenu", MainMenu), ("Level1", Level), ("Level2", Level), ("Level3", Level) };
        // LoadScene spares objects marked by DontDestroyOnLoad. Without this Reset, a second Load
        // would carry the old Music and Sound objects into the new menu.
        Engine.Reset();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Called while a scene is filled, so Sync sends nothing here. LoadScene later sends Awake and
    /// OnEnable to what is active in the hierarchy then. An object made with active false, and its
    /// children, get no Awake until something activates them.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent.transform);
        }
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each component gets an object of its own, named after it.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    // Sets a private serialized field, as the inspector does.
    static void Serialize(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// Objects are built in this order, and Engine.Loaded keeps it. Start is therefore sent to
    /// RateManager before MainMenuNew, and a tap goes to the earliest built active script that has
    /// the member.
    /// </summary>
    static void MainMenu()
    {
        Add<AdmobManager>("AdmobManager");
        // Inspector fields are set here, before the script's Awake, which runs only after the
        // fill.
        MusicController music = Add<MusicController>("Music");
        music.musicSource = music.gameObject.AddComponent<AudioSource>();
        music.menuMusic = new AudioClip { name = "Menu" };
        SoundController sound = Add<SoundController>("Sound");
        sound.soundSource = sound.gameObject.AddComponent<AudioSource>();
        sound.clickSound = new AudioClip { name = "Click" };
        Add<IAP>("IAP");
        Add<RateManager>("RateManager");
        RateUsHandler rate = Add<RateUsHandler>("RatePopup");
        rate.gameObject.AddComponent<Animator>();
        // The buttons are children of the popup, so Print lists Yes and Later only while the popup
        // is active.
        Serialize(rate, "yesBtn", Add<Button>("Yes", rate.gameObject));
        Serialize(rate, "laterBtn", Add<Button>("Later", rate.gameObject));

        GameObject canvas = Make("Canvas");
        MainMenuNew menu = Add<MainMenuNew>("MainMenu");
        menu.menuCanvas = Make("MenuCanvas", canvas);
        // Nothing is built under the level and weapon canvases, so hiding them hides none of the
        // buttons that Print lists.
        menu.levelCanvas = Make("LevelCanvas", canvas, false);
        menu.weaponCanvas = Make("WeaponCanvas", canvas, false);
        menu.settingsPanel = Make("SettingsPanel", canvas);
        menu.upperStrip = Make("UpperStrip", canvas);
        menu.playScene = Add<Button>("Play", canvas);
        menu.backButton = Add<Button>("Back", canvas);
        menu.quitButton = Add<Button>("Quit", canvas);
        menu.cashtext = Add<Text>("Cash", canvas);
        menu.deleteButton = Add<Button>("DeletePrefs", canvas).gameObject;
        menu.btnWatchRewardedAd = Add<Button>("WatchVideo", canvas).gameObject;
        Add<Text>("WatchVideoLabel", menu.btnWatchRewardedAd);
        menu.weaponName = Add<Text>("WeaponName", canvas);
        menu.displayImage = Add<Image>("WeaponImage", canvas);
        menu.weaponPrice = Make("WeaponPrice", canvas);
        Add<Text>("Price", menu.weaponPrice);
        menu.buyButton = Add<Button>("Buy", canvas);
        menu.equipBtn = Add<Button>("Equip", canvas);
        // Button.image reads the object's Image, which would be null without this one.
        menu.equipBtn.gameObject.AddComponent<Image>();
        menu.equipImg = new Sprite { name = "Equip" };
        menu.equipedImg = new Sprite { name = "Equipped" };
        // One button per weapon, named after it. The array holds their Images, so index i is
        // weapon i.
        menu.buttonImages = Weapons.weapons.Select(w => Add<Button>(w.name + "Button", canvas).gameObject.AddComponent<Image>()).ToArray();
        menu.exitPopup = Make("ExitPopup", canvas, false);
        Add<Animator>("ExitPanel", menu.exitPopup);
        menu.msgPopup = Make("MessagePopup", canvas, false);
        menu.msgHeading = Add<Text>("Heading", menu.msgPopup);
        menu.msgDescription = Add<Text>("Description", menu.msgPopup);
        menu.AndroidRewardedID = "rewarded-video";
    }

    /// <summary>
    /// Shared by every level.
    /// </summary>
    static void Level()
    {
        GameObject canvas = Make("Canvas");
        GameController game = Add<GameController>("GameController");
        game.HUD = Make("HUD", canvas);
        game.healthText = Add<Text>("Health", game.HUD);
        game.ammo_bulletsText = Add<Text>("Ammo", game.HUD);
        game.enemiesText = Add<Text>("Enemies", game.HUD);
        // The end and pause panels start hidden, so their texts stay out of Print until a panel is
        // shown.
        game.gameOver = Make("GameOver", canvas, false);
        game.gameOverText = Add<Text>("GameOverText", game.gameOver);
        game.gameWin = Make("Win", canvas, false);
        game.winCash = Add<Text>("WinCash", game.gameWin);
        game.totalCash = Add<Text>("TotalCash", game.gameWin);
        game.loading = Make("Loading", canvas, false);
        game.pausePanel = Make("PausePanel", canvas, false);
        game.winReward = 100;

        FPSPlayer player = game.FPSPlayerComponent = Add<FPSPlayer>("Player");
        player.FPSWalkerComponent = player.gameObject.AddComponent<FPSWalker>();
        player.InputComponent = player.gameObject.AddComponent<InputControl>();
        player.PlayerWeaponsComponent = player.gameObject.AddComponent<PlayerWeapons>();
        // Each weapon gets an inactive child of the player, named after the asset and numbered by
        // its index. SelectWeapon activates the one whose index matches, and only then does that
        // object's WeaponBehavior get its Awake.
        player.PlayerWeaponsComponent.weaponOrder = Weapons.weapons.Select((w, i) =>
        {
            GameObject weapon = Make(w.name, player.gameObject, false);
            weapon.AddComponent<WeaponBehavior>().weaponNumber = i;
            return weapon;
        }).ToArray();

        // Gives Enemy1 to Enemy3, each an AI on its own root object.
        for (int i = 1; i <= 3; i++)
        {
            Add<AI>("Enemy" + i);
        }
    }
}
