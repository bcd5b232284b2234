/*
 * Shows the rate popup from Start while the saved Rated flag is 0, and hides it from either
 * button. Only Yes sets Rated to 1 before opening the store page, so later menu starts skip the
 * popup.
 */
using UnityEngine;

/// <summary>
/// Scene singleton that shows the rate popup when the menu starts, until the player has rated.
/// </summary>
public class RateManager : MonoBehaviour
{
    private static RateManager instance = null;
    private RateManager() { }

    public static RateManager Instance
    {
        get { return instance; }
    }

    public bool IsRatePopupVisible;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // GetInt gives 0 for a key never set, so a first run shows the popup.
        if (PlayerPrefs.GetInt("Rated") == 0)
        {
            RateUsHandler.Instance.Initialize();
            RateUsHandler.Instance.Show();
        }
    }

    public void RatePopupYesBtn_OnClick()
    {
        PlayerPrefs.SetInt("Rated", 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        RateUsHandler.Instance.Hide();
    }

    public void RatePopupLaterBtn_OnClick()
    {
        RateUsHandler.Instance.Hide();
    }
}
