/*
 * Tracks an enemy's health from damage calls made by reflected bullets and sword hits. At zero or
 * below it disables the parent's box collider, triggers the death animation and destroys the Enemy
 * object two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [SerializeField] private GameObject Enemy;
    private Animator animator;
    [SerializeField] private float maxHealth;
    private float currentHealth;

    private void Start()
    {
        currentHealth = maxHealth;
        animator = GetComponentInParent<Animator>();
    }
    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            Die();
        }
    }
    public void Die()
    {
        gameObject.GetComponentInParent<BoxCollider>().enabled = false;
        animator.SetTrigger("Death");
        StartCoroutine(DeathAnim());
    }
    private IEnumerator DeathAnim()
    {
        // Uses real time, so slow motion does not lengthen the wait.
        yield return new WaitForSecondsRealtime(2);
        Destroy(Enemy);
    }
}
