/*
 * Plays clips passed to ChangeTrack through this object's AudioSource, enabling or disabling that
 * source every frame from Settings.music.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    AudioSource source;

    public AudioClip menu_music;
    public AudioClip race_music;

    void Start()
    {
        source = this.GetComponent<AudioSource>();
    }

    void Update()
    {
        source.enabled = Settings.music;
    }

    public void ChangeTrack(AudioClip _clip)
    {
        source.clip = _clip;
        source.Play();
    }
}
