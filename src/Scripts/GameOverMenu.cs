/*
 * End-of-round screen that polls the player's isDead flag every frame and, once it is set, shows
 * and fades in the menu. It also publishes isGameOver for other scripts and disables the listed
 * components; Retry reloads the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverMenu : MonoBehaviour
{
    [SerializeField] GameObject gameOverM;
    [SerializeField] AudioSource gameOverSound;
    [SerializeField] CanvasGroup gameOverFade;
    [SerializeField] PlayerHealth playerHealth;
    [SerializeField] DisableScriptsScript disableScripts;
    public static bool isGameOver;

    private void Start()
    {
        gameOverFade.alpha = 0;
        isGameOver = false;
        gameOverM.SetActive(false);

    }
    private void Update()
    {
        if (playerHealth.isDead) {
            ActivateMenu();
        }
    }
    public void ActivateMenu()
    {
        gameOverM.SetActive(true);
        isGameOver = true;
        
            // ActivateMenu runs on every frame while it stays triggered, so alpha grows by the
            // frame time and reaches 1 after about one second.
            if (gameOverFade.alpha < 1)
            {
                gameOverFade.alpha += Time.deltaTime;
            }
        disableScripts.DisableComponents();
    }
    public void Retry()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
