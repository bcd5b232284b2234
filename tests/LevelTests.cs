/*
 * Plays levels through the shared Play base: each test enters a level from a fresh menu, advances
 * time with Engine.Play and Frame, then reads the HUD, end panels, saved prefs and the console
 * output where ads appear. Delays are pinned from both sides, with one wait just short of a
 * threshold and one just past it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void LevelSetsUpTheEquippedWeaponAndShowsTheHud()
    {
        Menu.Game(1);
        // Discards the output gathered so far, so the banner check below sees only what starting
        // the level printed.
        Shown();
        Menu.startGame();
        Engine.Play(0.5f);
        Assert.Contains("Ad: banner hidden", Shown());
        Assert.True(MusicController.Music.musicSource.volume < 1);
        GameObject[] weapons = Level.FPSPlayerComponent.PlayerWeaponsComponent.weaponOrder;
        WeaponBehavior weapon = weapons[0].GetComponent<WeaponBehavior>();
        Assert.True(weapons[0].activeSelf);
        Assert.False(weapons[1].activeSelf);
        // On fresh prefs the first WeaponsInfo entry is the equipped weapon, so the live weapon
        // must carry its magazine, damage and inaccuracy.
        Assert.Equal(Weapons[0].magazineSize, weapon.bulletsPerClip);
        Assert.Equal(Weapons[0].damage, weapon.damage);
        Assert.Equal(Weapons[0].inaccuracy, weapon.shotSpread);
        Assert.Equal(Weapons[0].magazineSize + " \\ " + Weapons[0].ammo, Level.ammo_bulletsText.text);
        Assert.Equal(Color.white, Level.ammo_bulletsText.color);
        // Reads as killed over total, and level 1 holds three enemies.
        Assert.Equal("0 \\ 3", Level.enemiesText.text);
        Assert.Equal("100", Level.healthText.text);

        // Dropping reserve ammo and health to 20 turns both labels to warning colours on the next
        // frame, and at 10 ammo the ammo label goes red.
        weapon.Ammo = 20;
        Level.FPSPlayerComponent.HitPoints = 20;
        Frame();
        Assert.Equal(Color.yellow, Level.ammo_bulletsText.color);
        Assert.Equal(Color.red, Level.healthText.color);
        weapon.Ammo = 10;
        Frame();
        Assert.Equal(Color.red, Level.ammo_bulletsText.color);
    }

    [Fact]
    public void DeathAndOutOfAmmoEndTheLevelAndPauseHoldsTheEndScreen()
    {
        StartLevel(1);
        Level.FPSPlayerComponent.HitPoints = 0;
        Frame();
        Assert.Equal("YOU ARE DEAD", Level.gameOverText.text);
        // Pausing after death freezes the end-screen delay: three paused seconds leave the panel
        // hidden, and it appears only between 1.9 s and 2.1 s of play after resuming.
        Level.pauseGame();
        Assert.True(Level.pausePanel.activeSelf);
        Engine.Play(3);
        Assert.False(Level.gameOver.activeSelf);
        Level.resumeGame();
        Engine.Play(1.9f);
        Assert.False(Level.gameOver.activeSelf);
        Engine.Play(0.2f);
        Assert.True(Level.gameOver.activeSelf);
        Assert.False(Level.HUD.activeSelf);
        Engine.Play(1.25f);
        Assert.DoesNotContain("interstitial shown", Shown());
        Engine.Play(0.1f);
        Assert.Contains("interstitial shown", Shown());

        Level.Menu();
        StartLevel(1);
        WeaponBehavior weapon = Find<WeaponBehavior>();
        // An empty clip with reserve ammo left does not end the level; only both at zero gives OUT
        // OF AMMO, again shown after about 2 s.
        weapon.BulletsLeft = 0;
        Engine.Play(2.5f);
        Assert.False(Level.gameOver.activeSelf);
        weapon.Ammo = 0;
        Frame();
        Assert.Equal("OUT OF AMMO", Level.gameOverText.text);
        Engine.Play(2.1f);
        Assert.True(Level.gameOver.activeSelf);
    }

    [Fact]
    public void KillingEveryEnemyWinsAndUnlocksTheNextLevel()
    {
        StartLevel(1);
        AI[] enemies = Object.FindObjectsOfType<AI>();
        enemies[0].Die();
        enemies[1].Die();
        Frame();
        Assert.Equal("2 \\ 3", Level.enemiesText.text);
        enemies[2].Die();
        Engine.Play(1.9f);
        Assert.False(Level.gameWin.activeSelf);
        Engine.Play(0.2f);
        Assert.True(Level.gameWin.activeSelf);
        // Winning level 1 unlocks level 2 by writing complete2 and adds a 100 cash reward, shown
        // in both the total and the win labels.
        Assert.Equal(1, PlayerPrefs.GetInt("complete2"));
        Assert.Equal(100, Prefs.Instance.CurrentCash);
        Assert.Equal("100", Level.totalCash.text);
        Assert.Contains("100", Level.winCash.text);
        Engine.Play(1.6f);
        Assert.Contains("interstitial shown", Shown());
    }

    [Fact]
    public void MenuNextRestartAndQuit()
    {
        StartLevel(1);
        Level.Next();
        Frame();
        Assert.True(Menu.levelCanvas.activeSelf);
        Assert.False(Menu.menuCanvas.activeSelf);
        StartLevel(1);
        Level.Menu();
        Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.False(Menu.levelCanvas.activeSelf);
        Assert.Equal(1f, MusicController.Music.musicSource.volume);

        PlayerPrefs.SetInt("complete2", 1);
        StartLevel(2);
        // Keeps the old controller to show that Restart displays its loading panel at once, even
        // while paused, and then loads a fresh scene with a new controller.
        GameController before = Level;
        Level.pauseGame();
        Level.Restart();
        Assert.True(before.loading.activeSelf);
        Engine.Play(1.1f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.NotSame(before, Level);
        Assert.True(Quits(Level.Quit));
    }
}
