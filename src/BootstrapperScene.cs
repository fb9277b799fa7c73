/*
 * Switches to full screen, then loads sceneName through the SceneLoader singleton after
 * timeToNextScene seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class BootstrapperScene : MonoBehaviour
{
    [SerializeField] private float timeToNextScene;
    [SerializeField] private string sceneName = "MainMenu";

    void Start()
    {
        Screen.fullScreen = true;
        StartCoroutine(WaitToNextScene());
    }

    private IEnumerator WaitToNextScene()
    {
        // WaitForSeconds counts scaled time, so a time scale of zero holds this scene.
        yield return new WaitForSeconds(timeToNextScene);
        SceneLoader.Instance.LoadScene(sceneName);
    }
}
