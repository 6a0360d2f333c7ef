/*
 * Plays random footstep clips at this position on a timer for as long as the player's movement
 * reports isMoving. A flag keeps only one timer loop running, however often OnFootstep is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootstepsScript : MonoBehaviour
{
    [SerializeField] private AudioClip[] footstepSounds;
    [SerializeField] private float footstepInterval = 0.5f;
    [SerializeField] private PlayerMovement playerMovement;
    private bool isPlayingFootsteps;

    public void OnFootstep()
    {
        // Called on every frame with movement, so this flag is what stops coroutines from
        // stacking.
        if(!isPlayingFootsteps) {
        StartCoroutine(PlayFootstepSounds());
    }
    }
    private IEnumerator PlayFootstepSounds()
    {
        isPlayingFootsteps = true;
        while (playerMovement.isMoving) {
            int randIndex = Random.Range(0, footstepSounds.Length);

            AudioSource.PlayClipAtPoint(footstepSounds[randIndex], transform.position);
            yield return new WaitForSeconds(footstepInterval);
            
        }
        isPlayingFootsteps = false; 
    }
}
