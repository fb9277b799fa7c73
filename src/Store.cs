/*
 * Rolls random items from a pool into every store slot and charges a roll price that grows after
 * each paid roll. The first roll on Start and each quota reset are free and put the price back to
 * its base. Slots receive items through SetItemData, and purchases are published to listeners
 * through OnItemBuy.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class Store : MonoBehaviour
{
    [SerializeField]
    private float _baseGeneratePrice = 1;
    private readonly FloatReactiveProperty _currentGeneratePrice = new();
    public IReadOnlyReactiveProperty<float> CurrentGeneratePrice => _currentGeneratePrice;
    [SerializeField, Min(1)]
	private float _priceGrowthMultiplier = 2;
	[SerializeField]
	private List<ItemData> _storeItemsPool;
	[SerializeField] 
	private List<StoreSlot> _storeSlots;
    private MoneyBank _moneyBank;
	
	public Subject<ItemData> OnItemBuy = new();

	[Inject]
    private void Constructor(MoneyBank moneyBank, QuotaManager quotaManager)
    {
		_moneyBank = moneyBank;
	    quotaManager.OnQuotaReset.Subscribe(_ => ResetGenerations()).AddTo(this);
	}

	private void Start()
	{
		ResetGenerations();
	}

	private void ResetGenerations()
	{
		Generate(true);
		_currentGeneratePrice.Value = _baseGeneratePrice;
	}

	public void Generate(bool free = false)
	{
		if (!free)
		{
			if (!_moneyBank.TrySpend(_currentGeneratePrice.Value))
			{
				print("Ты слишком нищий для новой крутки");
				return;
			}
			
			// The price grows only after a successful payment. With base 1 and multiplier 2, rolls
			// cost 1, 2, 4, 8 and so on until the next reset.
			_currentGeneratePrice.Value *= _priceGrowthMultiplier;
		}
		
		foreach (var slot in _storeSlots)
		{
			// Each slot picks independently, so several slots can show the same item. The int
			// Range excludes its upper bound, so every pool index can be chosen.
			slot.SetItemData(_storeItemsPool[Random.Range(0, _storeItemsPool.Count)]);
		}
	}
}
