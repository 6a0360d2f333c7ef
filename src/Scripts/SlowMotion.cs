/*
 * Slows the game for a fixed real-time span by lowering the music pitch, showing the
 * post-processing object and scaling the physics step to match. When the span ends, it restores
 * all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowMotion : MonoBehaviour
{
    [SerializeField] private float slowdownForce;
    [SerializeField] private float slowdownDuration;
    [SerializeField] private GameObject postProcessing;
    [SerializeField] private AudioSource slowMotionEffect;
    [SerializeField] private AudioSource BGMusic;
    public void StartSlowMotion()
    {
        StartCoroutine(SlowMotionTime());
    }

    private IEnumerator SlowMotionTime()
    {
        slowMotionEffect.Play();
        BGMusic.pitch = 0.5f;
        float fixedDeltaTime = Time.fixedDeltaTime;
        Time.timeScale = slowdownForce;
        // Scales a 0.02 step by the time scale, which keeps about 50 physics steps per real second
        // while time is slowed.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        postProcessing.SetActive(true);
        // WaitForSeconds counts scaled time, so multiplying by the scale gives real seconds: a
        // duration of 3 at scale 0.2 waits 0.6 game seconds, which is three real seconds.
        yield return new WaitForSeconds(slowdownDuration * slowdownForce);
        Time.timeScale = 1;
        Time.fixedDeltaTime = fixedDeltaTime;
        postProcessing.SetActive(false);
        slowMotionEffect.Pause();
        BGMusic.pitch = 1f;
    }
}
