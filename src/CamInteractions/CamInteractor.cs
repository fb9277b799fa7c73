/*
 * Casts a ray from the camera through the mouse position to track which IInteract is under the
 * pointer and to run hold-to-use interactions. A true value from the input's OnE event starts a
 * hold on the hit interactable. Each Update while the same object stays under the pointer adds
 * Time.deltaTime / TimeToUse to the progress, and reaching 1 calls OnInteract. Moving off the
 * object, a false OnE value, or a control switch calls OnBreakInteract instead. Hover changes go
 * both to the IInteract callbacks and to the OnEnter and OnExit subjects that the view components
 * subscribe to. Hover tracking is paused while a hold is running.
 */
using UniRx;
using UnityEngine;
using Zenject;
using UnityEngine.InputSystem;
using CamInteractions;

namespace CamInteractions
{
    public interface IInteractorEnter
    {
        void OnPointerEnter();
    }

    public interface IMouseDownInteraction
    {
        void MouseDown();
    }

    public interface IInteract
    {
        /// <summary>
        /// Used as a divisor in Update. A value of 0 makes the progress infinite on the first frame
        /// with a nonzero deltaTime, so the interaction completes at once.
        /// </summary>
        public float TimeToUse { get; }

        public string Name { get; }
        public string Description { get; }
        public string UseText { get; }

        public void OnInteract();
        /// <summary>
        /// These default bodies do nothing, so an implementer only overrides the callbacks it
        /// needs.
        /// </summary>
        public void OnPointerEnter() { }
        public void OnPointerExit() { }
        public void OnStartInteract() { }
        public void OnBreakInteract() { }
        public void OnUpdateProgress(float t) { }
    }
}
namespace CamInteractions
{
    public class CamInteractor : MonoBehaviour
    {
        [SerializeField] private Camera cam;
        [SerializeField] private LayerMask layerMask;
        [SerializeField] private float distance;
        /// <summary>
        /// Carries the accumulated progress every frame of a hold. The value can go past 1 on the
        /// completing frame. For example, with TimeToUse 2 and a 0.016 s frame, it rises by 0.008
        /// per frame.
        /// </summary>
        public Subject<float> OnUpdateInteractProgress = new Subject<float>();
        /// <summary>
        /// Emits true when a hold starts. It emits false when the hold completes, is released or is
        /// broken by the raycast, but ControllSwitched does not emit it.
        /// </summary>
        public Subject<bool> OnInteract = new Subject<bool>();
        public Subject<GameObject> OnEnter = new Subject<GameObject>();
        public Subject<GameObject> OnExit = new Subject<GameObject>();

        /// <summary>
        /// This is the interactable being held. Hover and hold are tracked separately, so this
        /// field and pointerEnterer can point at different objects.
        /// </summary>
        private IInteract _heldInteract;
        /// <summary>
        /// Holds the collider's GameObject that was last reported to OnEnter, so the matching
        /// OnExit can pass the same object.
        /// </summary>
        private GameObject _enterGameObject;
        private IInteract pointerEnterer;
        private InputController _input;
        private float _currentProgress;
        /// <summary>
        /// When false, Update does nothing at all, so both hover and hold progress stop.
        /// </summary>
        private bool _canControll = true;
        public bool isActive;

        [Inject]
        private void Construct(InputController inputController)
        {
            _input = inputController;
        }

        /// <summary>
        /// The subscriptions must be undone in OnDisable. Otherwise a disabled interactor would
        /// still react to input.
        /// </summary>
        public void OnEnable()
        {
            _input.OnPerformGameControll += ControllSwitched;
            _input.OnE += OnStartInteract;
        }

