/*
 * Lets the player destroy a held item that carries TemplateResultCost, up to maxDeletedTemplates
 * per quota period. A fill indicator shows the fraction used, and the receiver moves to its locked
 * position once the limit is reached. A quota reset sets the count back to zero and reverses both.
 */
using CamInteractions;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public sealed class TemplateDeletor : MonoBehaviour, IInteract
{
    [SerializeField] private int maxDeletedTemplates;
    [SerializeField] private string useText = "Удалить шаблон";

    [SerializeField, Header("Indicator")] private Image fullnessSlideIndicator;
    [SerializeField] private Gradient fullnessGradient;
    [SerializeField] private float indicatorFullingTime;
    [SerializeField] private Ease inidcatorFullingEase;
    
    [SerializeField, Header("Sounds")] private AudioClip deleteSound;
    [SerializeField] private AudioClip lockSound;
    [SerializeField] private AudioClip unlockSound;
    private AudioSource _audioSource;

    [SerializeField, Header("Receiver")] private Transform receiver;
    [SerializeField] private Vector3 unlockedReceiverPostition;
    private Vector3 _lockPos;
    [SerializeField] private float receiverRotateTime;
    [SerializeField] private Ease receiverRotateEase;
    
    private int _deletedTemplates;
    private PlayerHand _playerHand;

    [Inject]
    private void Construct(QuotaManager quotaManager, PlayerHand playerHand)
    {
        _playerHand = playerHand;
        // DOKill stops any running receiver tween first, so the unlock move does not compete with
        // a lock move still in progress.
        quotaManager.OnQuotaReset
            .Subscribe(_ =>
            {
                _deletedTemplates = 0;
                if (unlockSound)
                {
                    _audioSource.PlayOneShot(unlockSound);
                }
                receiver.DOKill();
                receiver.DOLocalMove(unlockedReceiverPostition, receiverRotateTime).SetEase(receiverRotateEase);
                fullnessSlideIndicator.DOFillAmount(0,indicatorFullingTime).SetEase(inidcatorFullingEase);
                fullnessSlideIndicator.DOColor(fullnessGradient.Evaluate(0), indicatorFullingTime);
            })
            .AddTo(this);
    }

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        // The receiver's position as placed in the scene is stored as its locked position, and
        // then the receiver moves to the unlocked one.
        _lockPos = receiver.localPosition;
        receiver.localPosition = unlockedReceiverPostition;
    }

    public float TimeToUse => 0;
    
    
    [field: SerializeField]
    public string Name {get; private set;}
    
    [field: SerializeField]
    public string Description {get; private set;}
    
    /// <summary>
    /// Empty text hides the action when the hand is empty or the limit has been reached.
    /// </summary>
    public string UseText => (_deletedTemplates < maxDeletedTemplates && _playerHand.IsHasItem) ? useText : "";


    
    public void OnInteract()
    {
        if (!_playerHand.IsHasItem)
        {
            return;
        }

        // Items without TemplateResultCost are refused. A limit of 0 also returns here, so the
        // division below never divides by zero.
        if (_deletedTemplates >= maxDeletedTemplates ||
            !_playerHand.HandedItem.TryGetComponent<TemplateResultCost>(out _))
        {
            return;
        }
        
        _deletedTemplates++;
        // Unity destroys objects at the end of the frame, so the hand can still be unloaded after
        // this call.
        Destroy(_playerHand.HandedItem);
        _playerHand.UnloadHandedItem();
        // With a limit of 5, the second deletion gives 0.4. The fill moves to 0.4 and the colour
        // moves to the gradient at 0.4.
        var progress = (float)_deletedTemplates / maxDeletedTemplates;
        fullnessSlideIndicator.DOFillAmount(progress, indicatorFullingTime).SetEase(inidcatorFullingEase);
        fullnessSlideIndicator.DOColor(fullnessGradient.Evaluate(progress),indicatorFullingTime);
        // The deletion that reaches the limit plays the lock sound instead of the delete sound.
        if (_deletedTemplates >= maxDeletedTemplates)
        {
            if (lockSound)
            {
                _audioSource.PlayOneShot(lockSound);
                
            }
            receiver.DOKill();
            receiver.DOLocalMove(_lockPos, receiverRotateTime).SetEase(receiverRotateEase);
            return;
        }
        if (deleteSound)
        {
            _audioSource.PlayOneShot(deleteSound);
            
        }
        
    }
}
