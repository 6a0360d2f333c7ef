/*
 * Top-down player controller whose Update reads input unless paused, turns the body toward the
 * cursor's point on the environment, then moves or dashes and feeds the animator. Normal moves go
 * through MovePosition, while a dash is a one-shot velocity change that is cleared after 0.1
 * seconds. FixedUpdate caps any velocity at maxSpeed, and Space starts slow motion on its own
 * cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{

    [SerializeField] private float movementSpeed;
    [SerializeField] private float dashForce;
    [SerializeField] private float dashRate;
    [SerializeField] private float maxSpeed;
    [SerializeField] private ParticleSystem dashEffect;
    [SerializeField] private SlowMotion slowMotion;
    [SerializeField] private GameObject dashTrail;
    [SerializeField] private FootstepsScript footsteps;
    [SerializeField] private float slowMotionCD;
    private float nextSlowmotion;
    public bool isMoving;
    private float nextDashTime;
    private Animator animator;
    private Rigidbody rb;
    [SerializeField] private LayerMask environmentLayer;
    private Vector3 movement;
    private bool isDashing;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        isMoving = false;
    }

    void Update()
    {
        if(!PauseMenuScript.isPaused)
        {
            float moveHorizontal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");
            // True only on the frame Shift is pressed, so each dash needs a fresh press.
            isDashing = Input.GetKeyDown(KeyCode.LeftShift);

            movement = new Vector3(moveHorizontal, 0f, moveVertical);
            AimTowardMouse();
            Move();

            // The cooldown uses scaled time, so time spent in slow motion counts for less.
            if (Input.GetKeyDown(KeyCode.Space) && Time.time > nextSlowmotion)
            {
                slowMotion.StartSlowMotion();
                nextSlowmotion = Time.time + slowMotionCD;
            }
        }
        

    }
    

    private void FixedUpdate()
    {
        // This also caps dashes: with dashForce 30 and maxSpeed 20, the dash runs at 20.
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, maxSpeed);
    }
    private void Move()
    {
        
        if (movement.magnitude > 0 && !isDashing)
        {
            // Normalizing first keeps diagonal input such as (1, 0, 1) at the same speed as
            // straight input.
            movement.Normalize();
            movement *= movementSpeed * Time.deltaTime;
            rb.MovePosition(rb.position + movement);
            isMoving = true;
            footsteps.OnFootstep();

        }
        if (movement.magnitude > 0 && isDashing && Time.time >= nextDashTime)
        {
            Dash();
            
        }
        else {
            isMoving = false;
        }
         // Projects the move direction onto the facing: moving toward the cursor gives VelocityZ
         // 1, strafing right gives VelocityX 1 and backing away gives VelocityZ -1. The animator
         // damps changes over 0.1 seconds.
         float velocityZ = Vector3.Dot(movement.normalized, transform.forward);
        float velocityX = Vector3.Dot(movement.normalized, transform.right);

        animator.SetFloat("VelocityZ", velocityZ, 0.1f, Time.deltaTime);
        animator.SetFloat("VelocityX", velocityX, 0.1f, Time.deltaTime);

    }
    void Dash()
    {
        StartCoroutine(PerformDash());
    }
    private IEnumerator PerformDash()
    {
      movement.Normalize();
        Vector3 dashDirection = movement * dashForce;
        rb.AddForce(dashDirection, ForceMode.VelocityChange);
        nextDashTime = Time.time + dashRate;

        yield return new WaitForSeconds(0.1f);
        rb.velocity = Vector3.zero;
    }

    void AimTowardMouse()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, environmentLayer))
        {
            Vector3 targetDirection = hit.point - transform.position;
            // Flattened so the body turns only around the vertical axis; if the ray hits nothing,
            // the facing stays as it was.
            targetDirection.y = 0f;
            targetDirection.Normalize();
            transform.forward = targetDirection;
        }
    }

}
