/*
 * Holds an inspector list of behaviours and switches all of them off or on together; the game-over
 * menu uses the off switch when play ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableScriptsScript : MonoBehaviour
{
    [SerializeField] private List<MonoBehaviour> components;

    public void DisableComponents()
    {
        foreach (var script in components)
        {
            script.enabled = false;
        }
    }
    public void ActivateComponents()
    {
        foreach (var script in components)
        {
            script.enabled = true;
        }
    }
}
