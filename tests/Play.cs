using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install: cleared prefs, the menu loaded afresh and played 2 s. The
/// tests tap as a player would, by calling the public method a button calls, and read the screen
/// and the output, where the ads and the store pages show.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        MainMenuNew.isNextPressed = false;
        UnityPurchasing.testStorePays = false;
        Scenes.Load();
        Engine.Play(2);
    }

    protected static T Find<T>() where T : class => UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
    protected static MainMenuNew Menu => Find<MainMenuNew>();
    protected static GameController Level => Find<GameController>();
    protected static Weapon[] Weapons => ((WeaponsInfo)Resources.Load("Data/Weapons/WeaponsInfo")).weapons;

    protected string Shown()
    {
        string shown = output.ToString();
        output.GetStringBuilder().Clear();
        return shown;
    }

    protected void StartLevel(int level)
    {
        Menu.Game(level);
        Menu.startGame();
        Engine.Play(0.5f);
        Shown();
    }

    protected static void Frame() => Engine.Play(0.05f);

    protected static bool Quits(Action tap)
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        tap();
        Application.quitting -= onQuit;
        return quit;
    }
}
