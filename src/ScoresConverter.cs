/*
 * Pays money into MoneyBank on each quota reset, based on the scores paid for that quota, until
 * disposed.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class ScoresConverter : IDisposable {
    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    [Inject]
    public ScoresConverter(QuotaManager quotaManager, MoneyBank moneyBank) {
        quotaManager.OnQuotaReset
            .Subscribe((payedScores) => {
                // The reward grows logarithmically, e.g. 100 scores gives log base 1.5 of about
                // 11.36, plus 10, which rounds to 21.
                moneyBank.Add(Mathf.Round(Mathf.Log(payedScores, 1.5f) + 10));
            })
            .AddTo(_disposable);
    }

    public void Dispose() {
        _disposable.Dispose();
    }
}
