/*
 * Enemy projectile that flies flat toward the object tagged Player and lets its trigger decide
 * what each hit does. Touching a Reflector turns it along the reflector's facing and arms it
 * against enemies. The player is damaged whether or not it was reflected, and Environment-layer
 * geometry just removes it.
 */
using Cinemachine;
using UnityEngine;

public class BulletBehavior : MonoBehaviour
{
    Vector3 direction;
    [SerializeField] private Rigidbody rb;
    [SerializeField] private float bulletSpeedForce;
    [SerializeField] private int bulletDamage;
    [SerializeField] private LayerMask explosionBarrel;
    GameObject target;
    [SerializeField] private CinemachineImpulseSource impulseSource;
    int environmentLayer;
    /// <summary>
    /// Set only by a reflector hit; until then, touching an enemy has no effect.
    /// </summary>
    private bool isReflected;

    void Start()
    {
        impulseSource = GetComponent<CinemachineImpulseSource>();
        environmentLayer = LayerMask.NameToLayer("Environment");
        isReflected = false;
        target = GameObject.FindGameObjectWithTag("Player");
        direction = target.transform.position - transform.position;
        // Y is dropped before normalizing, so the speed is the same at any height difference:
        // direction (3, 5, 4) becomes (0.6, 0, 0.8) times bulletSpeedForce.
        rb.velocity = new Vector3(direction.x, 0, direction.z).normalized * bulletSpeedForce;

    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerHealth>().TakeDamage(bulletDamage);
            Destroy(gameObject);
        }
        else if (other.CompareTag("Reflector"))
        {
            rb.velocity = other.transform.forward.normalized * bulletSpeedForce;
            isReflected = true;
            impulseSource.GenerateImpulse();
        }
        else if (other.CompareTag("Enemy") && isReflected)
        {
            other.GetComponent<EnemyHealth>().TakeDamage(bulletDamage);
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == environmentLayer)
        {
            Destroy(gameObject);
        }
        
    }
}
