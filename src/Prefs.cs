using UnityEngine;

/// <summary>
/// Plain singleton over PlayerPrefs for the saved cash, the owned and equipped weapons and the
/// no-ads purchase. The first weapon is owned from the start: it is the one equipped by default.
/// </summary>
public class Prefs
{
    private static readonly Prefs instance = new Prefs();
    private Prefs() { }

    public static Prefs Instance => instance;

    public int CurrentCash
    {
        get { return PlayerPrefs.GetInt("CurrentCash"); }
        set { PlayerPrefs.SetInt("CurrentCash", value); }
    }

    public int SelectedWeapon
    {
        get { return PlayerPrefs.GetInt("SelectedWeapon"); }
        set { PlayerPrefs.SetInt("SelectedWeapon", value); }
    }

    public bool IsNoAdsPurchased
    {
        get { return PlayerPrefs.GetInt("NoAdsPurchased") == 1; }
        set { PlayerPrefs.SetInt("NoAdsPurchased", value ? 1 : 0); }
    }

    public bool HasWeapon(int index)
    {
        return index == 0 || PlayerPrefs.GetInt("HasWeapon" + index) == 1;
    }

    public void SetHasWeaponStatus(int index, bool status)
    {
        PlayerPrefs.SetInt("HasWeapon" + index, status ? 1 : 0);
    }
}
