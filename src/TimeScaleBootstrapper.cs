/*
 * Resets Time.timeScale to 1 on Start so the scene runs unpaused.
 */
using UnityEngine;

public class TimeScaleBootstrapper : MonoBehaviour
{
    void Start()
    {
        Time.timeScale = 1;
    }
}
