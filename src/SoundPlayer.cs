/*
 * Plays effect clips indexed by the enum through the last-constructed instance, either on its own
 * AudioSource or as a one-shot at a world position.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    public enum ESound { ButtonClick, DoorOpen, DoorLock }

    public AudioClip[] clips; // one per ESound, in enum order

    public static SoundPlayer Instance;

    public SoundPlayer()
    {
        Instance = this;
    }

    public void Play(ESound _sound)
    {
        audio.PlayOneShot(clips[(int)_sound]);
    }

    public void Play(ESound _sound, Vector3 _pos)
    {
        AudioSource.PlayClipAtPoint(clips[(int)_sound], _pos);
    }
}
