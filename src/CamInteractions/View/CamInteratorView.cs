/*
 * Drives the hover HUD from CamInteractor's subjects, and the subscriptions live as long as this
 * GameObject. On enter it turns on the target's outline if the target has an OutlineRef, and shows
 * a cursor kept over the target's screen position each Update. It slides in the name, description
 * and use-text panels only for the non-empty strings. Hold progress fills the image, each
 * OnInteract emission resets the fill, and exit hides everything.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CamInteractions.View
{
    public class CamInteratorView : MonoBehaviour
    {
        [Header("Имя интерактируемого")]
        [SerializeField] private RectTransform objNameContainer;
        [SerializeField] private TMPro.TMP_Text objName;
        /// <summary>
        /// The start and end defaults are equal. With them, the tween sets the position but moves
        /// nothing until the inspector gives different values.
        /// </summary>
        [SerializeField] private float objNameMoveXStrt = -90f;
        [SerializeField] private float objNameMoveXEnd = -90f;
        [Min(0f)]
        [SerializeField] private float objNameMoveTime = .5f;

        [Header("Описание интерактируемого")]
        [SerializeField] private RectTransform objDesContainer;
        [SerializeField] private TMPro.TMP_Text objDes;
        [SerializeField] private float objDesMoveXStrt = -425f;
        [SerializeField] private float objDesMoveXEnd = -425f;
        [Min(0f)]
        [SerializeField] private float objDesMoveTime = .5f;

        [Header("Действие с интерактируемым")]
        [SerializeField] private RectTransform objUseContainer;
        [SerializeField] private TMPro.TMP_Text objInteractText;
        [SerializeField] private float objUseMoveXStrt = -425f;
        [SerializeField] private float objUseMoveXEnd = -425f;
        [Min(0f)]
        [SerializeField] private float objUseMoveTime = .5f;

        [Header("Прочее")]
        [SerializeField] private RectTransform cursor;
        [SerializeField] private Image img;

        private float objDesXAnchorOrigin;
        private CamInteractor _camInteractor;
        private Transform _target;
        private Camera _camera;
        private Outline _outline;


        [Inject]
        private void Construct(CamInteractor camInteractor, [Inject(Id = "Camera")] Transform cam)
        {
            _camInteractor = camInteractor;
            _camera = cam.GetComponent<Camera>();
        }

        private void Start()
        {
            // AddTo(this) ties each subscription to this GameObject, so the subscriptions are
            // disposed when it is destroyed.
            _camInteractor.OnEnter.Subscribe(OnEnterInteractor).AddTo(this);
            _camInteractor.OnExit.Subscribe(OnExitInteractor).AddTo(this);
            _camInteractor.OnUpdateInteractProgress.Subscribe(OnUpdateInteract).AddTo(this);
            _camInteractor.OnInteract.Subscribe(OnInteract).AddTo(this);
        }

        private void Update()
        {
            if (_target != null)
            {
                // The position is recomputed every frame, so the cursor follows the target while
                // the camera or the target moves.
                cursor.position = _camera.WorldToScreenPoint(_target.position);
            }
        }

        private void OnEnterInteractor(GameObject obj)
        {
            if (obj.TryGetComponent(out OutlineRef outlineRef))
            {
                // The outline is kept so that OnExitInteractor can turn it off again, even though
                // that method does not use its argument.
                _outline = outlineRef.outline;
                _outline.enabled = true;
            }
            cursor.gameObject.SetActive(true);
            img.fillAmount = 0f;
            _target = obj.transform;
            // CamInteractor emits OnEnter only for a collider whose GameObject has an IInteract,
            // so this lookup finds one on that path.
            IInteract interract = obj.GetComponent<IInteract>();
            cursor.position = _camera.WorldToScreenPoint(_target.position);

            // A panel is activated only for non-empty text. Because exit hides all panels, an
            // interactable with an empty Name leaves the name panel hidden.
            if (interract.Name.Length > 0)
            {
                objNameContainer.gameObject.SetActive(true);
                // From sets the start at (objNameMoveXStrt, current y). The tween then eases x to
                // objNameMoveXEnd over objNameMoveTime with OutCubic.
                objNameContainer.DOAnchorPosX(objNameMoveXEnd, objNameMoveTime).From(new Vector2(objNameMoveXStrt, objNameContainer.anchoredPosition.y)).SetEase(Ease.OutCubic);
                objName.text = interract.Name;
            }

            if (interract.Description.Length > 0)
            {
                objDesContainer.gameObject.SetActive(true);
                objDesContainer.DOAnchorPosX(objDesMoveXEnd, objDesMoveTime).From(new Vector2(objDesMoveXStrt, objDesContainer.anchoredPosition.y)).SetEase(Ease.OutCubic);
                objDes.text = interract.Description;
            }

            if (interract.UseText.Length > 0)
            {
                objUseContainer.gameObject.SetActive(true);
                objUseContainer.DOAnchorPosX(objUseMoveXEnd, objUseMoveTime).From(new Vector2(objUseMoveXStrt, objUseContainer.anchoredPosition.y)).SetEase(Ease.OutCubic);
                objInteractText.text = interract.UseText;
            }
        }

        private void OnExitInteractor(GameObject interact)
        {
            if (_outline != null)
            {
                _outline.enabled = false;
                _outline = null;
            }
            // All panels are hidden no matter which of them were shown on enter.
            objUseContainer.gameObject.SetActive(false);
            objNameContainer.gameObject.SetActive(false);
            objDesContainer.gameObject.SetActive(false);
            cursor.gameObject.SetActive(false);
            _target = null;
        }

        private void OnUpdateInteract(float t)
        {
            // The fill follows the progress from 0 upward, so a half-finished hold shows a
            // half-filled image.
            img.fillAmount = t;
        }

        private void OnInteract(bool isEnter)
        {
            // Runs for both true and false, so the fill is cleared when a hold starts and again
            // when it ends.
            img.fillAmount = 0f;
        }
    }
}
