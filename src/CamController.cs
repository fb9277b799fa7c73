/*
 * Turns look input into yaw and pitch on a camera pivot, and shakes a second camera transform for
 * punches. Initialize subscribes RotateCam to the input controller's look event and Dispose
 * removes it; while IsActive is false, look deltas are dropped. Yaw and pitch live in fields and
 * the pivot rotation is rebuilt from both on every change, so the two setters and input handling
 * share that state. The pivot's forward is what other code reads as the movement heading.
 */
using UnityEngine;
using UniRx;
using Zenject;
using DG.Tweening;
using System;

public class CamController: IDisposable
{
    private InputController _controller;
    private CamConfig _config;

    private float _currentY;
    private float _currentX;

    private Transform _rotateTargetCam;
    private Transform _camera;

    public Transform Camera => _camera;
    public Transform Cam => _rotateTargetCam;

    public bool IsActive = true;

    private Tween _punchTween;

    [Inject]
    public CamController(InputController input, CamConfig config, Transform cam, Transform rotateTargetCam)
    {
        _controller = input;
        _rotateTargetCam = rotateTargetCam;
        _camera = cam;
        _config = config;
    }

    public void Initialize()
    {
        _controller.OnLook += RotateCam;
    }

    public void Dispose()
    {
        _controller.OnLook -= RotateCam;
    }

    public void SetCurrentY(float value) 
    {
        // Mathf.Repeat wraps yaw into 0 to 360, so 370 becomes 10 and -10 becomes 350.
        _currentY = Mathf.Repeat(value, 360f);
        _rotateTargetCam.transform.localRotation = Quaternion.Euler(_currentX, _currentY, 0);
    }

    public void SetCurrentX(float value)
    {
        // Pitch is clamped to the config range, so with the defaults an input of 95 is stored as
        // 80.
        _currentX = Mathf.Clamp(value, _config.minX, _config.maxX);
        _rotateTargetCam.transform.localRotation = Quaternion.Euler(_currentX, _currentY, 0);
    }

    public void Punch(float duration)
    {
        if (_punchTween!= null) 
        {
            _punchTween.Kill();
            // The shake is put back to zero before a new one starts, so a punch that lands
            // mid-shake does not start from an offset.
            Camera.localRotation = Quaternion.Euler(0, 0, 0); // Сброс
        }

        // The random axis has a length of up to 10 degrees; vibrato 10 and elasticity 1 are passed
        // as DOTween punch settings.
        _punchTween = Camera.DOPunchRotation(UnityEngine.Random.insideUnitSphere * 10, duration, 10, 1f);
    }

    private void RotateCam(Vector2 delta) 
    {
        if (IsActive)
        {
            delta *= _config.sensivity;
            _currentY = Mathf.Repeat(_currentY + delta.x, 360);
            // Vertical input is subtracted because a positive X rotation tilts the view down in
            // Unity, so moving up looks up.
            _currentX = Mathf.Clamp(_currentX - delta.y, _config.minX, _config.maxX);
            _rotateTargetCam.transform.localRotation = Quaternion.Euler(_currentX, _currentY, 0);
        }
    }

    public Vector2 GetCameraDirection() 
    {
        // Only the x and z of forward are kept and the result is not normalized; at 80 degrees of
        // pitch its length is about 0.17.
        var tr2d = new Vector2(_rotateTargetCam.transform.forward.x, _rotateTargetCam.transform.forward.z);
        return tr2d;
    }

    public Vector3 GetCameraForward()
    {
        return _rotateTargetCam.transform.forward;
    }
}
