/*
 * Turret-style shooter that works while the player stays inside this object's trigger and the game
 * is neither paused nor over. It turns to face the player and fires at most once per fireRate
 * seconds.
 */
using UnityEngine;

public class Firing : MonoBehaviour
{
    [SerializeField] private GameObject bulletObj;
    [SerializeField] private Transform bulletSpawn;
    [SerializeField] private Animator anim;
    [SerializeField] private AudioSource fireSFX;
    [SerializeField] private float fireRate;
    private float nextFireTime;

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && !PauseMenuScript.isPaused && !GameOverMenu.isGameOver)
        {
            transform.LookAt(other.transform);

            if (Time.time >= nextFireTime)
            {
                Fire();
                // Time.time is scaled, so slow motion also slows firing: with fireRate 1.5, a shot
                // at 2 allows the next shot at 3.5.
                nextFireTime = Time.time + fireRate;
            }
        }
    }
    private void Fire()
    {
        anim.SetTrigger("isFiring");
        fireSFX.Play();
        Instantiate(bulletObj, bulletSpawn.position, bulletSpawn.rotation);
    }
}
