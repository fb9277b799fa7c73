/*
 * Counts each store purchase and keeps the highest price seen, writing both into the shared
 * statistics until disposed.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class StoreStatisticCollector : IDisposable {
    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    [Inject]
    public StoreStatisticCollector(StatisticRepository statisticRepository, Store store) {
        store.OnItemBuy.Subscribe((buyed) => {
            statisticRepository.statistic[StatisticKeys.PurchasedCount]++;
            // Keeps a running maximum, e.g. from the initial 0, prices 30 then 20 leave 30.
            statisticRepository.statistic[StatisticKeys.ExpensiestPurchase] =
                Mathf.Max(statisticRepository.statistic[StatisticKeys.ExpensiestPurchase], buyed.Price);
        })
            .AddTo(_disposable);
    }

    public void Dispose() {
        _disposable.Dispose();
    }
}
