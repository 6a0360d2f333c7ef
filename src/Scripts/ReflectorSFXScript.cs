/*
 * Plays one randomly picked reflect clip per call through PlayOneShot, so overlapping hits don't
 * cut each other off; an empty array plays nothing.
 */
using UnityEngine;

public class ReflectorSFXScript : MonoBehaviour
{
    [SerializeField] private AudioClip[] reflectSounds;
    [SerializeField] private AudioSource audioSource;

    public void ReflectSound()
    {
        if (reflectSounds.Length != 0)
        {
            int randIndex = Random.Range(0, reflectSounds.Length);
            audioSource.PlayOneShot(reflectSounds[randIndex]);
        }
    }
}
