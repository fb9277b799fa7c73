/*
 * Holds one float per StatisticKeys member in an observable dictionary, each preset to 0, so
 * collectors can update it without checking for the key.
 */
using System;
using UniRx;

public sealed class StatisticRepository {
    public ReactiveDictionary<StatisticKeys, float> statistic = new ReactiveDictionary<StatisticKeys, float>();

    public StatisticRepository() {
        DictionaryUtils.EnsureRequiredKeys(statistic, (StatisticKeys[])Enum.GetValues(typeof(StatisticKeys)));
    }
}
