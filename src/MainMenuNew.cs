/*
 * Drives the main menu: it switches between the menu, level and weapon canvases, sells and equips
 * weapons against the cash stored in Prefs, gates levels on PlayerPrefs completion keys, and
 * grants coins for a rewarded video. Start loads the weapon data, requests the rewarded video and
 * reads two static flags that let another scene open a sub-canvas directly. Update re-reads the
 * cash from Prefs every frame, so any purchase or reward shows in the label on the next frame.
 * Weapon state lives in the selectedWeapon field, which defaultWeapon or a weapon button sets and
 * the buy and equip handlers then use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class MainMenuNew : MonoBehaviour {

    /// <summary>
    /// Holds the shared RewardBasedVideoAd singleton; it stays null until Start calls
    /// RequestRewardBasedVideo, so CheckVideoAvailability and ShowRewardedAd need Start to have run
    /// first.
    /// </summary>
    RewardBasedVideoAd rewardBasedVideo;

    // Displayable Features
    public GameObject menuCanvas;
    public GameObject levelCanvas;
    public GameObject weaponCanvas;

    public GameObject settingsPanel;

    public GameObject upperStrip;

    public Button playScene;

    public Button backButton;
    public Button quitButton;

    public Text cashtext;
    /// <summary>
    /// Local copy of Prefs.Instance.CurrentCash, refreshed in Start and in each Update.
    /// </summary>
    int cash = 0;

    /// <summary>
    /// While true, each Update writes tmpLvl into the stored cash, clears the "complete" key for
    /// level tmpLvl and shows deleteButton; while false the button is hidden.
    /// </summary>
    public bool deletePrefs = false;
    public GameObject deleteButton;

    /// <summary>
    /// Static so they survive a scene load: set one before returning to this scene and Start opens
    /// the level or weapon canvas; the open methods clear them so the next load shows the plain
    /// menu.
    /// </summary>
    public static bool isNextPressed = false;
    public static bool isWeaponPressed = false;

    // button to watch added when video was available
    public GameObject btnWatchRewardedAd;

    [Header("Weapon Info")]
    public Text weaponName;
    public Image displayImage;
    public GameObject weaponPrice;
    public Button buyButton;
    public Button equipBtn;
    public Sprite equipedImg;
    public Sprite equipImg;

    // Keep a list of WeaponButtons
    public Image[] buttonImages;

    // Displayable popUp Windows
    [Header("Pop up Windows")]
    public GameObject exitPopup;
    public GameObject msgPopup;
    public Text msgHeading;
    public Text msgDescription;

    // data
    WeaponsInfo weaponsInfo;
    Weapon selectedWeapon;

    public int tmpLvl = 1;
    public string AndroidRewardedID;
    public int rewardedCoins = 20;

    public string iTunesID = string.Empty;

    // Use this for initialization
    void Start () {
        MusicController.Music.BG_menu();
        MusicController.Music.fullVolume();

        // Resources.Load returns null if no WeaponsInfo asset sits at this path, and every weapon
        // method then fails on weaponsInfo.
        weaponsInfo = Resources.Load("Data/Weapons/WeaponsInfo") as WeaponsInfo;
        playScene.gameObject.SetActive(false);
        settingsPanel.SetActive(false);
        cash = Prefs.Instance.CurrentCash;
        // Resets the time scale so the menu runs at normal speed whatever value the previous scene
        // left.
        Time.timeScale = 1;
        // If both flags are set, both canvases open and the menu canvas ends hidden.
        if (isNextPressed) { openLevelCanvas(); }
        if (isWeaponPressed) { openWeaponCanvas(); }
        
        // setting text for the watch for reward button
        btnWatchRewardedAd.GetComponentInChildren<Text>().text = "Get Free "+ rewardedCoins.ToString();

        // Starts loading the rewarded video now so it may be ready when the weapon screen calls
        // CheckVideoAvailability.
        RequestRewardBasedVideo();

        // Shows the banner one second after Start rather than at once.
        Invoke("showBanner", 1f);
    }

    void showBanner()
    {
        AdmobManager.Instance.ShowBanner();
    }

    // Update is called once per frame
    void Update () {
        if (deletePrefs)
        {
            Prefs.Instance.CurrentCash = tmpLvl;
            PlayerPrefs.SetInt("complete" + tmpLvl, 0);
            deleteButton.SetActive(true);
        }
        else
        {
            deleteButton.SetActive(false);
        }

        // Reading from Prefs every frame keeps the label in step with changes made elsewhere, such
        // as BuyWeapon, RewardCoins or the deletePrefs branch above.
        cash = Prefs.Instance.CurrentCash;
        cashtext.text = cash.ToString();

    }

    void openLevelCanvas() {
        levelCanvas.SetActive(true);
        menuCanvas.SetActive(false);

        upperStrip.gameObject.SetActive(true);

        backButton.gameObject.SetActive(true);
        quitButton.gameObject.SetActive(false);

        isNextPressed = false;
    }

    void openWeaponCanvas()
    {
        weaponCanvas.SetActive(true);
        menuCanvas.SetActive(false);

        upperStrip.gameObject.SetActive(true);

        backButton.gameObject.SetActive(true);
        quitButton.gameObject.SetActive(false);

        isWeaponPressed = false;
    }

    public void defaultWeapon()
    {
        // Opens the weapon screen on the weapon stored as equipped in Prefs; that stored index
        // must lie within weaponsInfo.weapons.
        selectedWeapon = weaponsInfo.weapons[Prefs.Instance.SelectedWeapon];
        WeaponBtn_OnClick(selectedWeapon);

        // when video is not already loaded
        CheckVideoAvailability();
    }

    public void WeaponBtn_OnClick(Weapon weapon)
    {
        SoundController.Sound.Click();
        SelectWeapon(weapon);
    }

    // toggle selected weapon button
    void SelectWeapon(Weapon weapon) {

            // Returns them to white
            for (int i = 0; i < buttonImages.Length; i++) {
                // Clears the highlight from every weapon button before the chosen one is marked
                // red.
                buttonImages[i].color = Color.white;
            }

            selectedWeapon = weapon;
            displayImage.sprite = selectedWeapon.weaponImage;
            weaponName.text = selectedWeapon.weaponName;
            // Assumes buttonImages is in the same order as the weapons in weaponsInfo, since the
            // weapon's index picks the button to highlight.
            buttonImages[weaponsInfo.IndexOf(selectedWeapon)].color = Color.red;

            // Unowned weapons show the price and buy button; owned ones show the equip button,
            // with the equipped sprite only when this weapon is the one stored as selected.
            if (!Prefs.Instance.HasWeapon(weaponsInfo.IndexOf(selectedWeapon)))
            {
            weaponPrice.gameObject.GetComponentInChildren<Text>().text = selectedWeapon.price.ToString();
            buyButton.gameObject.SetActive(true);
            weaponPrice.SetActive(true);
            equipBtn.gameObject.SetActive(false);
        }
            else {
            buyButton.gameObject.SetActive(false);
            weaponPrice.SetActive(false);
            equipBtn.gameObject.SetActive(true);

            if (Prefs.Instance.SelectedWeapon == weaponsInfo.IndexOf(selectedWeapon))
            {
                equipBtn.image.sprite = equipedImg;
            }
            else
            {
                equipBtn.image.sprite = equipImg;
            }
        }
    }


    public void BuyWeaponBtn_OnClick() {
        SoundController.Sound.Click();
        // Buying only proceeds for a weapon not yet owned; tapping buy on an owned weapon does
        // nothing.
        if (!Prefs.Instance.HasWeapon(weaponsInfo.IndexOf(selectedWeapon))) {
            
            if (BuyWeapon(selectedWeapon))
            {
                buyButton.gameObject.SetActive(false);
                weaponPrice.SetActive(false);
                equipBtn.gameObject.SetActive(true);
                equipBtn.image.sprite = equipImg;
                cashtext.text = cash.ToString();
            }
            else {
                showPopMsg("INFO!", "You need more cash");
            }
        }
    }

    // Buy the weapon if a character doesn't already own it
    bool BuyWeapon(Weapon weapon)
    {
        // Checks the stored cash, not the cash field; for example price 150 with 200 cash marks
        // the weapon owned and leaves 50, while 100 cash returns false and changes nothing.
        if (Prefs.Instance.CurrentCash >= weapon.price)
        {
            Prefs.Instance.SetHasWeaponStatus(weaponsInfo.IndexOf(weapon), true);
            Prefs.Instance.CurrentCash -= weapon.price;
            return true;
        }
        return false;
    }

    // Equip the selected weapon for the selected character
    public void equipWeapon() {
        // Stores the selected weapon's index as equipped without checking ownership; only
        // SelectWeapon and BuyWeaponBtn_OnClick limit the equip button to owned weapons.
        Prefs.Instance.SelectedWeapon = weaponsInfo.IndexOf(selectedWeapon);
        equipBtn.image.sprite = equipedImg;
    }

    public void Game(int level) {
        SoundController.Sound.Click();
        // Level 1 is always open; any other level opens only when its own "complete" key is
        // nonzero, so level 3 needs "complete3".
        if (level != 1 && PlayerPrefs.GetInt("complete" + level) == 0)
        {
            showPopMsg("LOCKED!", "Clear the previous levels first");
            return;
        }

        // The chosen level is saved for startGame to load; playScene only appears after a level
        // passes the check above.
        PlayerPrefs.SetInt("LastLevel", level);
        LevelSelection.selectedLvlIdx = level;
        playScene.gameObject.SetActive(true);
    }

    public void settingsBtn(bool value)
    {
        SoundController.Sound.Click();
        settingsPanel.SetActive(value);
    }

    public void startGame()
    {
        SoundController.Sound.Click();
        playScene.gameObject.SetActive(false);

        // The interstitial is skipped once the no-ads purchase has set IsNoAdsPurchased.
        if (!Prefs.Instance.IsNoAdsPurchased)
        {
            ShowAd();
        }

        // The level number doubles as the scene build index; if no level was ever chosen, GetInt
        // returns 0 and scene 0 loads.
        SceneManager.LoadSceneAsync(PlayerPrefs.GetInt("LastLevel"));
    }

    public void Rateus() {
        SoundController.Sound.Click();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void MoreGames() {
        SoundController.Sound.Click();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void DeletePrefs() {
        SoundController.Sound.Click();
        // Wipes every PlayerPrefs key, including the completion keys and LastLevel read above.
        PlayerPrefs.DeleteAll();
        Debug.Log("Prefs Deleted");
    }

    public void Quit()
    {
        exitPopup.SetActive(true);
        // Plays the RatePopupIn state, so the exit popup's Animator needs a state of that name.
        exitPopup.GetComponentInChildren<Animator>().Play("RatePopupIn");
    }

    public void YesButton()
    {
        Application.Quit();
    }

    public void NoButton()
    {
        exitPopup.SetActive(false);
    }

    public void OKButton()
    {
        msgPopup.SetActive(false);
    }

    void showPopMsg(string heading, string description)
    {
        msgHeading.text = heading;
        msgDescription.text = description;
        msgPopup.SetActive(true);
    }

    void ShowAd()
    {
        AdmobManager.Instance.ShowInterstitial();
    }

    void CheckVideoAvailability()
    {
        // Shows the watch button only if a video is already loaded; the check runs only when
        // defaultWeapon calls it.
        if (rewardBasedVideo.IsLoaded())
        {
            btnWatchRewardedAd.SetActive(true);
        }
        else
        {
            btnWatchRewardedAd.SetActive(false);
        }
    }

    void RewardCoins()
    {
        // Adds rewardedCoins (20 by default) to the stored cash and hides the button so the used
        // video is not offered again.
        Prefs.Instance.CurrentCash += rewardedCoins;
        btnWatchRewardedAd.SetActive(false);

        showPopMsg("CONGRATULATIONS!", "Your reward have been added successfully");
    }

    public void ShowRewardedAd()
    {
        showRewardedVideo(rewardBasedVideo);
    }

    private void RequestRewardBasedVideo()
    {
        // Uses the Android rewarded ID on every platform; iTunesID is not read here.
        string adUnitId = AndroidRewardedID;

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    private void showRewardedVideo(RewardBasedVideoAd rewardBasedVideo)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            // Removing before adding keeps at most one subscription from this menu, so one reward
            // event grants rewardedCoins once even after several taps.
            rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// Subscribed on the singleton while this menu lives; OnDestroy lets go of it.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        RewardCoins();
    }

    void OnDestroy()
    {
        // The singleton outlives this scene, so the handler is removed here; otherwise a later
        // reward would still call RewardCoins on this destroyed menu.
        RewardBasedVideoAd.Instance.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
    }

}
