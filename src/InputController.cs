/*
 * Turns keyboard and mouse state into events after each input system update, from Initialize until
 * Dispose. A flag picks one branch per update. Game control reports WASD direction changes,
 * nonzero mouse movement, and press and release edges of Shift, Ctrl, Space and E. PC control
 * reports mouse delta every update, left-button clicks and holds, Q/E rotation and Esc.
 * StopGameControl and StartGameControl flip that flag and announce it through
 * OnPerformGameControll.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Reads the keyboard and mouse once a frame between Initialize and Dispose. Game control (walking,
/// looking, using) and PC control (cursor, drag, rotate, leave) never raise at the same time.
/// </summary>
public class InputController
{
    public event Action<Vector2> OnMove;
    public event Action<Vector2> OnLook;
    public event Action<Vector2> OnPcMouseDelta;
    public event Action<bool> OnRun;
    public event Action<bool> OnSit;
    public event Action<bool> OnJump;
    public event Action<bool> OnE;
    public event Action<bool> OnPcHoldLmb;
    public event Action<bool> OnPcRotate;
    public event Action<bool> OnPerformGameControll;
    public event Action OnPcLbm;
    public event Action OnPcEsc;
    public event Action OnPcExit;

    private bool _isGameControl = true;
    /// <summary>
    /// The last direction sent by OnMove. It starts at zero, so no move event fires until the
    /// direction differs from it.
    /// </summary>
    private Vector2 _lastMove;

    public void Initialize()
    {
        InputSystem.onAfterUpdate += ReadDevices;
    }

    public void Dispose()
    {
        InputSystem.onAfterUpdate -= ReadDevices;
    }

    public void StopGameControl()
    {
        _isGameControl = false;
        OnPerformGameControll?.Invoke(false);
    }

    public void StartGameControl()
    {
        _isGameControl = true;
        // OnPcExit is raised before OnPerformGameControll(true), so PC listeners hear first. Both
        // fire even if game control was already on, since nothing checks the flag.
        OnPcExit?.Invoke();
        OnPerformGameControll?.Invoke(true);
    }

    private void ReadDevices()
    {
        var keyboard = Keyboard.current;
        var mouse = Mouse.current;
        var delta = mouse.delta.ReadValue();
        if (_isGameControl)
        {
            ReadGame(keyboard, delta);
        }
        else
        {
            ReadPc(keyboard, mouse, delta);
        }
    }

    private void ReadGame(Keyboard keyboard, Vector2 delta)
    {
        // Each axis is -1, 0 or 1 from Axis. Normalizing turns W+D (1, 1) into about (0.707,
        // 0.707), so diagonal moves are no longer than straight ones, and opposing keys such as
        // A+D cancel to 0.
        var move = new Vector2(Axis(keyboard.dKey, keyboard.aKey), Axis(keyboard.wKey, keyboard.sKey)).normalized;
        // The exact comparison means OnMove fires only on a change, including a final zero when
        // every movement key is released.
        if (move != _lastMove)
        {
            _lastMove = move;
            OnMove?.Invoke(move);
        }

        if (delta != Vector2.zero)
        {
            OnLook?.Invoke(delta);
        }

        RaiseEdges(keyboard.leftShiftKey, OnRun);
        RaiseEdges(keyboard.leftCtrlKey, OnSit);
        RaiseEdges(keyboard.spaceKey, OnJump);
        RaiseEdges(keyboard.eKey, OnE);
    }

    private void ReadPc(Keyboard keyboard, Mouse mouse, Vector2 delta)
    {
        // Every frame, so the cursor's hover follows the pointer even when it is placed rather than moved.
        OnPcMouseDelta?.Invoke(delta);

        if (mouse.leftButton.wasPressedThisFrame)
        {
            OnPcLbm?.Invoke();
            OnPcHoldLmb?.Invoke(true);
        }

        if (mouse.leftButton.wasReleasedThisFrame)
        {
            OnPcHoldLmb?.Invoke(false);
        }

        if (keyboard.qKey.wasPressedThisFrame)
        {
            OnPcRotate?.Invoke(false);
        }

        // In PC control E means rotate right; in game control the same key raises OnE instead.
        if (keyboard.eKey.wasPressedThisFrame)
        {
            OnPcRotate?.Invoke(true);
        }

        // Last, because leaving the PC switches back to game control.
        if (keyboard.escapeKey.wasPressedThisFrame)
        {
            OnPcEsc?.Invoke();
        }
    }

    private static float Axis(ButtonControl positive, ButtonControl negative)
    {
        return (positive.isPressed ? 1f : 0f) - (negative.isPressed ? 1f : 0f);
    }

    private static void RaiseEdges(ButtonControl key, Action<bool> handler)
    {
        // Both edges are checked, so a key pressed and released within one update raises true and
        // then false.
        if (key.wasPressedThisFrame)
        {
            handler?.Invoke(true);
        }

        if (key.wasReleasedThisFrame)
        {
            handler?.Invoke(false);
        }
    }
}
