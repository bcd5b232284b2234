using UnityEngine;

/// <summary>
/// Persistent singleton that plays the click sound. The first instance is kept across scene
/// loads.
/// </summary>
public class SoundController : MonoBehaviour
{
    private static SoundController instance = null;
    private SoundController() { }

    public AudioSource soundSource;
    public AudioClip clickSound;

    public static SoundController Sound => instance;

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

        DontDestroyOnLoad(gameObject);
    }

    public void Click()
    {
        soundSource.PlayOneShot(clickSound);
    }
}
