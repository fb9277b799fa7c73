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

        // Each later stage is a met quota, even when the next quota equals the last; skipping the
        // current value keeps the starting stage from being counted.
        quotaManager.QuotaStages
            .SkipLatestValueOnSubscribe()
            .Subscribe((stage) => {
                statisticRepository.statistic[StatisticKeys.QuotasCount]++;
            })
            .AddTo(_disposable);
    }

    public void Dispose() {
        _disposable.Dispose();
    }
}
