using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip[] clips;
    public AudioSource audioSource;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySoundEffect(string name)
    {
        audioSource.PlayOneShot(Array.Find(clips, (AudioClip clip) => { return clip.name == name; }));
    }
}
