/*
 * Shows interactable info without animation, cursor or progress. Enter turns on the outline and
 * stores the target, then fills the name, description and use panels. Each OnInteract emission,
 * both at hold start and at hold end, refills the panels from the current target. Exit clears the
 * target, so later refresh calls return early.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace CamInteractions.View
{
    public class CamInteratorViewTest2 : MonoBehaviour
    {
        [Header("Имя интерактируемого")]
        [SerializeField] private RectTransform objNameContainer;
        [SerializeField] private TMPro.TMP_Text objName;
        [SerializeField] private TMPro.TMP_Text objDes;

        [Header("Действие с интерактируемым")]
        [SerializeField] private RectTransform objUseContainer;
        [SerializeField] private TMPro.TMP_Text objInteractText;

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
            _camInteractor.OnEnter.Subscribe(OnEnterInteractor).AddTo(this);
            _camInteractor.OnExit.Subscribe(OnExitInteractor).AddTo(this);
            _camInteractor.OnInteract.Subscribe(OnInteract).AddTo(this);
        }

        private void OnEnterInteractor(GameObject obj)
        {
            if (obj.TryGetComponent(out OutlineRef outlineRef))
            {
                _outline = outlineRef.outline;
                _outline.enabled = true;
            }
            // The target is stored before UpdateTargetInfo, which reads it instead of the
            // argument.
            _target = obj.transform;
            
            UpdateTargetInfo();
        }

        private void UpdateTargetInfo()
        {
            // Unity's overloaded bool check treats a destroyed target as missing too. After exit
            // the target is null, so an OnInteract emission then changes nothing.
            if (!_target || !_target.TryGetComponent(out IInteract interract))
                return;

            // The description is written only together with a non-empty name, because it lives in
            // the name panel.
            if (interract.Name.Length > 0)
            {
                objNameContainer.gameObject.SetActive(true);
                objName.text = interract.Name;
                objDes.text = interract.Description;
            }

            if (interract.UseText.Length > 0)
            {
                objUseContainer.gameObject.SetActive(true);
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
            objUseContainer.gameObject.SetActive(false);
            objNameContainer.gameObject.SetActive(false);
            _target = null;
        }

        /// <summary>
        /// The argument is ignored, so the refresh runs both when a hold starts and when it ends.
        /// </summary>
        private void OnInteract(bool isEnter)
        {
            UpdateTargetInfo();
        }

    }
}
