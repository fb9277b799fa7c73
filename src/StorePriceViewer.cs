/*
 * Shows the Store's current roll price, animating the text from its displayed number to each new
 * value. The property emits its current value on subscribe, so the first price appears at Start.
 */
using CamInteractions;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class StorePriceViewer : MonoBehaviour
{
	[SerializeField]
	private TMP_Text storePriceText;
	
	[SerializeField, Min(0)]
	private float transitionTime = 0;
	
	private Store _store;
	
	[Inject]
	private void Construct(Store store)
	{
		_store = store;
	}
	
	private void Start()
	{
		_store.CurrentGeneratePrice.Subscribe(
			storePrice =>
			{
				TMPUtils.SetNumberSmoothly(storePriceText, storePrice, transitionTime,
					text => NumberFormatUtils.Unform(text),
					value => NumberFormatUtils.Format(value));
			}).AddTo(this);
	}
}
