/*
 * Holds one float balance. Balance publishes each new total, while OnBalanceChange publishes the
 * signed change of every Add or successful spend. A failed TrySpend changes nothing and publishes
 * nothing.
 */
using System;
using UniRx;
using UnityEngine;

public sealed class MoneyBank
{
	private readonly FloatReactiveProperty _balance = new();
	public IReadOnlyReactiveProperty<float> Balance => _balance;
	private readonly Subject<float>  _onBalanceChange = new();
	public IObservable<float> OnBalanceChange => _onBalanceChange;
    
	public void Add(float amount)
	{
		_balance.Value += amount;
		_onBalanceChange.OnNext(amount);
		Debug.Log($"Bal: {_balance.Value}");
	}
	public bool TrySpend(float amount)
	{
		// Spending exactly the balance is allowed: with balance 5 and amount 5 the check passes
		// and leaves 0.
		if (_balance.Value - amount >= 0)
		{
			_balance.Value -= amount;
			// The amount spent is raised negative, so listeners tell spending from adding by sign.
			_onBalanceChange.OnNext(-amount);
			Debug.Log($"Bal: {_balance.Value}");
			return true;
		}
		else
			return false;
	}
}
