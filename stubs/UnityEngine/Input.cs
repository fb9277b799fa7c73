// Stand-in for the Unity Input System: a keyboard and mouse the host presses and moves, latched once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Only these ten keys exist here. Their numeric values differ from Unity's Key enum, where
    /// None is 0 and Space is 1.
    /// </summary>
    public enum Key
    {
        Space, Escape, LeftShift, LeftCtrl, A, D, E, Q, S, W
    }

    public class ButtonControl
    {
        private bool _raw, _down, _up;

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }

        // Host API: the raw state; a press and release between two frames still shows both edges.
        public void SetPressed(bool pressed)
        {
            if (pressed && !_raw) _down = true;
            if (!pressed && _raw) _up = true;
            _raw = pressed;
        }

        internal void Latch()
        {
            isPressed = _raw;
            wasPressedThisFrame = _down;
            wasReleasedThisFrame = _up;
            _down = _up = false;
        }

        internal void Release()
        {
            _raw = _down = _up = false;
            Latch();
        }
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl()
        {
        }
    }

    public class Vector2Control
    {
        internal Vector2 Value;

        public Vector2 ReadValue() => Value;
    }

    public class Keyboard
    {
        private readonly Dictionary<Key, KeyControl> _keys = new();

        /// <summary>
        /// Never null in this stub. Unity's Keyboard.current is null when no keyboard is present.
        /// </summary>
        public static Keyboard current => InputSystem.Keyboard;

        public KeyControl this[Key key]
        {
            get
            {
                if (!_keys.TryGetValue(key, out var k)) _keys[key] = k = new KeyControl();
                return k;
            }
        }

        public KeyControl wKey => this[Key.W];
        public KeyControl aKey => this[Key.A];
        public KeyControl sKey => this[Key.S];
        public KeyControl dKey => this[Key.D];
        public KeyControl eKey => this[Key.E];
        public KeyControl qKey => this[Key.Q];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl leftShiftKey => this[Key.LeftShift];
        public KeyControl leftCtrlKey => this[Key.LeftCtrl];
        public KeyControl escapeKey => this[Key.Escape];

        internal IEnumerable<KeyControl> Keys => _keys.Values;
    }

    public class Mouse
    {
        private Vector2 _raw, _moved;

        internal Mouse() => Reset();

        /// <summary>
        /// Never null in this stub. Unity's Mouse.current is null when no mouse is present.
        /// </summary>
        public static Mouse current => InputSystem.Mouse;

        public Vector2Control position { get; } = new();
        public Vector2Control delta { get; } = new();
        public ButtonControl leftButton { get; } = new();
        public ButtonControl rightButton { get; } = new();

        // Host API: MoveBy turns a locked cursor (delta only); WarpTo places the pointer (no delta).
        public void MoveBy(Vector2 d) => _moved += d;

        public void WarpTo(Vector2 p) => _raw = p;

        internal void Latch()
        {
            position.Value = _raw;
            delta.Value = _moved;
            _moved = Vector2.zero;
            leftButton.Latch();
            rightButton.Latch();
        }

        internal void Reset()
        {
            _raw = new Vector2(Screen.width / 2f, Screen.height / 2f);
            _moved = Vector2.zero;
            leftButton.Release();
            rightButton.Release();
            Latch();
        }
    }

    public static class InputSystem
    {
        internal static readonly Keyboard Keyboard = new();
        internal static readonly Mouse Mouse = new();

        static InputSystem()
        {
            PlayerLoop.OnEarlyUpdate += Update;
            PlayerLoop.OnReset += Reset;
        }

        public static event Action onAfterUpdate;

        private static void Update()
        {
            foreach (var k in Keyboard.Keys)
            {
                k.Latch();
            }
            Mouse.Latch();
            onAfterUpdate?.Invoke();
        }

        // A reset world has no listeners left: every key and button is up, the pointer centred.
        private static void Reset()
        {
            foreach (var k in Keyboard.Keys)
            {
                k.Release();
            }
            Mouse.Reset();
            onAfterUpdate = null;
        }
    }
}
