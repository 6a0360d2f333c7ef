/*
 * Exit trigger that, while the player stands in it, counts objects tagged Enemy on each physics
 * step and shows the end menu only when none are left.
 */
using UnityEngine;

public class LevelPassed : MonoBehaviour
{
    [SerializeField] GameOverMenu gameOverMenu;

    private void OnTriggerStay(Collider other)
    {
        var allEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (other.CompareTag("Player")) {
            
            if (allEnemies.Length == 0)
            {
                gameOverMenu.ActivateMenu();
            }
            if (allEnemies.Length > 0)
            {
                Debug.Log("There alive enemies");
            }
        }
    }
}
