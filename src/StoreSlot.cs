/*
 * Shows one store offer as a spawned model behind an animated door and lift, and sells it through
 * the interaction interface. Changing the item runs a coroutine: close the slot, destroy the old
 * model, wait a frame, then spawn and scale the new model to fit a box and reopen. One transition
 * coroutine and one open or close sequence are tracked at a time. A new request stops the earlier
 * coroutine and either reuses or kills the running sequence. Buying spends the price, publishes
 * the item through Store.OnItemBuy, plays the lid and particles, and clears the slot.
 */
using CamInteractions;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public sealed class StoreSlot : MonoBehaviour, IInteract
{
	#region Dependency
	private StoreSlotsConfig _storeSlotsConfig;
	private MoneyBank _bank;
	private Store _store;
	private CoefsRepository _coefRepo;
	private MemeRepository _memeRepo;
	#endregion
    
	#region Animations
	[SerializeField, Min(0f)]
	private float doorHorizontalMoveSpeed = 0.1f;
    
	[SerializeField, Min(0f)]
	private float doorVerticalMoveSpeed = 0.1f;
	
	[SerializeField]
	private Ease doorMoveEase = Ease.OutQuad;
	
	[Header("Движение двери")]
	[SerializeField]
	private Transform door;
	
	[SerializeField]
	private Vector3 openedDoorPos;
	/// <summary>
	/// Captured in Awake from the door's starting local position, so the pose authored in the scene
	/// is the closed state that closing animations return to.
	/// </summary>
	private Vector3 closedDoorPos;
    
	[SerializeField, Min(0f)]
	private float slotVerticalMoveSpeed = 0.1f;
	
	[SerializeField]
	private Ease slotMoveEase = Ease.OutQuad;

	[SerializeField, Min(0f)]
	private float slotOvershootAmplitude = 0.05f;
	
	[Header("Движение слота")]
	[SerializeField]
	private Transform slot;
	
	[SerializeField]
	private float openedSlotYHeight;
	private float closedSlotYHeight;

	[SerializeField] 
	private Ease cupRotateEase = Ease.OutBounce;
	
	[Header("Крышка")]
	[SerializeField]
	private Transform cup;
	
	[SerializeField]
	private float cupOpenTime;
	
	[SerializeField]
	private Vector3 cupOpenAngles;
	private Vector3 closedCupAngles;
	
	[SerializeField]
	private ParticleSystem particle;
	
	[SerializeField]
	private Transform particleTarget;

	[Header("Прочее")]
	[SerializeField]
	private Vector2 minMaxRandomSpeedDelta;
    #endregion
    
    [SerializeField]
    private Transform itemModelSpawn;
    [SerializeField]
    private BoxCollider modelSizeConstraint;
    
    [SerializeField]
    private TMP_Text price;
    
    /// <summary>
    /// The current open or close sequence. isOpen records the direction it was last built for,
    /// which lets a repeated request in the same direction reuse it.
    /// </summary>
    private Sequence _animationSequence;
    private Coroutine _itemTransition;
    private bool isOpen;
    private GameObject _currItemModel;
    /// <summary>
    /// Stays null while a transition runs or the slot is empty. The interaction members read it to
    /// decide whether there is anything to show or sell.
    /// </summary>
    private ItemData _itemData;
    
    private AudioSource _audioSource;

	[Inject]
	private void Construct(CoefsRepository coefRepo,
						  MemeRepository memeRepo,
						  MoneyBank bank,
						  StoreSlotsConfig slotsConfig,
						  Store store)
    {
		_coefRepo = coefRepo;
		_memeRepo = memeRepo;
		_bank = bank;
		_storeSlotsConfig = slotsConfig;
		_store = store;
    }

	/// <summary>
	/// The closed poses must be captured before any tween moves these parts; otherwise closing
	/// animations would return to a moved position.
	/// </summary>
	private void Awake()
    {
		_audioSource = GetComponent<AudioSource>();
		// Clips are played only through PlayOneShot, so the source itself must neither loop nor
		// start on its own.
		_audioSource.loop = false;
		_audioSource.playOnAwake = false;
        closedDoorPos = door.localPosition;
		closedSlotYHeight = slot.localPosition.y;
		closedCupAngles = cup.localRotation.eulerAngles;
    }

	public void SetItemData(ItemData itemData)
	{
		StartItemTransition(itemData);
	}

	public void ClearItemData()
	{
		StartItemTransition(null);
	}

    private void StartItemTransition(ItemData itemData)
    {
		// The offer is cleared at once, so the slot cannot be bought while the old model hides or
		// the new one is prepared.
		_itemData = null;
		// Stopping the earlier coroutine drops its pending steps. Spawning and scaling have no
		// yield between them, so a stopped run never leaves a half-scaled model.
		if (_itemTransition != null)
		{
			StopCoroutine(_itemTransition);
		}

		_itemTransition = StartCoroutine(TransitionItem(itemData));
    }
    
    private IEnumerator TransitionItem(ItemData itemData)
    {
		// If the slot is already closing, the running sequence is returned, so this waits on it
		// rather than starting over.
		Sequence visibilityAnimation = PlayVisibilityAnimation(false);
	    price.text = "----";
        yield return visibilityAnimation.WaitForCompletion();
        
        particle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        if (_currItemModel)
            Destroy(_currItemModel);
        // Destroy takes effect only at the end of the frame, so waiting one frame lets the old
        // model leave the spawn point before the new one is placed there.
        yield return null;
        if (itemData != null)
        {
            _currItemModel = Instantiate(itemData.VisualPrefab, itemModelSpawn.position, itemData.VisualPrefab.transform.rotation, itemModelSpawn);
            
            Renderer[] renderers = _currItemModel.GetComponentsInChildren<Renderer>();
            // The combined bounds start from the first renderer and grow to enclose every renderer
            // in the model's hierarchy.
            Bounds combinedBounds = renderers[0].bounds;
            foreach (Renderer rend in renderers)
            {
                combinedBounds.Encapsulate(rend.bounds);
            }

            Vector3 modelSize = combinedBounds.size;
            Vector3 constraintSize = modelSizeConstraint.size;
            
            // The smallest ratio keeps proportions while fitting every axis. Example: box (1,1,1)
            // and model (2,0.5,1) give ratios 0.5, 2 and 1, so scale 0.5 turns the model into
            // (1,0.25,0.5).
            float scale = Mathf.Min(
                constraintSize.x / modelSize.x,
                constraintSize.y / modelSize.y,
                constraintSize.z / modelSize.z
            );
            
            _currItemModel.transform.localScale *= scale;
        }
        OnItemTransitionEnd(itemData);
        _itemTransition = null;
    }
    
    /// <summary>
    /// The offer is published only after the model is ready. A null item shows the placeholder
    /// price, and the empty slot still reopens.
    /// </summary>
    private void OnItemTransitionEnd(ItemData itemData = null)
    {
        _itemData = itemData;
	    price.text = _itemData ? _itemData.Price.ToString() : "----";
        PlayVisibilityAnimation(true);
    }
    #region Animations

    /// <summary>
    /// Each move measures its distance from the part's current position, so a killed sequence can
    /// be replaced mid-motion. Opening runs the door and then the slot; closing runs them in
    /// reverse order.
    /// </summary>
    private Sequence PlayVisibilityAnimation(bool opening)
    {
	    if (_animationSequence != null && _animationSequence.IsActive())
	    {
		    if (isOpen == opening)
		    {
				return _animationSequence;
		    }
		    else
			    _animationSequence.Kill();
	    }
		
	    _animationSequence = DOTween.Sequence();
	    if (opening)
	    {
		    _animationSequence.Append(PlayDoorAnimation(true));
		    _animationSequence.Append(PlaySlotAnimation(true));
	    }
	    else
	    {
		    _animationSequence.Append(PlaySlotAnimation(false));
		    _animationSequence.Append(PlayDoorAnimation(false));
	    }
		
	    // isOpen is set when the sequence is built, not when it finishes, so a request made
	    // mid-animation is compared against the direction in progress.
	    isOpen = opening;
	    return _animationSequence;
    }

    /// <summary>
    /// Rotates the lid to the open angles and back to the angles captured in Awake, each over
    /// cupOpenTime, while particles play. This sequence is not stored, so visibility changes do not
    /// kill it.
    /// </summary>
    private void PlayCupAnimation()
    {
	    DOTween.Sequence()
		    .Append(cup.DOLocalRotate(cupOpenAngles, cupOpenTime).SetEase(cupRotateEase))
		    .Append(cup.DOLocalRotate(closedCupAngles, cupOpenTime).SetEase(cupRotateEase));

	    particle.Play();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the particle follows the target's position for this
    /// frame after the tweens have moved it.
    /// </summary>
    private void LateUpdate()
    {
	    if (particle != null)
		    particle.transform.position = particleTarget.transform.position;
    }

    /// <summary>
    /// Moves the lift past its target, back under it, and then onto it. Example: start 0, target 1
    /// and amplitude 0.05 give the legs 0 to 1.05, 1.05 to 0.975, and 0.975 to 1.
    /// </summary>
    private Tween PlaySlotAnimation(bool open)
    {
	    float speed = slotVerticalMoveSpeed + Random.Range(minMaxRandomSpeedDelta.x, minMaxRandomSpeedDelta.y);
	    float target = open ? openedSlotYHeight : closedSlotYHeight;
	    float start = slot.localPosition.y;
	    float direction = Mathf.Sign(target - start);

	    Sequence sequence = DOTween.Sequence();
	    // The clip plays when the tween is built, not when this leg begins inside a larger
	    // sequence. When opening, it therefore sounds together with the door's movement.
	    _audioSource.PlayOneShot(open ? _storeSlotsConfig.OpenClip : _storeSlotsConfig.CloseClip);
	    // With no amplitude, or with the lift already at its target, a single plain move is used.
	    if (slotOvershootAmplitude <= 0f || direction == 0f)
	    {
		    return sequence.Append(CreateSlotMove(start, target, speed));
	    }

	    float overshootTarget = target + direction * slotOvershootAmplitude;
	    float rebound = target - direction * slotOvershootAmplitude * 0.5f;

	    return sequence
		    .Append(CreateSlotMove(start, overshootTarget, speed))
		    .Append(CreateSlotMove(overshootTarget, rebound, speed))
		    .Append(CreateSlotMove(rebound, target, speed));
    }

    private Tween CreateSlotMove(float start, float target, float speed)
    {
	    float duration = GetMoveDuration(start, target, speed);
	    return slot.DOLocalMoveY(target, duration, false).SetEase(slotMoveEase);
    }

    /// <summary>
    /// Opening raises the door and moves it in depth together, then slides it sideways. Closing
    /// reverses this: sideways and depth together, then vertical. Speeds are randomized separately
    /// for the vertical and horizontal axes.
    /// </summary>
    private Sequence PlayDoorAnimation(bool open)
    {
	    Vector3 target = open ? openedDoorPos : closedDoorPos;
	    Sequence sequence = DOTween.Sequence();

	    float verticalSpeed = doorVerticalMoveSpeed + Random.Range(minMaxRandomSpeedDelta.x, minMaxRandomSpeedDelta.y);
	    float horizontalSpeed = doorHorizontalMoveSpeed + Random.Range(minMaxRandomSpeedDelta.x, minMaxRandomSpeedDelta.y);

	    if (open)
	    {
		    sequence.Join(door.DOLocalMoveY(target.y, GetMoveDuration(door.localPosition.y, target.y, verticalSpeed))
			    .SetEase(doorMoveEase));
		    sequence.Join(door.DOLocalMoveZ(target.z, GetMoveDuration(door.localPosition.z, target.z, horizontalSpeed))
			    .SetEase(doorMoveEase));
		    sequence.Append(door.DOLocalMoveX(target.x, GetMoveDuration(door.localPosition.x, target.x, horizontalSpeed))
			    .SetEase(doorMoveEase));
	    }
	    else
	    {
		    sequence.Join(door.DOLocalMoveX(target.x, GetMoveDuration(door.localPosition.x, target.x, horizontalSpeed))
			    .SetEase(doorMoveEase));
		    sequence.Join(door.DOLocalMoveZ(target.z, GetMoveDuration(door.localPosition.z, target.z, horizontalSpeed))
			    .SetEase(doorMoveEase));
		    sequence.Append(door.DOLocalMoveY(target.y, GetMoveDuration(door.localPosition.y, target.y, verticalSpeed))
			    .SetEase(doorMoveEase));
	    }

	    return sequence;
    }

    /// <summary>
    /// Duration is distance divided by speed, so a distance of 0.5 at speed 0.1 takes 5 seconds. A
    /// speed of zero or below, which a negative random delta can produce, gives an instant move.
    /// </summary>
    private float GetMoveDuration(float start, float target, float speed)
    {
	    return speed > 0f ? Mathf.Abs(target - start) / speed : 0f;
    }
    #endregion

    #region IInteract
    float IInteract.TimeToUse => _storeSlotsConfig.TimeToUse;

	string IInteract.Name => !_itemData ? "Нет предложения" : _itemData.Title;
	
	string IInteract.Description => !_itemData ? "" : GetDescription();
    
    /// <summary>
    /// The prompt is empty when there is no config or item, or when the balance is below the price;
    /// balance 3 against price 5 shows nothing. OnInteract still attempts the purchase.
    /// </summary>
    string IInteract.UseText => !_storeSlotsConfig || !_itemData || _bank.Balance.Value < _itemData.Price ? "" : _storeSlotsConfig.SlotUseText;

	void IInteract.OnBreakInteract()
    {
    }

	void IInteract.OnStartInteract()
    {
    }

	/// <summary>
	/// A failed spend only plays the error clip. A successful one destroys the model at once
	/// instead of waiting for the close animation, then runs a transition to an empty slot.
	/// </summary>
	void IInteract.OnInteract()
    {
		if (!_itemData)
		{
			print("Да нету тут ниче");
			return;
		}
		if (_bank.TrySpend(_itemData.Price))
		{
			_store.OnItemBuy.OnNext(_itemData);
			print($"Куплен предмет эффекта типа: {_itemData.GetType().Name}");
			print($"Под именем: {_itemData.Title}");
			
			PlayCupAnimation();
			
			Destroy(_currItemModel);
			ClearItemData();
		}
		else
			_audioSource.PlayOneShot(_storeSlotsConfig.ErrorClip);
    }

	/// <summary>
	/// Items that build their text from a repository get the matching injected repository. Any
	/// other item falls back to its plain Description.
	/// </summary>
	private string GetDescription ()
    {
		switch (_itemData)
		{
			case OverridableItemData<MemeRepository> dataWithMemeText:
				return dataWithMemeText.GetDescription(_memeRepo);
			case OverridableItemData<CoefsRepository> dataWithCoefText:
				return dataWithCoefText.GetDescription(_coefRepo);
		}
		return _itemData.Description;
    }

	#endregion
}
