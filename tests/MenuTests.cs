/*
 * Exercises the main menu from a fresh install: level locking, the weapon shop, the rewarded
 * video, settings and store pages, the rate and exit popups, the kept ad manager and the no-ads
 * purchase. Tests call the methods that menu buttons call, then check UI objects, saved prefs and
 * the console output where ads, store pages and purchase messages print.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void MenuStartsWithMusicCashRewardLabelAndBannerASecondLater()
    {
        Assert.Equal("Get Free 20", Menu.btnWatchRewardedAd.GetComponentInChildren<Text>().text);
        Assert.True(MusicController.Music.musicSource.loop);
        // Discards start-up output, so the reload below has to print the banner itself, between
        // 0.9 s and 1.1 s after loading.
        Shown();
        Scenes.Load();
        Engine.Play(0.9f);
        Assert.DoesNotContain("Ad: banner shown", Shown());
        Engine.Play(0.2f);
        Assert.Contains("Ad: banner shown", Shown());
        Prefs.Instance.CurrentCash = 75;
        Frame();
        Assert.Equal("75", Menu.cashtext.text);
    }

    [Fact]
    public void LockedLevelShowsLockedAndAnOpenLevelIsRemembered()
    {
        // On a fresh install level 2 is locked, so a popup headed LOCKED! appears and the play
        // button stays hidden.
        Menu.Game(2);
        Assert.Equal("LOCKED!", Menu.msgHeading.text);
        Assert.False(Menu.playScene.gameObject.activeSelf);
        Menu.OKButton();
        Assert.False(Menu.msgPopup.activeSelf);
        Menu.Game(1);
        Assert.Equal(1, PlayerPrefs.GetInt("LastLevel"));
        Assert.True(Menu.playScene.gameObject.activeSelf);
        // complete3 alone opens level 3, so each level is unlocked by its own key and not by
        // finishing the levels before it.
        PlayerPrefs.SetInt("complete3", 1);
        Menu.Game(3);
        Assert.Equal(3, PlayerPrefs.GetInt("LastLevel"));
    }

    [Fact]
    public void StartGameShowsAnInterstitialAndLoadsTheChosenLevel()
    {
        PlayerPrefs.SetInt("complete2", 1);
        Menu.Game(2);
        Shown();
        Menu.startGame();
        // Checked with no time played: startGame shows the interstitial and switches the scene
        // within the same call.
        Assert.Contains("Ad: interstitial shown", Shown());
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ShopSellsAndEquipsWeapons()
    {
        Menu.defaultWeapon();
        Assert.Equal(Weapons[0].weaponName, Menu.weaponName.text);
        // The default weapon is owned and equipped, so the equip button shows the equipped sprite
        // and the buy button is hidden; calling defaultWeapon again also brings back the reward
        // button.
        Assert.Same(Menu.equipedImg, Menu.equipBtn.image.sprite);
        Assert.False(Menu.buyButton.gameObject.activeSelf);
        Menu.btnWatchRewardedAd.SetActive(false);
        Menu.defaultWeapon();
        Assert.True(Menu.btnWatchRewardedAd.activeSelf);

        Menu.WeaponBtn_OnClick(Weapons[1]);
        Assert.Same(Weapons[1].weaponImage, Menu.displayImage.sprite);
        // Selecting a weapon marks its button red and the rest white, and an unowned weapon shows
        // its price and hides the equip button.
        Assert.Equal(Color.red, Menu.buttonImages[1].color);
        Assert.Equal(Color.white, Menu.buttonImages[0].color);
        Assert.Equal(Weapons[1].price.ToString(), Menu.weaponPrice.GetComponentInChildren<Text>().text);
        Assert.False(Menu.equipBtn.gameObject.activeSelf);
        Menu.BuyWeaponBtn_OnClick();
        Assert.Equal("You need more cash", Menu.msgDescription.text);

        // Cash equal to the price is enough and is spent in full; buying an owned weapon again
        // charges nothing and brings back the equip button.
        Prefs.Instance.CurrentCash = Weapons[1].price;
        Menu.BuyWeaponBtn_OnClick();
        Assert.True(Prefs.Instance.HasWeapon(1));
        Assert.Equal(0, Prefs.Instance.CurrentCash);
        Prefs.Instance.CurrentCash = Weapons[1].price;
        Menu.BuyWeaponBtn_OnClick();
        Assert.Equal(Weapons[1].price, Prefs.Instance.CurrentCash);
        Assert.True(Menu.equipBtn.gameObject.activeSelf);
        Menu.WeaponBtn_OnClick(Weapons[1]);
        Assert.Same(Menu.equipImg, Menu.equipBtn.image.sprite);

        Menu.equipWeapon();
        Assert.Same(Menu.equipedImg, Menu.equipBtn.image.sprite);
        StartLevel(1);
        Assert.Equal(Weapons[1].magazineSize + " \\ " + Weapons[1].ammo, Level.ammo_bulletsText.text);
    }

    [Fact]
    public void WatchedVideoPaysOnceAlsoAfterALevel()
    {
        // The video pays 20 cash and hides its button, a second call in the same menu pays
        // nothing, and returning from a level allows one more payment.
        Menu.ShowRewardedAd();
        Assert.Equal(20, Prefs.Instance.CurrentCash);
        Assert.False(Menu.btnWatchRewardedAd.activeSelf);
        Assert.Equal("CONGRATULATIONS!", Menu.msgHeading.text);
        Menu.ShowRewardedAd();
        Assert.Equal(20, Prefs.Instance.CurrentCash);

        StartLevel(1);
        Level.Menu();
        Engine.Play(1);
        Menu.ShowRewardedAd();
        Assert.Equal(40, Prefs.Instance.CurrentCash);
    }

    [Fact]
    public void SettingsStorePagesDeletePrefsAndQuitPopup()
    {
        Assert.False(Menu.deleteButton.activeSelf);
        Menu.settingsBtn(true);
        Assert.True(Menu.settingsPanel.activeSelf);
        Menu.settingsBtn(false);
        Assert.False(Menu.settingsPanel.activeSelf);

        Menu.Rateus();
        Menu.MoreGames();
        string shown = Shown();
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.shooter", shown);
        Assert.Contains("Open URL: https://play.google.com/store/apps/developer?id=", shown);

        Prefs.Instance.CurrentCash = 50;
        // DeletePrefs alone zeroes cash; the deletePrefs flag with tmpLvl set is handled on the
        // next frame, which clears the level-2 unlock and shows the delete button.
        Menu.DeletePrefs();
        Assert.Equal(0, Prefs.Instance.CurrentCash);
        PlayerPrefs.SetInt("complete2", 1);
        Menu.tmpLvl = 2;
        Menu.deletePrefs = true;
        Frame();
        Assert.Equal(2, Prefs.Instance.CurrentCash);
        Assert.Equal(0, PlayerPrefs.GetInt("complete2"));
        Assert.True(Menu.deleteButton.activeSelf);

        Menu.Quit();
        Assert.Equal("RatePopupIn", Menu.exitPopup.GetComponentInChildren<Animator>().stateName);
        Menu.NoButton();
        Assert.False(Menu.exitPopup.activeSelf);
        Assert.True(Quits(Menu.YesButton));
    }

    [Fact]
    public void RatePopupShowsUntilThePlayerRates()
    {
        Animator popup = RateUsHandler.Instance.GetComponent<Animator>();
        // The rate popup opens on the first menu load, and Later only animates it out, so the next
        // menu load shows it again.
        Assert.Equal("RatePopupIn", popup.stateName);
        Tap("Later");
        Assert.Equal("RatePopupOut", popup.stateName);
        SceneManager.LoadScene(0);
        Frame();
        Assert.True(RateManager.Instance.IsRatePopupVisible);
        // Yes hides it and opens the game's store page; once RateUsOut_Ended destroys the handler,
        // later menu loads stop showing the popup while the menu itself stays.
        Tap("Yes");
        Assert.False(RateManager.Instance.IsRatePopupVisible);
        Assert.Contains("details?id=com.example.shooter", Shown());
        RateUsHandler.Instance.RateUsOut_Ended();
        Assert.True(RateUsHandler.Instance == null);
        Assert.NotNull(Menu);
        SceneManager.LoadScene(0);
        Frame();
        Assert.False(RateManager.Instance.IsRatePopupVisible);
    }

    /// <summary>
    /// Finds the first button whose GameObject has the given name and runs its click handlers; with
    /// no match Array.Find returns null and the call throws.
    /// </summary>
    static void Tap(string button) =>
        Array.Find(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.gameObject.name == button).onClick.Invoke();

    [Fact]
    public void OneAdManagerIsKeptAndItsInterstitialIsRequestedAgain()
    {
        Assert.Contains("Ad: SDK initialised", Shown());
        AdmobManager first = AdmobManager.Instance;
        SceneManager.LoadScene(0);
        Frame();
        // Reloading the menu keeps the first ad manager and the music controller, with no second
        // copy of either.
        Assert.Same(first, AdmobManager.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AdmobManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MusicController>());
        first.ShowInterstitial();
        Frame();
        // Each shown interstitial is closed and requested again, so two shows in a row give two
        // closes and no teardown.
        first.ShowInterstitial();
        Frame();
        string shown = Shown();
        Assert.Equal(2, Regex.Matches(shown, "interstitial closed").Count);
        Assert.DoesNotContain("torn down", shown);
    }

    [Fact]
    public void NoAdsIsBoughtOnlyWhenTheStorePaysAndThenNoInterstitialShows()
    {
        IAP store = Find<IAP>();
        // Restoring is unsupported here, and buying no-ads logs the product id but leaves the flag
        // unset until testStorePays makes the store pay.
        store.RestorePurchases();
        Assert.Contains("Not supported on this platform", Shown());
        store.BuyNoAds();
        Assert.Contains("'com.example.shooter_noads'", Shown());
        Assert.False(Prefs.Instance.IsNoAdsPurchased);
        UnityPurchasing.testStorePays = true;
        store.BuyNoAds();
        Assert.True(Prefs.Instance.IsNoAdsPurchased);

        Menu.Game(1);
        Menu.startGame();
        Engine.Play(0.5f);
        Level.FPSPlayerComponent.HitPoints = 0;
        Engine.Play(4);
        Level.Restart();
        Engine.Play(1.5f);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("interstitial shown", Shown());
    }
}
