/*
 * Settings asset shared by every store slot, injected as a single instance. It holds the hold time
 * needed to buy, the purchase prompt text, the error and open or close clips, and movement timing
 * values.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "StoreSlotsConfig", menuName = "Scriptable Objects/Store/SlotsConfig")]
public sealed class StoreSlotsConfig : ScriptableObject 
{
    /// <summary>
    /// How long a StoreSlot is held to buy (its TimeToUse).
    /// </summary>
    [field: SerializeField]
    public float TimeToUse { get; private set; } = 1f;
    
    /// <summary>
    /// Shown as the slot's use prompt only when the slot holds an item and the balance covers its
    /// price.
    /// </summary>
    [field: SerializeField] 
    public string SlotUseText { get; private set; } = "Купить";
	
	[field: Header("Взаимодействие")]
	[field: SerializeField]
	public AudioClip ErrorClip { get; private set; }

	[field: Header("Появление/Исчезновение")]
	[field: SerializeField]
	public Ease SlotsMovingEase { get; private set; } = Ease.InOutQuad;

	[field: SerializeField]
	public float SlotsMovingTime { get; private set; } = 0.4f;

	[field: SerializeField]
	public float SlotsMovingOffset { get; private set; } = 1f;

	[field: Header("Звуки анимации")]
	[field: SerializeField]
	public AudioClip OpenClip { get; private set; }

	[field: SerializeField]
	public AudioClip CloseClip { get; private set; }
}
