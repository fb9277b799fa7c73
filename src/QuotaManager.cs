/*
 * Tracks quota progress. Payments collect in QuotaBank until bank plus payment reaches
 * CurrentQuota, then the stage advances, the bank resets and the next quota is set. OnQuotaPay
 * fires before any state change, so subscribers still see the old bank and quota.
 */
using System;
using UniRx;
using UnityEngine;

public sealed class QuotaManager
{
    public IReadOnlyReactiveProperty<float> QuotaBank => _quotaBank;
    public IReadOnlyReactiveProperty<float> CurrentQuota => _currentQuota;
    /// <summary>
    /// OnNext contatin amount of sumbited quota.
    /// </summary>
    public IObservable<float> OnQuotaReset => _onQuotaReset;
    /// <summary>
    /// OnNext contatin amount of quota passed to payer.
    /// </summary>
    public IObservable<float> OnQuotaPay => _onQuotaPay;
    public IReadOnlyReactiveProperty<int> QuotaStages => _quotaStages;

    private readonly FloatReactiveProperty _quotaBank = new FloatReactiveProperty(0);
    private readonly FloatReactiveProperty _currentQuota = new();
    private readonly Subject<float> _onQuotaReset = new();
    private readonly Subject<float> _onQuotaPay = new();
    private IntReactiveProperty _quotaStages = new IntReactiveProperty(0);

    private QuotaConfig _quotaConfig;

    public QuotaManager(QuotaConfig quotaConfig)
    {
        _quotaConfig = quotaConfig;
        // Reads StageToQuota[0], so the list needs at least one entry.
        _currentQuota.Value = _quotaConfig.StageToQuota[_quotaStages.Value];
    }

    public void PayQuota(float amount)
    {
        // Emitted first, so RoundSystem can repeat the threshold test with the values from before
        // the payment.
        _onQuotaPay.OnNext(amount);
        
        // Example: quota 10, bank 7, pay 5 gives 12 >= 10, so OnQuotaReset gets 12, the bank
        // becomes 0 and the stage becomes 1. The 2 above the quota is not carried over.
        if (_quotaBank.Value + amount >= _currentQuota.Value)
        {
            _onQuotaReset.OnNext(_quotaBank.Value + amount);
            _quotaBank.Value = 0;
            _quotaStages.Value++;
            if (_quotaStages.Value < _quotaConfig.StageToQuota.Count)
            {
                _currentQuota.Value = _quotaConfig.StageToQuota[_quotaStages.Value];
            }
            else
            {
                // Past the list, the quota grows geometrically. For example, a last quota of 40
                // with multiplier 2 gives 80, then 160.
                _currentQuota.Value = _currentQuota.Value * _quotaConfig.FallbackQuotaStagesMultiplier;
            }
        }
        else
        {
            _quotaBank.Value += amount;
        }
        Debug.Log($"Сдано квоты: {_quotaBank.Value}");
    }
}
