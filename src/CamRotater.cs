/*
 * Tilts the camera each frame from the player's walk direction and vertical speed, and adds a
 * pitch kick that follows a curve. The input controller's game-control event switches the
 * per-frame update on and off; while it is off, the last rotation is held. Punch restarts a
 * coroutine that writes _punchAspect, and Update multiplies that pitch onto the smoothed tilt.
 */
using UnityEngine;
using Zenject;

public class CamRotater : MonoBehaviour
{
    [SerializeField] private Transform cam;

    private PlayerController _playerController;
    private CamConfig _config;
    private InputController _inputController;

    private Quaternion _rotation;
    private bool isActive = true;

    private float _punchAspect;
    private Coroutine _punchCoroutine;

    [Inject]
    private void Construct(InputController inputController, PlayerController playerController, CamConfig camConfig)
    {
        _inputController = inputController;
        _playerController = playerController;
        _config = camConfig;
    }

    private void OnEnable()
    {
        _inputController.OnPerformGameControll += ControllPerformed;
    }

    private void OnDisable()
    {
        _inputController.OnPerformGameControll -= ControllPerformed;
    }

    private void ControllPerformed(bool isActivate) 
    {
        isActive = isActivate;
    }

    public void Punch() 
    {
        if (_punchCoroutine != null)
        {
            StopCoroutine(_punchCoroutine);
        }

        _punchCoroutine = StartCoroutine(DoPunchAspect());
    }

    private System.Collections.IEnumerator DoPunchAspect()
    {
        float t = 0f;
        // One wait object is reused on every pass of the loop.
        var wf = new WaitForEndOfFrame();
        // The loop runs for about one second of frame time, sampling the curve from the first
        // frame's delta up to just past 1.
        while (t <= 1f)
        {
            yield return wf;
            t += Time.deltaTime;
            _punchAspect = _config.punch.Evaluate(t) * _config.punchForce;
        }
        // Set to zero so the camera settles back once the curve has played.
        _punchAspect = 0;
    }

    private void Update()
    {
        if (isActive) 
        {
            var walkTilt = _playerController.CurrentDir * _config.walkRotateStrength;
            // Walk y tilts pitch and walk x rolls the opposite way, and the vertical speed,
            // clamped to one degree, adds to pitch; RotateTowards limits the change to
            // walkRotateSpeed degrees per second, so 10 at 60 fps gives about 0.17 degrees per
            // frame.
            _rotation = Quaternion.RotateTowards(_rotation, Quaternion.Euler(walkTilt.y + Mathf.Clamp(_playerController.YAspect, -1f, 1f), 0f, -walkTilt.x), _config.walkRotateSpeed * Time.deltaTime);
            // The punch pitch is applied after smoothing, so it is not slowed by the rotation
            // speed limit.
            cam.localRotation = _rotation * Quaternion.Euler(_punchAspect, 0f, 0f);
        }
    }
}
