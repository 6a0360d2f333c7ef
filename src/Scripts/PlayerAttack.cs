/*
 * Left click swings the sword when the cooldown allows: it plays the slash effect and sound and
 * enables the reflector object for half the attack interval, so bullets that touch it bounce back.
 * Enemies entering this object's trigger take attack damage directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class PlayerAttack : MonoBehaviour
{
    [SerializeField] private VisualEffect slashEffect;
    [SerializeField] private float attackRate;
    [SerializeField] private GameObject reflector;
    [SerializeField] private int attackDamage;
    [SerializeField] private SwordSF attackSF;
    [SerializeField] private ReflectorSFXScript reflectorSFX;
    private float nextAttackTime;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) && Time.time >= nextAttackTime && !PauseMenuScript.isPaused)
        {
            PerformAttack();
        }
    }
    void PerformAttack()
    {
        slashEffect.Play();
        attackSF.AttackSound();
        nextAttackTime = Time.time + attackRate;
        StartCoroutine(ActivateReflector());
    }
    private IEnumerator ActivateReflector()
    {
        reflector.SetActive(true);
        // Real-time wait: with attackRate 0.6, the reflector stays up for 0.3 real seconds even
        // during slow motion.
        yield return new WaitForSecondsRealtime(attackRate * 0.5f);
        reflector.SetActive(false);

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<EnemyHealth>().TakeDamage(attackDamage);
        }
        if (other.CompareTag("Bullet")) {
            reflectorSFX.ReflectSound();
        }
    }

}
