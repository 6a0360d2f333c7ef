/*
 * Picks one attack clip at random per call and plays it as a one-shot; nothing plays if the array
 * is empty.
 */
using UnityEngine;

public class SwordSF : MonoBehaviour
{
    [SerializeField] private AudioClip[] attackSounds;
    [SerializeField] private AudioSource audioSource;

    public void AttackSound()
    {
        if (attackSounds.Length != 0)
        {
            int randIndex = Random.Range(0, attackSounds.Length);
            audioSource.PlayOneShot(attackSounds[randIndex]);
        }
    }
}
