/*
 * Turns mouse events from InputController into enter/exit, click and hold/release calls on objects
 * under the cursor. Each handler casts a ray from mainCam through the mouse position, up to 10
 * units, against layerMask, ignoring triggers. It then looks for the matching handler interface on
 * the collider that was hit. _enteredObj tracks the hovered object so exit fires when the cursor
 * leaves it or moves onto another, and _holdedObj keeps the pressed object until release.
 * Construct must run before OnEnable, because OnEnable subscribes through _inputSystem.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

public class PcInteractor : MonoBehaviour
{
    [SerializeField] private Camera mainCam;
    [SerializeField] private LayerMask layerMask;
    private InputController _inputSystem;
    private GameObject _enteredObj, _holdedObj;

    [Inject]
    public void Construct(InputController inputSystem)
    {
        _inputSystem = inputSystem;
    }

    public void OnEnable()
    {
        _inputSystem.OnPcMouseDelta += MoveCursour;
        _inputSystem.OnPcLbm += UseCursor;
        _inputSystem.OnPcHoldLmb += Hold;
        _inputSystem.OnPcExit += ExitObjFromCursour;
    }

    public void OnDisable()
    {
        _inputSystem.OnPcMouseDelta -= MoveCursour;
        _inputSystem.OnPcLbm -= UseCursor;
        _inputSystem.OnPcHoldLmb -= Hold;
        _inputSystem.OnPcExit -= ExitObjFromCursour;
    }

    /// <summary>
    /// Only the press needs the ray to hit something. On release, OnUp goes to the object
    /// that was pressed, not the one now under the cursor.
    /// </summary>
    private void Hold(bool isDown)
    {
        // With isDown false, a missed ray does not return. hit is then left at its default value,
        // and the release branch never reads it.
        if (!Physics.Raycast(mainCam.ScreenPointToRay(Mouse.current.position.ReadValue()), out RaycastHit hit, 10,
                layerMask, QueryTriggerInteraction.Ignore) && isDown)
        {
            return;
        }

        if (isDown)
        {
            if (hit.collider.TryGetComponent(out IHoldHander hold))
            {
                _holdedObj = hit.collider.gameObject;
                hold.OnHold();
            }
        }
        else
        {
            // If the pressed object has no IUpButtonHandler, _holdedObj is not cleared and stays
            // set until a later release finds one.
            if (_holdedObj != null && _holdedObj.TryGetComponent(out IUpButtonHandler holdEnd))
            {
                holdEnd.OnUp();
                _holdedObj = null;
            }
        }
    }

    private void ExitObjFromCursour()
    {
        _enteredObj?.GetComponent<IEnterExitHandler>()?.OnExit();
        // Cleared even when the object had no IEnterExitHandler, so the next move can enter a new
        // object.
        _enteredObj = null;
    }

    private void MoveCursour(Vector2 delta)
    {
        if (!Physics.Raycast(mainCam.ScreenPointToRay(Mouse.current.position.ReadValue()), out RaycastHit hit, 10,
                layerMask, QueryTriggerInteraction.Ignore))
        {
            if (_enteredObj)
            {
                ExitObjFromCursour();
            }

            return;
        }

        // Moving straight from one object onto another exits the old one here. The check below
        // then enters the new one during the same move.
        if (_enteredObj && _enteredObj != hit.collider.gameObject)
        {
            ExitObjFromCursour();
        }

        if (!_enteredObj)
        {
            // Objects without IEnterExitHandler are not stored, so every later move over them
            // retries this lookup.
            if (hit.collider.TryGetComponent(out IEnterExitHandler enterExit))
            {
                _enteredObj = hit.collider.gameObject;
                enterExit.OnEnter();
            }
        }
    }

    private void UseCursor()
    {
        if (!Physics.Raycast(mainCam.ScreenPointToRay(Mouse.current.position.ReadValue()), out RaycastHit hit, 10,
                layerMask, QueryTriggerInteraction.Ignore))
        {
            return;
        }

        if (hit.collider.TryGetComponent(out IClickHandler click))
        {
            click.OnClick();
        }
    }
}
