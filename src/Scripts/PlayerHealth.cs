/*
 * Each damage call shakes the camera and plays the hurt sound. At zero or below, it sets isDead,
 * which the game-over menu polls, and plays the death sound.
 */
using Cinemachine;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    [SerializeField] private float maxHealth;
    private float currentHealth;
    public bool isDead;
    [SerializeField] private CinemachineImpulseSource impulseSource;

    [SerializeField] private AudioSource hurtSound;
    [SerializeField] private AudioSource deathSound;

    private void Start()
    {
        isDead = false;
        currentHealth = maxHealth;
    }
    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        impulseSource.GenerateImpulse();
        hurtSound.Play();
        if (currentHealth <= 0)
        {
            Die();
        }
    }
    public void Die()
    {
        isDead = true;
        deathSound.Play();
    }
}
