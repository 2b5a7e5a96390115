using UnityEngine;

/// <summary>
/// Plays the game's sounds through its AudioSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    public AudioSource source;
    public AudioClip ballShot;

    private void Awake()
    {
        instance = this;
    }

    public static void PlayBallShot()
    {
        instance.source.PlayOneShot(instance.ballShot);
    }
}
