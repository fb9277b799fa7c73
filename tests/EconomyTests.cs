/*
 * Checks money and quota logic without scenes: each test builds fresh objects, hooks collectors or
 * the converter to them just by constructing them, then checks reactive values and the events
 * recorded through Subscribe.
 */
using System.Collections.Generic;
using Example;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>
/// Same xUnit collection as GameplayTests, so none of these run in parallel with them.
/// </summary>
[Collection("PlayerLoop")]
public class EconomyTests
{
    private static QuotaManager NewQuota(params float[] stages) => new(ScriptableObject.CreateInstance<QuotaConfig>()
        .Set(nameof(QuotaConfig.StageToQuota), new List<float>(stages)).Set(nameof(QuotaConfig.FallbackQuotaStagesMultiplier), 3f));

    [Fact]
    public void SpendingIsCountedAsSpentAndAFailedSpendRaisesNothing()
    {
        var bank = new MoneyBank();
        var stats = new StatisticRepository();
        var changes = new List<float>();
        new MoneyStatisticCollector(stats, bank);
        bank.OnBalanceChange.Subscribe(changes.Add);

        bank.Add(10);
        Assert.True(bank.TrySpend(4));
        // With 6 left, spending 7 must fail, raising no change event and counting nothing as
        // spent.
        Assert.False(bank.TrySpend(7));

        Assert.Equal(new[] { 10f, -4f }, changes);
        Assert.Equal(6, bank.Balance.Value);
        Assert.Equal(10, stats.statistic[StatisticKeys.TotalMoneyReceived]);
        Assert.Equal(4, stats.statistic[StatisticKeys.TotalMoneySpended]);
    }

    [Fact]
    public void QuotaStagesResetTheBankAndMultiplyPastTheLastStage()
    {
        var quota = NewQuota(10, 20);
        var resets = new List<float>();
        quota.OnQuotaReset.Subscribe(resets.Add);

        quota.PayQuota(4);
        Assert.Equal((4f, 10f, 0), (quota.QuotaBank.Value, quota.CurrentQuota.Value, quota.QuotaStages.Value));
        // 4 + 7 = 11 meets the quota of 10: the bank empties, 11 is reported as the reset and the
        // next quota is 20.
        quota.PayQuota(7);
        Assert.Equal((0f, 20f, 1), (quota.QuotaBank.Value, quota.CurrentQuota.Value, quota.QuotaStages.Value));
        // Stage 2 is past both listed quotas, so the expected 60 is the last quota, 20, times the
        // fallback 3, and the next payment triples it again to 180.
        quota.PayQuota(25);
        Assert.Equal((0f, 60f, 2), (quota.QuotaBank.Value, quota.CurrentQuota.Value, quota.QuotaStages.Value));
        quota.PayQuota(60);
        Assert.Equal(180f, quota.CurrentQuota.Value);
        Assert.Equal(new[] { 11f, 25f, 60f }, resets);
    }

    [Fact]
    public void EachMetQuotaIsCountedEvenWhenTheNextQuotaIsTheSame()
    {
        // Equal stages keep CurrentQuota at 10, so the count must not depend on that value
        // changing.
        var quota = NewQuota(10, 10);
        var stats = new StatisticRepository();
        new QuotaStatisticCollector(stats, quota);

        quota.PayQuota(4);
        quota.PayQuota(6);

        Assert.Equal(1, stats.statistic[StatisticKeys.QuotasCount]);
    }

    [Theory]
    [InlineData(100, 21)]
    [InlineData(2.25f, 12)]
    public void ScoresConverterPaysTheRoundedLogPlusTen(float paid, float money)
    {
        var quota = NewQuota(1);
        var bank = new MoneyBank();
        new ScoresConverter(quota, bank);

        quota.PayQuota(paid);

        Assert.Equal(money, bank.Balance.Value);
    }
}
