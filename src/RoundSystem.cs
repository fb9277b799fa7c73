/*
 * Counts failed quota payments and decides loss or win from QuotaManager events. A payment that
 * falls short fades one attempt indicator. When every indicator is used up, game control stops and
 * onMogged fires. Otherwise a random monologue for that attempt count may be queued. Reaching the
 * quota resets attempts and restores the indicators, and onWin fires once the stage count reaches
 * the number of configured stages. Every subscription is tied to this component's lifetime through
 * AddTo.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using UniRx;

public sealed class RoundSystem : SerializedMonoBehaviour
{
    /// <summary>
    /// The default is replaced in Construct by the number of StageToQuota entries.
    /// </summary>
    private int _quotaStagesToWin = 15;

    [SerializeField] private UnityEvent onMogged = new();
    [SerializeField] private UnityEvent onWin = new();
    [SerializeField] private UnityEvent onAttemptsChange = new();
    [SerializeField] private UnityEvent onAttemptsReset = new();
    
    [SerializeField] private List<Image> attemptsIndicators;
    [SerializeField] private Ease indicatorFadeEase;
    [SerializeField] private float indicatorFadeTime;

    [Space, SerializeField] private List<List<Monologue>> attemptsMonologuesBank;

    private int _attempts;

    [Inject]
    private void Construct(QuotaManager quotaManager, InputController inputController, MonologuesSystem monologuesSystem, QuotaConfig quotaConfig)
    {
        _quotaStagesToWin = quotaConfig.StageToQuota.Count;
        _attempts = 0;
        quotaManager.OnQuotaPay.Subscribe(payed =>
        {
            // This repeats QuotaManager's test with values from before the payment, so a payment
            // that meets the quota is not a failed attempt.
            if (quotaManager.QuotaBank.Value + payed >= quotaManager.CurrentQuota.Value)
                return;

            // _attempts indexes the indicator to fade. With 3 indicators, failures fade indices 0,
            // 1 and 2, and the third failure brings the count to 3, which is a loss.
            attemptsIndicators[_attempts].DOFade(0, indicatorFadeTime).SetEase(indicatorFadeEase);
            _attempts++;

            if (_attempts >= attemptsIndicators.Count)
            {
                inputController.StopGameControl();
                onMogged.Invoke();
                Debug.Log("Проигрышь");
                return;
            }
            else
            {
                onAttemptsChange.Invoke();

                // The bank is indexed by the new attempt count. A missing or empty list for that
                // count queues nothing.
                if (attemptsMonologuesBank.Count > _attempts && attemptsMonologuesBank[_attempts].Count > 0)
                {
                    var monologues = attemptsMonologuesBank[_attempts];
                    monologuesSystem.AddMonologue(monologues[Random.Range(0, monologues.Count)]);
                }
            }
        }).AddTo(this);

        quotaManager.OnQuotaReset.Subscribe(_ =>
        {
            _attempts = 0;
            foreach (var attemptsIndicator in attemptsIndicators)
            {
                attemptsIndicator.DOFade(1, indicatorFadeTime).SetEase(indicatorFadeEase);
            }
            onAttemptsReset.Invoke();
        }).AddTo(this);

        quotaManager.QuotaStages.Subscribe(stage =>
        {
            // For example, with 15 configured stages, onWin fires when the stage count reaches 15,
            // and again for any later stage.
            if (stage >= _quotaStagesToWin)
            {
                onWin.Invoke();
            }
        }).AddTo(this);
    }
}
