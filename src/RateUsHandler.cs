/*
 * Singleton wrapper for the rate-us popup that forwards its two buttons to RateManager and plays
 * the in and out animations, keeping RateManager's visibility flag in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsHandler : MonoBehaviour {

    private static RateUsHandler instance = null;

    // Constructor
    private RateUsHandler() { }

    public static RateUsHandler Instance
    {
        get { return instance; }
    }

    // Awake function from Unity's MonoBehavior
    void Awake()
    {
        // The first instance to wake becomes Instance and any later copy destroys its own
        // GameObject; Instance stays null until some Awake runs.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    [SerializeField]
    private Button yesBtn;

    [SerializeField]
    private Button laterBtn;

    // Use this for initialization
    public void Initialize() {
        Debug.Log("Initializing...");

        // Each call adds another pair of listeners, so calling Initialize twice makes one tap run
        // the RateManager handler twice.
        yesBtn.onClick.AddListener(() => {
            RateManager.Instance.RatePopupYesBtn_OnClick();
        });

        laterBtn.onClick.AddListener(() => {
            RateManager.Instance.RatePopupLaterBtn_OnClick();
        });
    }

    public void Show()
    {
        RateManager.Instance.IsRatePopupVisible = true;
        GetComponent<Animator>().Play("RatePopupIn");
    }

    public void Hide()
    {
        RateManager.Instance.IsRatePopupVisible = false;
        GetComponent<Animator>().Play("RatePopupOut");
    }

    public void RateUsOut_Ended() {
        // Destroys the root of this object's hierarchy, so the whole popup tree goes, not just
        // this component.
        Destroy(transform.root.gameObject);
    }
}
