/*
 * Passes a scene name, for example from a UI event, to the SceneLoader singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneButton : MonoBehaviour
{
    public void LoadScene(string name)
    {
        SceneLoader.Instance.LoadScene(name);
    }
}
