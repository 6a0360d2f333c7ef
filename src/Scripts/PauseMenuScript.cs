/*
 * Escape toggles a pause that shows the menu, sets the time scale to 0 and sets the static
 * isPaused flag, which the player and turret scripts check before acting.
 */
using UnityEngine;

public class PauseMenuScript : MonoBehaviour
{
    [SerializeField] GameObject pauseM;
    [SerializeField] AudioSource pauseMenuSound;
    float timeScale;
    public static bool isPaused;

    void Start()
    {
        pauseM.SetActive(false);
        isPaused = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPaused)
            {
                // Saved before pausing so that resuming restores the scale that was active, such
                // as a slow-motion value, instead of forcing 1.
                timeScale = Time.timeScale;
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
    }
    public void PauseGame()
    {
        isPaused = true;
        pauseM.SetActive(true);
        Time.timeScale = 0;
        pauseMenuSound.Play();
    }
    public void ResumeGame()
    {
        isPaused = false;
        pauseM.SetActive(false);
        Time.timeScale = timeScale;
    }
    public void QuitGame()
    {
        Application.Quit();
    }

}
