/*
 * Plays clips picked by casting an SFX value to an index into clips: music loops on one
 * AudioSource, and effects play once on another at the volume given.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioClip[] clips;
    [SerializeField]
    AudioSource music;
    [SerializeField]
    AudioSource sfx;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMusic(SFX id)
    {
        // clips needs an entry at that index.
        AudioClip clip = clips[(int)id];
        // The same tune keeps playing instead of starting over.
        if (music.clip == clip && music.isPlaying)
            return;
        music.clip = clip;
        music.loop = true;
        music.Play();
    }

    public void PauseMusic()
    {
        music.Pause();
    }

    public void PlaySFX(SFX id, float volume)
    {
        sfx.PlayOneShot(clips[(int)id], volume);
    }
}
