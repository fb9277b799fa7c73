using System;
using UniRx;
using Zenject;

public sealed class QuotaStatisticCollector : IDisposable {
    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    [Inject]
    public QuotaStatisticCollector(StatisticRepository statisticRepository, QuotaManager quotaManager) {
        quotaManager.OnQuotaPay
            .Subscribe((payedCounts) => {
                // Accumulates every payment, including partial ones that do not close a quota.
                statisticRepository.statistic[StatisticKeys.TotalScores] += payedCounts;
            })
            .AddTo(_disposable);

        // Skipping the current value keeps the starting quota from being counted; only later quota
        // changes are counted.
        quotaManager.CurrentQuota
            .SkipLatestValueOnSubscribe()
            .Subscribe((quota) => {
                statisticRepository.statistic[StatisticKeys.QuotasCount]++;
            })
            .AddTo(_disposable);
    }

    public void Dispose() {
        _disposable.Dispose();
    }
}
