/*
 * Like the horizontal HUD variant, this follows CamInteractor's enter, exit, progress and interact
 * subjects to show an outline, a screen-space cursor, a fill image and info panels. Here the name
 * panel slides vertically, and the description slides horizontally from positions captured in
 * Start. The use text is written on every enter without a panel toggle, and exit hides only the
 * name, description and cursor.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CamInteractions.View
{
    public class CamInteratorViewB : MonoBehaviour
    {
        [Header("Имя интерактируемого")]
        [SerializeField] private RectTransform objNameContainer;
        [SerializeField] private TMPro.TMP_Text objName;
        [SerializeField] private float objNameMoveYEnd = -90;
        [Min(0f)]
        [SerializeField] private float objNameMoveTime = .5f;
        /// <summary>
        /// Captured once in Start, so every entry starts the name tween from the same y, wherever
        /// the previous tween ended.
        /// </summary>
        private float objNameYAnchorOrigin;

        [Header("Описание интерактируемого")]
        [SerializeField] private RectTransform objDesContainer;
        [SerializeField] private TMPro.TMP_Text objDes;
        [SerializeField] private float objDesMoveXEnd = -425f;
        [Min(0f)]
        [SerializeField] private float objDesMoveTime = .5f;
        private float objDesXAnchorOrigin;

        [Header("Действие с интерактируемым")]
        [SerializeField] private TMPro.TMP_Text objInteractText;

        [Header("Прочее")]
        [SerializeField] private RectTransform cursor;
        [SerializeField] private Image img;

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
            // Origins come from the containers the tweens move.
            objNameYAnchorOrigin = objNameContainer.anchoredPosition.y;
            objDesXAnchorOrigin = objDesContainer.localPosition.x;

            // Subscriptions are made after the origins are captured, so no enter event can tween
            // from an unset origin.
            _camInteractor.OnEnter.Subscribe(OnEnterInteractor).AddTo(this);
            _camInteractor.OnExit.Subscribe(OnExitInteractor).AddTo(this);
            _camInteractor.OnUpdateInteractProgress.Subscribe(OnUpdateInteract).AddTo(this);
            _camInteractor.OnInteract.Subscribe(OnInteract).AddTo(this);
        }

        private void Update()
        {
            if (_target != null)
            {
                cursor.position = _camera.WorldToScreenPoint(_target.position);
            }
        }

        private void OnEnterInteractor(GameObject obj)
        {
            if (obj.TryGetComponent(out OutlineRef outlineRef))
            {
                _outline = outlineRef.outline;
                _outline.enabled = true;
            }
            cursor.gameObject.SetActive(true);
            img.fillAmount = 0f;
            _target = obj.transform;
            IInteract interract = obj.GetComponent<IInteract>();
            // The use text is overwritten on every enter, so an interactable with an empty UseText
            // clears the previous text.
            objInteractText.text = interract.UseText;
            cursor.position = _camera.WorldToScreenPoint(_target.position);

            if (interract.Name.Length > 0)
            {
                objNameContainer.gameObject.SetActive(true);
                // The tween starts at (current x, objNameYAnchorOrigin) and eases y to
                // objNameMoveYEnd, so the panel moves vertically only.
                objNameContainer.DOAnchorPosY(objNameMoveYEnd, objNameMoveTime).From(new Vector2(objNameContainer.anchoredPosition.x, objNameYAnchorOrigin)).SetEase(Ease.OutCubic);
                objName.text = interract.Name;
            }

            if (interract.Description.Length > 0)
            {
                objDesContainer.gameObject.SetActive(true);
                // Starts at the captured x and keeps the current y, then eases x to objDesMoveXEnd
                // with OutCubic.
                objDesContainer.DOAnchorPosX(objDesMoveXEnd, objDesMoveTime).From(new Vector2(objDesXAnchorOrigin, objDesContainer.anchoredPosition.y)).SetEase(Ease.OutCubic);
                objDes.text = interract.Description;
            }
        }

        private void OnExitInteractor(GameObject interact)
        {
            if (_outline != null)
            {
                _outline.enabled = false;
                _outline = null;
            }
            objNameContainer.gameObject.SetActive(false);
            objDesContainer.gameObject.SetActive(false);
            cursor.gameObject.SetActive(false);
            _target = null;
        }

        private void OnUpdateInteract(float t)
        {
            img.fillAmount = t;
        }

        private void OnInteract(bool isEnter)
        {
            img.fillAmount = 0f;
        }
    }
}
