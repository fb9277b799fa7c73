/*
 * Fades a material's "_Coef" float between maxValue and minValue with DOTween. It is a singleton
 * built on first use from the "Fader" prefab in Resources and kept across scene loads. FadeIn
 * tweens toward minValue and FadeOut back to maxValue. Each one stores its tween in twn and starts
 * a coroutine that waits for that tween, then runs the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Fader : MonoBehaviour
{
    private static int _prop = Shader.PropertyToID("_Coef");
    private static Fader _instance;
    
    [SerializeField] private Material mat;
    [SerializeField] private float duration = 0.5f;
    [SerializeField] private float maxValue = 1;
    [SerializeField] private float minValue = -1;

    private Tweener twn;
    public static Fader Instance
    {
        get
        {
            if (_instance == null)
            {
                // Init runs only on first creation and sets the coefficient to maxValue, which is
                // the fully faded-out end.
                _instance = Instantiate(Resources.Load<Fader>("Fader"));
                _instance.Init();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// True from the start of a fade until its own coroutine clears twn.
    /// </summary>
    public bool inFade => twn != null;

    private void Init()
    {
        mat.SetFloat(_prop, maxValue);
    }

    public void FadeIn(Action callBack)
    {
        // SetUpdate(true) runs this tween on unscaled time, so it still advances when timeScale is
        // zero. FadeOut does not set this.
        twn = mat.DOFloat(minValue, _prop, duration).SetEase(Ease.InQuad).SetUpdate(true);
        StartCoroutine(WaitFadeInOut(twn, callBack));
    }

    public void FadeOut(Action callBack)
    {
        twn = mat.DOFloat(maxValue, _prop, duration).SetEase(Ease.OutQuad);
        StartCoroutine(WaitFadeInOut(twn, callBack));
    }
    
    /// <summary>
    /// Checks each frame until its own tween completes. It clears twn before the callback, unless a
    /// later fade replaced it, so a callback can start another fade.
    /// </summary>
    IEnumerator WaitFadeInOut(Tweener tween, Action callBack)
    {
        yield return new WaitUntil(() => tween.AsyncWaitForCompletion().IsCompleted);
        if (twn == tween)
        {
            twn = null;
        }
        callBack?.Invoke();
    }
}
