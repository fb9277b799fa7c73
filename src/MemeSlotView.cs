/*
 * Interactive view of one meme slot. Its lid animates open to show the slot's meme. While held, a
 * mouse raycast finds SlotData targets and places a coloured preview meme on them; release tries
 * to load the meme into the target. SetMemeSlot binds the MemeSlot, whose edits replay a close,
 * swap and reopen sequence. _isClose and _isWannaBeClosed keep a hold from starting while the lid
 * is shut or closing, and _rotationDir carries over between holds.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.InputSystem;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class MemeSlotView : MonoBehaviour, IHoldHander,
    IUpButtonHandler, IEnterExitHandler
{
    [SerializeField] private Transform animatedSlot;
    [SerializeField] private Vector3 targetRotation;
    [SerializeField] private Vector3 startRotation;
    [SerializeField] private float duration;
    [SerializeField] private float interval;
    [Space]
    [SerializeField] private Transform holdedObjAnim;
    [SerializeField] private Vector3 startRot;
    [SerializeField] private Vector3 endRot;
    [SerializeField] private float holdedDur;
    [Space]
    [SerializeField] private Vector3 shakeStrenght;
    [SerializeField] private float shakeDur;
    [SerializeField] private Vector3 upVec;
    [SerializeField] private float upDur;
    [SerializeField] private float downDur;
    
    
    [Space]
    [Header("Sounds")]
    [SerializeField] private AudioClip openClip;
    [SerializeField] private AudioClip closeClip;
    [SerializeField] private AudioClip editClip;
    private AudioSource _audioSrc;
    
    [Space]
    [SerializeField] private Camera cam;
    [SerializeField] private LayerMask layer;
    
    private bool _isHold;
    
    private DraggedMeme _obj;
    private GameObject _slotedObj;
    private SlotData _selectedSlot;
    /// <summary>
    /// Not reset on release, so the next hold starts in the last chosen direction.
    /// </summary>
    private RotationDir _rotationDir;
    
    private MemeSlot _slot;
    // Shut until the first deal, as after ClearMemesForSelect, so an empty slot takes no hold.
    private bool _isClose = true;
    /// <summary>
    /// True while an edit's close animation runs; cleared once the lid is shut.
    /// </summary>
    private bool _isWannaBeClosed;
    
    private Sequence seq;

    /// <summary>
    /// Holds the lid's hold-open or hold-close rotation, so each change of hold can kill the other.
    /// </summary>
    private Tween _openSlotTween;
    
    private InputController _input;

    
    /// <summary>
    /// Hover enter carries the slot's current meme; MemeSlotsInfoViewer listens to both streams.
    /// </summary>
    Subject<Meme> _onHoverEnter = new Subject<Meme>();
    public IObservable<Meme> OnHoverEnter => _onHoverEnter;
    Subject<Unit> _onHoverExit = new Subject<Unit>();
    public IObservable<Unit> OnHoverExit => _onHoverExit;

    [Inject]
    private void Construct(InputController input)
    {
        _input = input;
    }

    /// <summary>
    /// Subscribes to the slot's OnEdit for this object's lifetime, then starts the slot's own
    /// relay. The slot is disposed in OnDestroy.
    /// </summary>
    public void SetMemeSlot(MemeSlot slot)
    {
        _slot = slot;
        
        _slot.OnEdit.Subscribe(_ =>
        {
            OnEdit();
        }).AddTo(this);
        
        _slot.Initialize();
    }

    private void OnDestroy()
    {
        _slot?.Dispose();
    }

    /// <summary>
    /// Kills any lid tween first, so a quick re-hold doesn't fight the closing rotation. The hold
    /// begins only when the lid is fully open and not closing; otherwise _isHold stays false and
    /// nothing animates.
    /// </summary>
    public void OnHold()
    {
        _openSlotTween?.Kill();
        _openSlotTween = null;
        
        _isHold = !_isClose && !_isWannaBeClosed;
        
        if (_isHold)
        {
            _openSlotTween = holdedObjAnim.DOLocalRotate(endRot, holdedDur).SetEase(Ease.Linear);
            // This shake loops without end until OnUp kills the shown object's tweens.
            _slotedObj?.transform.DOShakeRotation(shakeDur, shakeStrenght, 10, 90, false).SetLoops(-1).SetEase(Ease.Linear);
            _slotedObj?.transform.DOLocalMove(upVec, upDur);
        }

        if (_isHold && openClip != null)
        {
            _audioSrc.PlayOneShot(openClip);
        }
    }

    private void Awake()
    {
        _audioSrc = GetComponent<AudioSource>();
        _audioSrc.playOnAwake = false;
        // A spatialBlend of 1 makes the slot's sounds fully 3D.
        _audioSrc.spatialBlend = 1f;
    }

    private void OnEnable()
    {
        _input.OnPcRotate += Rotate;
    }

    private void OnDisable()
    {
        _input.OnPcRotate -= Rotate;
    }

    /// <summary>
    /// Positive input steps Up→Right→Down→Left→Up, and negative input steps the reverse. It acts
    /// only while holding over a target with a preview. The preview is then reparented with the new
    /// direction and recoloured.
    /// </summary>
    private void Rotate(bool isPositive)
    {
        if (_isHold && _selectedSlot != null && _obj != null)
        {
            switch (_rotationDir)
            {
                case RotationDir.Up:    _rotationDir = isPositive ? RotationDir.Right   : RotationDir.Left; break;
                case RotationDir.Right: _rotationDir = isPositive ? RotationDir.Down    : RotationDir.Up;   break;
                case RotationDir.Down:  _rotationDir = isPositive ? RotationDir.Left    : RotationDir.Right;break;
                case RotationDir.Left:  _rotationDir = isPositive ? RotationDir.Up      : RotationDir.Down; break;
            }
            
            // Passes the prefab's yaw in degrees along with the direction.
            _selectedSlot.SetObjAsParent(_obj, _slot.GetCurrentMeme().Prefab.transform.rotation.eulerAngles.y, _rotationDir);
            SetMemeState();
        }
    }

    /// <summary>
    /// While holding, casts a ray up to 10 units from the mouse onto layer, ignoring triggers. A
    /// new SlotData target gets the preview, created once, then moved and recoloured. The same
    /// target changes nothing. A miss, or a hit without SlotData, destroys the preview, so a drop
    /// off target loads nothing.
    /// </summary>
    private void Update()
    {
        if (_isHold && !_isClose && !_isWannaBeClosed)
        {
            Ray ray = cam.ScreenPointToRay(Mouse.current.position.ReadValue());

            if (Physics.Raycast(ray, out RaycastHit hit, 10, layer, QueryTriggerInteraction.Ignore)
                && hit.collider.TryGetComponent(out SlotData slot))
            {
                if (slot != _selectedSlot)
                {
                    if (_obj == null)
                    {
                        GameObject meme = _slot.GetCurrentMeme().Prefab; 
                        // Created only for the first target; later targets reuse it and just move
                        // it.
                        _obj = Instantiate(meme, hit.collider.transform.position, Quaternion.identity).GetComponent<DraggedMeme>();
                        slot.SetObjAsParent(_obj, meme.transform.rotation.eulerAngles.y, _rotationDir);
                    }
                    
                    _selectedSlot = slot;

                    SetMemeState();

                    _obj.SetPosition(hit.collider.transform);
                    
                    return;
                }
            }
            else
            {
                DestroyObj();
            }
        }
    }

    /// <summary>
    /// Also clears the target, so the next hovered slot counts as new, even the same one.
    /// </summary>
    private void DestroyObj()
    {
        if (_obj != null)
        {
            Destroy(_obj.gameObject);
            _obj = null;
        }

        _selectedSlot = null;
    }

    /// <summary>
    /// Needs _selectedSlot and _obj non-null; both callers have just checked or set them.
    /// </summary>
    private void SetMemeState()
    {
        if (_selectedSlot.CheckToLoadMeme(_slot.GetCurrentMeme(), _rotationDir))
        {
            _obj.SetSucces();
        }
        else
        {
            _obj.SetFilure();
        }
    }

    /// <summary>
    /// Each edit restarts the sequence, because the old seq is killed first. After interval, the
    /// lid rotates to startRotation, the old view object is destroyed and the lid counts as shut.
    /// If the slot now has a meme, its view prefab is spawned. After another interval, the lid
    /// opens to targetRotation and holds are allowed again.
    /// </summary>
    private void OnEdit()
    {
        if (editClip != null)
        {
            _audioSrc.PlayOneShot(editClip);
        }
        seq?.Kill();
        seq = DOTween.Sequence();

        // Set before the hold check, so no new hold can begin during the close.
        this._isWannaBeClosed = true;
        if (_isHold)
        {
            // A running hold ends as a release that places nothing: the preview goes and the lid
            // closes.
            DestroyObj();
            OnUp();
        }
        seq.AppendInterval(interval)
            .Append(animatedSlot.DOLocalRotate(startRotation, duration).SetEase(Ease.OutElastic))
            .AppendCallback(() =>
            {
                if (_slotedObj != null)
                {
                    Destroy(_slotedObj);
                }
                
                this._isWannaBeClosed = false;
                this._isClose = true;
            });
        
        if (_slot.GetCurrentMeme() != null)
        {
            seq.AppendCallback(() =>
                {
                    _slotedObj = Instantiate(_slot.GetCurrentMeme().ViewPrefab, transform.position, Quaternion.identity);
                    _slotedObj.transform.parent = transform;
                    // The resting pose; OnUp returns the object to this same rotation.
                    _slotedObj.transform.localRotation = Quaternion.Euler(0, -90, 90);
                })
                .AppendInterval(interval)
                .Append(animatedSlot.DOLocalRotate(targetRotation, duration).SetEase(Ease.OutElastic))
                    .AppendCallback(() =>
                    {
                        this._isClose = false;
                    });
        }
    }

    /// <summary>
    /// Acts only on an active hold. It turns the lid back to startRot, stops the shown object's
    /// shake and settles it at its rest pose and origin over downDur. A preview the target accepts
    /// keeps its place with its base materials and is handed over; otherwise it is destroyed.
    /// </summary>
    public void OnUp()
    {
        if (_isHold)
        {
            _openSlotTween?.Kill(false);
            _openSlotTween = null;

            _openSlotTween = holdedObjAnim.DOLocalRotate(startRot, holdedDur).SetEase(Ease.InOutSine);
            _slotedObj?.transform.DOKill(false);
            _slotedObj?.transform.DOLocalRotateQuaternion(Quaternion.Euler(0, -90, 90), downDur);
            _slotedObj?.transform.DOLocalMove(Vector3.zero, downDur);
            
            _isHold = false;

            if (closeClip != null)
            {
                _audioSrc.PlayOneShot(closeClip);
            }
            
            if (_selectedSlot != null)
            {
                // _obj is non-null here, since _selectedSlot is only ever set together with a
                // preview.
                if (_selectedSlot.TryLoadMeme(_slot.GetCurrentMeme(), _obj.gameObject, _rotationDir))
                {
                    _obj.SetBase();
                    
                    _obj = null;
                    _selectedSlot = null;
                    return;
                }
            }
            
            if (_obj != null)
            {
                DestroyObj();
            }
        }
    }

    /// <summary>
    /// Reports only when a slot is bound and holds a meme; exit always reports, so the info panel
    /// closes.
    /// </summary>
    void IEnterExitHandler.OnEnter()
    {
        if (_slot != null && _slot.GetCurrentMeme() != null)
        {
            _onHoverEnter.OnNext(_slot.GetCurrentMeme());
        }
    }

    void IEnterExitHandler.OnExit()
    {
         _onHoverExit.OnNext(Unit.Default);
    }
}
