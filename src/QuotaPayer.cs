/*
 * Accepts a scored template from the player's hand as quota payment. Only a held item with
 * TemplateResultCost counts. Interacting with one plays a random submit clip, triggers the
 * dealer's pick animation, pays its Cost to QuotaManager, destroys the item and empties the hand.
 * UseText is empty when nothing payable is held and otherwise shows the configured text.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public sealed class QuotaPayer : MonoBehaviour, CamInteractions.IInteract
{
    private static int _pickItem = Animator.StringToHash("PickItem");
    [SerializeField] private Animator dealerAnimator;
    
    private QuotaManager _quotaManager;
    private PlayerHand _playerHand;
    
    [SerializeField] private string useText = "Оплатить квоту";
    
    [field: SerializeField] public string Name { get; private set; } = "Квота-приемник";
    [field: SerializeField] public string Description { get; private set; } = "Принимает квоту";
    
    [Header("Sounds")]
    [SerializeField] private AudioClip[] submitClips;
    private AudioSource _audioSource;

    [Inject]
    private void Construct(QuotaManager quotaManager, PlayerHand playerHand)
    {
        _quotaManager = quotaManager;
        _playerHand = playerHand;
    }

    [field: SerializeField]
    public float TimeToUse { get; private set; }

    public string UseText
    {
        get
        {
            // The out variable is unused here; the check only decides whether the hint is shown.
            if (!_playerHand.IsHasItem || !_playerHand.HandedItem.TryGetComponent(out TemplateResultCost cost))
                return "";
            return useText;
        }
    }
    
    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.playOnAwake = false;
        // A spatialBlend of 1 plays the submit clips as fully 3D sound from this object.
        _audioSource.spatialBlend = 1f;
    }

    void CamInteractions.IInteract.OnInteract()
    {
        if (_playerHand.IsHasItem && _playerHand.HandedItem.TryGetComponent(out TemplateResultCost cost))
        {
            PlayRandomSubmitSound();
            dealerAnimator.SetTrigger(_pickItem);
            // Paying happens before the item is destroyed, so QuotaManager's subscribers run while
            // the item still exists.
            _quotaManager.PayQuota(cost.Cost);
            Destroy(_playerHand.HandedItem);
            _playerHand.UnloadHandedItem();
        }
    }

    private void PlayRandomSubmitSound()
    {
        // With no clips the payment continues silently.
        if (submitClips == null || submitClips.Length == 0) return;

        int randomIndex = Random.Range(0, submitClips.Length);
        AudioClip randomClip = submitClips[randomIndex];
            
        // Null array entries are skipped rather than played.
        if (randomClip != null)
        {
            _audioSource.PlayOneShot(randomClip);
        }
    }
}
