/*
 * Shows the quota bank and the current quota as text and a progress bar, and animates them from
 * QuotaManager's reactive values. Start draws the present state directly, then subscribes with the
 * latest value skipped, so only later changes animate. A bank change tweens the number and the
 * bar. A new quota fills both bars and tweens the quota number. When that number finishes, the
 * bars hold for a while, then empty.
 */
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public sealed class QuotaViewer : MonoBehaviour {
    [SerializeField, Min(0)] private float numberTransitionTime = .5f;
    [SerializeField, Min(0)] private float transitionBarFillTime = .4f;
    [SerializeField, Min(0)] private float transitionStayTime = 1f;
    [SerializeField, Min(0)] private float progressBarFillTime = .2f;

    [SerializeField] private Gradient progressBarGradient;
    [SerializeField] private Image progressBar;
    [SerializeField] private Image transitionBar;
    [SerializeField] private TMP_Text quotaBankOutput;
    [SerializeField] private TMP_Text currentQuotaOutput;

    private QuotaManager _quotaManager;

    [Inject]
    private void Construct(QuotaManager quotaManager) {
        _quotaManager = quotaManager;
    }

    private void Start() {
        float initialQuotaBank = _quotaManager.QuotaBank.Value;
        float initialCurrentQuota = _quotaManager.CurrentQuota.Value;
        // The fill fraction is bank over quota, e.g. 250 of 1000 gives 0.25, and the same value
        // picks the gradient color.
        float initialPercent = initialQuotaBank / initialCurrentQuota;

        quotaBankOutput.SetText(NumberFormatUtils.Format(initialQuotaBank, 2, 1000));
        currentQuotaOutput.SetText(NumberFormatUtils.Format(initialCurrentQuota, 2, 1000));
        progressBar.fillAmount = initialPercent;
        progressBar.color = progressBarGradient.Evaluate(initialPercent);
        transitionBar.fillAmount = 0;

        _quotaManager.QuotaBank
            .SkipLatestValueOnSubscribe()
            .Subscribe((payedQuota) => {
                // Unform turns the suffixed text on screen back into a number, so the tween starts
                // from what is shown.
                quotaBankOutput.SetNumberSmoothly(payedQuota, numberTransitionTime,
                    text => NumberFormatUtils.Unform(text), value => NumberFormatUtils.Format(value, 2, 1000));

                var percent = payedQuota / _quotaManager.CurrentQuota.Value;
                progressBar.DOFillAmount(percent, progressBarFillTime);
                // The color jumps to the new value at once, while the fill is tweened.
                progressBar.color = progressBarGradient.Evaluate(percent);
            }).AddTo(this);

        _quotaManager.CurrentQuota
            .SkipLatestValueOnSubscribe()
            .Subscribe((currQuota) => {
                transitionBar.DOFillAmount(1, transitionBarFillTime);
                progressBar.DOFillAmount(1, progressBarFillTime);
                progressBar.DOColor(progressBarGradient.Evaluate(1), progressBarFillTime);

                currentQuotaOutput.SetNumberSmoothly(currQuota, numberTransitionTime,
                    text => NumberFormatUtils.Unform(text), value => NumberFormatUtils.Format(value, 2, 1000))
                .Subscribe((_) => {
                    DOTween.Sequence()
                        .SetDelay(transitionStayTime)
                        .Append(transitionBar.DOFillAmount(0, transitionBarFillTime))
                        .Append(progressBar.DOFillAmount(0, progressBarFillTime))
                        .Append(progressBar.DOColor(progressBarGradient.Evaluate(0), progressBarFillTime));
                })
                .AddTo(this);
            })
            .AddTo(this);
    }
}
