using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Persistent singleton that owns one banner and one interstitial. The first instance is kept
/// across scene loads.
/// </summary>
public class AdmobManager : MonoBehaviour
{
    private static AdmobManager instance = null;
    private AdmobManager() { }

    [SerializeField] private string androidAppId;
    [SerializeField] private string androidBannerId;
    [SerializeField] private string androidInterstitialId;


    [SerializeField] private string iosAppId;
    [SerializeField] private string iosBannerId;
    [SerializeField] private string iosInterstitialId;


    [Header("Banner position (Top or Bottom only)")]
    [SerializeField] internal AdPosition bannerPosition;

    public static AdmobManager Instance => instance;

    private BannerView bannerView;
    private InterstitialAd interstitial;


    void Awake()
    {
        // The first Awake claims the static slot. Any later copy destroys its own object, so only
        // one banner and interstitial pair stays alive.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Don't destroy.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Initialize();

        RequestInterstitial();
        RequestBanner();
    }

    /// <summary>
    /// Each call builds a new BannerView. The banner loads hidden, and callers must call ShowBanner
    /// to display it.
    /// </summary>
    internal void RequestBanner()
    {
        string bannerUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? iosBannerId : androidBannerId;       // <- Edit Admob banner ID.

        bannerView = new BannerView(bannerUnitId, AdSize.Banner, bannerPosition);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);

        // Hide banner.
        HideBanner();
    }

    #region BANNER
    internal void ShowBanner()
    {
        Debug.Log("Showing admob banner.");
        // Needs RequestBanner to have run first. Until then bannerView is null.
        bannerView.Show();
    }

    internal void HideBanner()
    {
        Debug.Log("Hidding admob banner.");
        bannerView.Hide();
    }

    internal void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
    #endregion

    void Initialize()
    {

        string appId = Application.platform == RuntimePlatform.IPhonePlayer ? iosAppId : androidAppId; // <- Edit Admob Ad ID.

        MobileAds.Initialize(appId);
    }

    #region INTERSTITIAL
    private void RequestInterstitial()
    {
        string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? iosInterstitialId : androidInterstitialId;    // <- Edit Admob interstitial ID.


        // The old interstitial is destroyed before it is replaced, so only one is held at a time.
        CleanInterstitial();

        interstitial = new InterstitialAd(adUnitId);
        // The next one is requested once the player has closed this one.
        interstitial.OnAdClosed += (sender, args) => RequestInterstitial();

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);

        Debug.Log("Inter Request");
    }

    public void ShowInterstitial()
    {
        // An ad that has not finished loading is not shown, and a fresh one is requested straight
        // after. A shown ad is replaced when it closes.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            Debug.Log("Inter Show");
        }
        else
        {
            RequestInterstitial();
        }
    }

    private void CleanInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
    }
    #endregion
}
