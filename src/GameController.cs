/*
 * Runs one gameplay level. Awake collects the AI objects in the scene, and their Died events are
 * counted while this component is enabled. Start loads the chosen weapon's stats from the
 * WeaponsInfo asset into the matching player weapon and selects it. Each frame Update checks three
 * end conditions: death, no bullets and no ammo, or all enemies dead. The isGameover flag lets
 * only the first one schedule GameOver or LevelComplete. Those screens swap out the HUD and,
 * unless no-ads was bought, show an interstitial 1.5 seconds later. The scene-changing buttons
 * reset Time.timeScale to 1 first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameController : MonoBehaviour
{
    [Header("Canvas Gameobjects")]
    public GameObject HUD;
    public GameObject gameOver;
    public GameObject gameWin;
    public GameObject loading;
    public GameObject pausePanel;

    [Header("Text Objects")]
    public Text gameOverText;
    public Text healthText;
    public Text enemiesText;
    public Text ammo_bulletsText;
    public Text winCash;
    public Text totalCash;

    public FPSPlayer FPSPlayerComponent;

    /// <summary>
    /// Filled lazily by the Instance getter through FindObjectOfType on first access; stays null if
    /// no GameController is in the scene.
    /// </summary>
    private static GameController myInstance;
    public int winReward;

    /// <summary>
    /// Set by whichever end condition trips first, so only one delayed GameOver or LevelComplete is
    /// scheduled; nothing here clears it, since leaving the level reloads a scene.
    /// </summary>
    bool isGameover;

    /// <summary>
    /// Static, so the values outlive scene loads; this class only reads them each frame for the HUD
    /// and the out-of-ammo check.
    /// </summary>
    public static int bulletsLeft = 0;
    public static int ammoLeft = 0;

    private AI[] npcAIs;
    private int totalEnemies;
    private int deadEnemies;
    WeaponsInfo weaponsInfo;

    public static GameController Instance // <- Game controller singleton object.
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(GameController)) as GameController;
            }

            return myInstance;

        }
    }

    void Awake()
    {
        weaponsInfo = Resources.Load("Data/Weapons/WeaponsInfo") as WeaponsInfo;

        gameOver.SetActive(false);
        isGameover = false;

        // Gathered in Awake because OnEnable, which subscribes to these objects, runs right after
        // Awake and before Start.
        npcAIs = FindObjectsOfType<AI>();
    }

    void OnEnable()
    {
        SubscribeNPCDeath();
    }

    void OnDisable()
    {
        UnsubscribeNPCDeath();
    }

    void SubscribeNPCDeath()
    {
        foreach (AI ai in npcAIs)
        {
            ai.Died += OnNPCDied;
        }
    }

    void UnsubscribeNPCDeath()
    {
        foreach (AI ai in npcAIs)
        {
            ai.Died -= OnNPCDied;
        }
    }

    void OnNPCDied(object sender, EventArgs e)
    {
        // The win check uses >=, so events beyond totalEnemies still count as complete.
        deadEnemies++;
    }

    void Start()
    {
        MusicController.Music.lowVolume();

        SetupWeapon();
        SelectWeapon();

        // With no AI found this is 0, and 0 >= 0 schedules LevelComplete on the first frame.
        totalEnemies = npcAIs.Length;

        // Admob
        AdmobManager.Instance.HideBanner();
    }

    void Update()
    {
        FPSPlayerComponent.FPSWalkerComponent.sprintActive = FPSPlayerComponent.InputComponent.sprintHold;

        if (FPSPlayerComponent.HitPoints < 1 && !isGameover)  //PLAYER IS DEAD
        {
            isGameover = true;
            gameOverText.text = "YOU ARE DEAD";
            Invoke("GameOver", 2f);
        }

        if (bulletsLeft <= 0 && ammoLeft <= 0 && !isGameover)  // OUT OF AMMO
        {
            isGameover = true;
            gameOverText.text = "OUT OF AMMO";
            Invoke("GameOver", 2f);
        }

        if (deadEnemies >= totalEnemies && !isGameover)
        {
            isGameover = true;
            Invoke("LevelComplete", 2f);
        }

        // update HUD Elements
        int hp = (int)FPSPlayerComponent.HitPoints;
        healthText.text = hp.ToString();

        // Shows magazine then reserve, e.g. "12 \ 30"; the colour below depends on reserve ammo
        // only: 21 white, 15 yellow, 10 red.
        ammo_bulletsText.text = bulletsLeft.ToString() + " \\ " + ammoLeft.ToString();

        enemiesText.text = deadEnemies.ToString() + " \\ " + totalEnemies.ToString();

        // make text red when low
        if (ammoLeft <= 10) ammo_bulletsText.color = Color.red;
        else if (ammoLeft <= 20) ammo_bulletsText.color = Color.yellow;
        else ammo_bulletsText.color = Color.white;

        // Health text only ever turns red here; it is not set back.
        if (FPSPlayerComponent.HitPoints <= 20) healthText.color = Color.red;
    }

    void GameOver()
    {
        gameOver.SetActive(true);
        HUD.SetActive(false);

        if (!Prefs.Instance.IsNoAdsPurchased)
        {
            Invoke("ShowAd", 1.5f);
        }
    }

    void LevelComplete()
    {
        // Completion flags are keyed one above the selected index, e.g. index 2 writes
        // "complete3".
        int buildIndex = LevelSelection.selectedLvlIdx + 1;

        if (PlayerPrefs.GetInt("complete" + buildIndex, 0) == 0)
        {
            PlayerPrefs.SetInt("complete" + buildIndex, 1);
        }

        winCash.text = "CASH REWARD\t\t\t" + winReward.ToString();

        // Cash is added on every win, even for a level already marked complete.
        Prefs.Instance.CurrentCash += winReward;
        totalCash.text = Prefs.Instance.CurrentCash.ToString();

        gameWin.SetActive(true);
        HUD.SetActive(false);

        if (!Prefs.Instance.IsNoAdsPurchased)
        {
            Invoke("ShowAd", 1.5f);
        }
    }

    public void Quit()
    {
        SoundController.Sound.Click();

        Application.Quit();
    }

    public void Menu()
    {
        SoundController.Sound.Click();
        MainMenuNew.isNextPressed = false;
        // Needed because pauseGame sets timeScale to 0 and the value persists across scene loads.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void Next()
    {
        SoundController.Sound.Click();
        MainMenuNew.isNextPressed = true;
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void Restart()
    {
        SoundController.Sound.Click();
        MainMenuNew.isNextPressed = false;
        Time.timeScale = 1;

        loading.SetActive(true);
        // Invoke runs on scaled time, so the 1 second delay only elapses because timeScale was set
        // to 1 above.
        Invoke("startScene", 1f); // <- Invoked for ad.
    }

    public void pauseGame() // <- Attached with pause button.
    {
        SoundController.Sound.Click();

        Time.timeScale = 0;
        pausePanel.SetActive(true);
        HUD.SetActive(false);
    }

    public void resumeGame() // <- Attached with resume button.
    {
        SoundController.Sound.Click();

        Time.timeScale = 1;
        pausePanel.SetActive(false);
        HUD.SetActive(true);
    }

    /// <summary>
    /// Setup the selected weapon.
    /// </summary>
    void SetupWeapon()
    {
        // SelectedWeapon indexes the asset's weapon list; the entry is matched to a player weapon
        // by GameObject name.
        Weapon weapon = weaponsInfo.weapons[Prefs.Instance.SelectedWeapon];

        // Get the weapon behavior 
        WeaponBehavior weaponBehaviour = GetWeaponBehavior(weapon.name);

        if (weaponBehaviour != null)
        {
            weaponBehaviour.BulletsLeft = weapon.magazineSize;
            weaponBehaviour.bulletsPerClip = weapon.magazineSize;
            weaponBehaviour.bulletsToReload = weapon.magazineSize;
            weaponBehaviour.Ammo = weapon.ammo;
            weaponBehaviour.damage = (int)weapon.damage;

            weaponBehaviour.shotSpread = weapon.inaccuracy;
        }
    }

    /// <summary>
    /// Get the weapon behavior.
    /// </summary>
    WeaponBehavior GetWeaponBehavior(string name)
    {
        // Returns the first weapon object whose name matches, or null, in which case SetupWeapon
        // and SelectWeapon change nothing.
        for (int i = 0; i < FPSPlayerComponent.PlayerWeaponsComponent.weaponOrder.Length; i++)
        {
            GameObject weaponGameObject = FPSPlayerComponent.PlayerWeaponsComponent.weaponOrder[i];
            if (weaponGameObject != null && weaponGameObject.name == name)
            {
                return weaponGameObject.GetComponent<WeaponBehavior>();
            }
        }
        return null;
    }

    /// <summary>
    /// Select the weapon.
    /// </summary>
    void SelectWeapon()
    {
        Weapon weapon = weaponsInfo.weapons[Prefs.Instance.SelectedWeapon];

        // Get the weapon behaviour.
        WeaponBehavior weaponBehaviour = GetWeaponBehavior(weapon.name);

        if (weaponBehaviour != null)
        {
            // The player switches by weaponNumber, not by position in weaponOrder.
            StartCoroutine(FPSPlayerComponent.PlayerWeaponsComponent.SelectWeapon(weaponBehaviour.weaponNumber, false, false));
        }
    }

    void startScene() // <- Invoked for ad.
    {
        if (!Prefs.Instance.IsNoAdsPurchased)
        {
            ShowAd();
        }
        // Reloads the current level by name right after requesting the ad.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void ShowAd()
    {
        AdmobManager.Instance.ShowInterstitial();
    }
}