        public void OnDisable()
        {
            _input.OnPerformGameControll -= ControllSwitched;
            _input.OnE -= OnStartInteract;
        }
        /// <summary>
        /// Runs for both true and false. It always drops any hold and any hover, so the UI starts
        /// clean. OnExit fires even when nothing was entered, and then it passes null.
        /// </summary>
        private void ControllSwitched(bool isActive)
        {
            _canControll = isActive;

            _heldInteract?.OnBreakInteract();
            _heldInteract = null;
            pointerEnterer?.OnPointerExit();
            pointerEnterer = null;
            OnExit.OnNext(_enterGameObject);
            _enterGameObject = null;
        }
        /// <summary>
        /// A true value tries to start a hold on whatever the ray hits. A false value ends a hold
        /// that is still running before it has completed.
        /// </summary>
        private void OnStartInteract(bool isInteract)
        {
            if (isInteract)
            {
                Ray ray = cam.ScreenPointToRay(Mouse.current.position.ReadValue());
                ray.direction *= distance;

                // The hit must lie within distance, on layerMask, and on a non-trigger collider.
                if (Physics.Raycast(ray, out RaycastHit hitInfo, distance, layerMask.value,
                        QueryTriggerInteraction.Ignore))
                {
                    if (hitInfo.collider.TryGetComponent<IInteract>(out IInteract interactor))
                    {
                        _heldInteract = interactor;
                        _currentProgress = 0f;
                        OnInteract.OnNext(true);
                        _heldInteract?.OnStartInteract();
                    }
                    else
                    {
                        isInteract = false;
                    }
                }
                else
                {
                    isInteract = false;
                }
            }
            else
            {
                if (_heldInteract != null)
                {
                    // The field is cleared before the callbacks run, so code triggered by
                    // OnInteract or OnBreakInteract already sees no hold in progress.
                    IInteract copy = _heldInteract;
                    _heldInteract = null;
                    OnInteract.OnNext(false);
                    copy?.OnBreakInteract();
                }
            }
        }

        private void Update()
        {
            if (!_canControll)
                return;

            Ray ray = cam.ScreenPointToRay(Mouse.current.position.ReadValue());
            ray.direction *= distance;

            // While a hold is active, the hover state is left untouched and the method returns
            // early.
            if (_heldInteract != null)
            {
                if (Physics.Raycast(ray, out RaycastHit hitInfo, distance, layerMask.value,
                        QueryTriggerInteraction.Ignore))
                {
                    // The hold continues only while the ray hits the very same IInteract instance.
                    // Hitting another interactable or a plain collider breaks it.
                    if (hitInfo.collider.TryGetComponent<IInteract>(out IInteract interactor) && _heldInteract == interactor)
                    {
                        _currentProgress += Time.deltaTime / _heldInteract.TimeToUse;
                        OnUpdateInteractProgress.OnNext(_currentProgress);
                        _heldInteract.OnUpdateProgress(_currentProgress);

                        // On completion the hold is cleared first. Then the interactable's
                        // OnInteract runs, and only after that is false emitted.
                        if (_currentProgress >= 1)
                        {
                            IInteract copy = _heldInteract;
                            _heldInteract = null;
                            copy?.OnInteract();
                            OnInteract.OnNext(false);
                        }
                    }
                    else
                    {
                        IInteract copy = _heldInteract;
                        _heldInteract = null;
                        OnInteract.OnNext(false);
                        copy?.OnBreakInteract();
                    }

                }
                else
                {
                    IInteract copy = _heldInteract;
                    _heldInteract = null;
                    OnInteract.OnNext(false);
                    copy?.OnBreakInteract();
                }

                return;
            }

            if (Physics.Raycast(ray, out RaycastHit info, distance, layerMask.value, QueryTriggerInteraction.Ignore)) // Работает только для объектов на сцене
            {
                // Hover is tracked per IInteract instance. Staying on the same one does nothing,
                // so enter events fire once per entry.
                if (info.collider.TryGetComponent<IInteract>(out IInteract interactor))
                {
                    if (pointerEnterer == null)
                    {
                        interactor.OnPointerEnter();
                        pointerEnterer = interactor;
                        _enterGameObject = info.collider.gameObject;
                        OnEnter.OnNext(info.collider.gameObject);
                    }
                    else if (pointerEnterer != interactor)
                    {
                        // When switching targets, the old target gets its exit, both on the
                        // subject and on the callback, before the new one gets its enter.
                        IInteract copy = pointerEnterer;
                        pointerEnterer = null;
                        OnExit.OnNext(_enterGameObject);
                        _enterGameObject = null;
                        copy.OnPointerExit();
                        interactor.OnPointerEnter();
                        pointerEnterer = interactor;
                        _enterGameObject = info.collider.gameObject;
                        OnEnter.OnNext(info.collider.gameObject);
                    }
                }
                else
                {
                    // A hit on a collider without an IInteract counts as leaving the current hover
                    // target.
                    if (pointerEnterer != null)
                    {
                        IInteract copy = pointerEnterer;
                        pointerEnterer = null;
                        OnExit.OnNext(_enterGameObject);
                        _enterGameObject = null;
                        copy?.OnPointerExit();
                    }
                }
            }
            else
            {
                if (pointerEnterer != null)
                {
                    IInteract copy = pointerEnterer;
                    pointerEnterer = null;
                    OnExit.OnNext(_enterGameObject);
                    _enterGameObject = null;
                    copy?.OnPointerExit();
                }
            }
        }
    }
}
