using UnityEngine;

/// <summary>
/// Persistent singleton that plays the background music. The first instance is kept across
/// scene loads.
/// </summary>
public class MusicController : MonoBehaviour
{
    private static MusicController instance = null;
    private MusicController() { }

    public AudioSource musicSource;
    public AudioClip menuMusic;

    public static MusicController Music => instance;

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

    public void BG_menu()
    {
        musicSource.clip = menuMusic;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void fullVolume()
    {
        musicSource.volume = 1f;
    }

    public void lowVolume()
    {
        musicSource.volume = 0.3f;
    }
}
