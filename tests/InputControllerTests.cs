/*
 * Checks how the input controller turns simulated keyboard and mouse state into its events, and
 * how that mapping changes once game control is stopped. Each test resets the shared player loop,
 * initializes a fresh controller and logs every event it raises as text. Frame runs one step:
 * clear the log, change the input, tick once and join the log, so each expected string is exactly
 * what one frame raised. Game control is on after Initialize, and StopGameControl switches to the
 * PC mapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[Collection("PlayerLoop")]
public class InputControllerTests
{
    private readonly List<string> _log = new();
    private readonly InputController _input = new();

    public InputControllerTests()
    {
        PlayerLoop.Reset();
        _input.Initialize();
        _input.OnMove += v => _log.Add($"Move {v.x} {v.y}");
        _input.OnLook += v => _log.Add($"Look {v.x} {v.y}");
        // Zero deltas are skipped, so frames without mouse motion add no entry and the expected
        // strings can stay empty.
        _input.OnPcMouseDelta += v => { if (v != Vector2.zero) _log.Add($"PcDelta {v.x} {v.y}"); };
        _input.OnRun += b => _log.Add($"Run {b}");
        _input.OnSit += b => _log.Add($"Sit {b}");
        _input.OnJump += b => _log.Add($"Jump {b}");
        _input.OnE += b => _log.Add($"E {b}");
        _input.OnPcHoldLmb += b => _log.Add($"Hold {b}");
        _input.OnPcRotate += b => _log.Add($"Rotate {b}");
        _input.OnPerformGameControll += b => _log.Add($"Control {b}");
        _input.OnPcLbm += () => _log.Add("Lbm");
        _input.OnPcEsc += () => _log.Add("Esc");
        _input.OnPcExit += () => _log.Add("Exit");
    }

    private string Frame(System.Action act)
    {
        _log.Clear();
        act();
        PlayerLoop.Tick(0.02f);
        return string.Join(", ", _log);
    }

    /// <summary>
    /// With game control off, W is ignored, Q and E raise Rotate False and Rotate True on press
    /// only, and Escape raises Esc.
    /// </summary>
    [Theory]
    [InlineData(true, Key.W, "Move 0 1", "Move 0 0")]
    [InlineData(true, Key.LeftShift, "Run True", "Run False")]
    [InlineData(true, Key.LeftCtrl, "Sit True", "Sit False")]
    [InlineData(true, Key.Space, "Jump True", "Jump False")]
    [InlineData(true, Key.E, "E True", "E False")]
    [InlineData(true, Key.Escape, "", "")]
    [InlineData(false, Key.W, "", "")]
    [InlineData(false, Key.Q, "Rotate False", "")]
    [InlineData(false, Key.E, "Rotate True", "")]
    [InlineData(false, Key.Escape, "Esc", "")]
    public void KeysMapByGameControl(bool gameControl, Key key, string down, string up)
    {
        if (!gameControl) _input.StopGameControl();
        Assert.Equal(down, Frame(() => Keyboard.current[key].SetPressed(true)));
        // An idle frame while the key is still held must log nothing, so events fire on a change
        // of state, not on every frame.
        Assert.Equal("", Frame(() => { }));
        Assert.Equal(up, Frame(() => Keyboard.current[key].SetPressed(false)));
    }

    [Theory]
    [InlineData(true, "Look 3 4", "", "")]
    [InlineData(false, "PcDelta 3 4", "Lbm, Hold True", "Hold False")]
    public void MouseMapsByGameControl(bool gameControl, string move, string down, string up)
    {
        if (!gameControl) _input.StopGameControl();
        Assert.Equal(move, Frame(() => Mouse.current.MoveBy(new Vector2(3, 4))));
        Assert.Equal(down, Frame(() => Mouse.current.leftButton.SetPressed(true)));
        Assert.Equal(up, Frame(() => Mouse.current.leftButton.SetPressed(false)));
    }

    [Fact]
    public void DiagonalMoveIsNormalizedAndControlSwitchesAreRaised()
    {
        // W plus A is (-1, 1), scaled to length 1, so each component is about 0.707 with its sign.
        Assert.Equal($"Move {-Mathf.Sqrt(0.5f)} {Mathf.Sqrt(0.5f)}",
            Frame(() => { Keyboard.current.wKey.SetPressed(true); Keyboard.current.aKey.SetPressed(true); }));
        Assert.Equal("Control False", Frame(_input.StopGameControl));
        // Restarting game control raises Exit before Control True, in that order.
        Assert.Equal("Exit, Control True", Frame(_input.StartGameControl));
        _input.Dispose();
        Assert.Equal("", Frame(() => Keyboard.current.spaceKey.SetPressed(true)));
    }
}
