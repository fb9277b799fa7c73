/*
 * Lazily created singleton that hides scene changes behind the Fader: fade in, load
 * asynchronously, then fade out. isSceneLoadind rejects new requests from the first call until
 * fade-out completes, so repeated clicks during a transition are ignored.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    private static SceneLoader _instance;
    public static SceneLoader Instance
    {
        get
        {
            if (_instance == null) 
            {
                _instance = new SceneLoader();
            }
            return _instance;
        }
    }
    private bool isSceneLoadind;

    private SceneLoader()
    {
        
    }
    
    public void LoadScene(string sceneName)
    {
        if (!isSceneLoadind)
        {
            isSceneLoadind = true;
            Fader.Instance.FadeIn(() =>
            {
                LoadSceneAsync(sceneName);
            });
        }
    }
    
    private void LoadSceneAsync(string name)
    {
        SceneManager.LoadSceneAsync(name).completed += EndLoadScene;
    }
    
    public void EndLoadScene(AsyncOperation a)
    {
        // The handler detaches itself from the finished operation before fading out.
        a.completed -= EndLoadScene;
        Fader.Instance.FadeOut(() =>
        {
            isSceneLoadind = false;
        });
    }
}
