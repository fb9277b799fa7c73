/*
 * Turns each MoneyBank balance change into a running statistic until disposed: negative changes
 * add to money spent, and zero or positive ones add to money received.
 */
using System;
using UniRx;
using Zenject;

public sealed class MoneyStatisticCollector : IDisposable {
    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    [Inject]
    public MoneyStatisticCollector(StatisticRepository statisticRepository, MoneyBank moneyBank) {
        moneyBank.OnBalanceChange.Subscribe((moneyChange) => {
            // Subtracting a negative change adds its size, e.g. -50 raises spent by 50.
            if (moneyChange < 0) statisticRepository.statistic[StatisticKeys.TotalMoneySpended] -= moneyChange;
            else statisticRepository.statistic[StatisticKeys.TotalMoneyReceived] += moneyChange;
        })
            .AddTo(_disposable);
    }

    public void Dispose() {
        _disposable.Dispose();
    }
}
