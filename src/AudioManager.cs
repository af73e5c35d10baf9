using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClipContainer audioClipContainer;

    /// <summary>
    /// The first instance persists across scene loads and later copies destroy themselves, as
    /// SceneChanger does.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySE(AudioClipContainer.AudioType type)
    {
        audioSource.PlayOneShot(audioClipContainer.GetAudioClip(type));
    }
}
