/*
 * Moves the player's CharacterController each frame from input, camera heading, gravity, jumps and
 * knockback, and animates crouching. Player calls LoadData, then Initialize to subscribe to input,
 * then Update every frame; Dispose unsubscribes and disposes the walk, jump and land subjects.
 * Input handlers only store targets such as direction, run state or jump speed; Update blends
 * these, turns the direction to the camera's heading, tilts it to the ground below and adds
 * vertical speed and knockback before a single Move. Crouching runs as a cancellable async loop
 * that resizes the collider and moves the camera pivot with it.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;
using UniRx;
using System.Threading;

public class PlayerController : IDisposable
{
    private InputController _controller;
    private Transform _cam;
    private CamController _camController;
    private PlayerConfig _config;

    private CharacterController _cc;

    /// <summary>
    /// _targetDir is set by input; _currentDir moves toward it at the configured acceleration.
    /// </summary>
    private Vector2 _targetDir;
    private Vector2 _currentDir;

    /// <summary>
    /// Knockback velocity added by Punch and reduced by drag in Update.
    /// </summary>
    private Vector3 _punchDir;

    /// <summary>
    /// Vertical velocity: a jump sets it positive and gravity lowers it while airborne.
    /// </summary>
    private float _yAspect;

    private bool _isRunning;
    private bool _isSit;

    /// <summary>
    /// Standing height and center come from LoadData, and the pivot height from Construct;
    /// crouching returns to these values.
    /// </summary>
    private float _height;
    private float _center;
    private float _camOffset;

    public CamController CamController => _camController;

    /// <summary>
    /// Jumps allowed before landing resets _currentJump.
    /// </summary>
    private int _jumpCounts = 1;
    private bool _wasGroundedLastFrame;
    private int _currentJump;
    /// <summary>
    /// Grounded state from the previous Update, read before it is overwritten.
    /// </summary>
    private bool isBeenGrounded;

    private bool _isBeenPunched;

    private CancellationTokenSource _cts;

    public readonly Subject<Unit> OnWalkStarted = new Subject<Unit>();
    public readonly Subject<Unit> OnWalkStopped = new Subject<Unit>();
    public readonly Subject<Unit> OnJumped = new Subject<Unit>();
    public readonly Subject<Unit> OnLanded = new Subject<Unit>();

    public bool IsBeenGrounded => isBeenGrounded;
    public bool IsGrounded => _cc.isGrounded;

    public Vector2 CurrentDir => _currentDir;
    /// <summary>
    /// Reported as zero on the ground, so camera tilt reacts only while airborne.
    /// </summary>
    public float YAspect => _cc.isGrounded ? 0f : _yAspect;


    public bool canMove = true;

    [Inject]
    private void Construct(InputController inputController, PlayerConfig config, CamController camController)
    {
        _controller = inputController;
        _camController = camController;
        _cam = _camController.Cam;
        _config = config;
        // Starting local height of the camera pivot; crouching adds the collider center to it.
        _camOffset = _cam.localPosition.y;
    }

    public void LoadData(CharacterController characterController) 
    {
        _cc = characterController;
        _height = _cc.height;
        _center = _cc.center.y;
    }

    public void Initialize()
    {
        _controller.OnMove += Walk;
        _controller.OnRun += Run;
        _controller.OnSit += Sit;
        _controller.OnJump += Jump;

        _controller.OnPerformGameControll += SwitchControl;
    }

    public void Dispose()
    {
        _controller.OnMove -= Walk;
        _controller.OnRun -= Run;
        _controller.OnSit -= Sit;
        _controller.OnJump -= Jump;

        _controller.OnPerformGameControll -= SwitchControl;

        OnWalkStarted.Dispose();
        OnWalkStopped.Dispose();
        OnJumped.Dispose();
        OnLanded.Dispose();
    }

    private void SwitchControl(bool enabled) 
    {
        canMove = enabled;
    }

    public void Punch(Vector3 dir) 
    {
        _punchDir += dir * _config.punchMultiplier;
        _isBeenPunched = true;
        // Also shakes the camera for half a second.
        _camController.Punch(0.5f);
    }

    public void Update()
    {
        if (!canMove) 
        {
            // Vector3.down is not scaled by deltaTime, so the controller is pushed down up to one
            // unit per frame while movement is off.
            _cc.Move(Vector3.down);
            return;
        }

        // Crouch speed wins over run speed when both are set.
        var speed = _isSit ? _config.sitSpeed : _isRunning ? _config.runSpeed : _config.speed;

        // Leaving the ground clears any leftover downward value so walking off a ledge starts from zero.
        if (isBeenGrounded && !_cc.isGrounded)
        {
            if (_yAspect < 0)
                _yAspect = 0;
        }

        if (!_cc.isGrounded)
        {
            // Gravity pulls _yAspect down; below zero the upward motion is spent and the player is
            // falling.
            _yAspect -= _config.gravity * Time.deltaTime;
        }

        isBeenGrounded = _cc.isGrounded;

        // By now both flags hold the current grounded state, so this runs on every grounded frame.
        if (isBeenGrounded && _cc.isGrounded)
        {
            // The jump counter resets only once _yAspect is negative, so the grounded frame of a
            // jump, with positive speed, does not refill jumps; on the ground _yAspect keeps its
            // last negative value, which keeps pressing the controller down.
            if (_yAspect < 0)
            {
                _currentJump = 0;

                // OnLanded fires only on the first grounded frame after being airborne.
                if (!_wasGroundedLastFrame)
                {
                    OnLanded.OnNext(Unit.Default);
                }
            }
        }

        _wasGroundedLastFrame = _cc.isGrounded;

        var camFor = _camController.GetCameraDirection();
        _currentDir = Vector2.MoveTowards(_currentDir, _targetDir, _config.acceleration * Time.deltaTime);

        // Drag is v times -(damping / mass) times |v|: with speed 10, damping 0.1 and mass 1 the
        // drag is 10, and one fixed step of 0.02 brings speed to 9.8; once grounded, any knockback
        // left over is cleared.
        if (_punchDir.sqrMagnitude > 0.001f && (_isBeenPunched || !IsGrounded))
        {
            _isBeenPunched = false;
            var dragFactor = (-(_config.damping / _config.mass) * _punchDir.magnitude );
            var dragAcceleration = new Vector3(dragFactor * _punchDir.x, dragFactor * _punchDir.y, dragFactor * _punchDir.z);

            // Scaled by the fixed timestep, not the frame time.
            _punchDir += dragAcceleration * Time.fixedDeltaTime;
        }
        else if (IsGrounded && _punchDir.sqrMagnitude > 0.001f) _punchDir = Vector3.zero;

        Quaternion dirByCamera;
        // When the camera faces straight back, the rotation is set to 180 degrees of yaw directly
        // instead of using FromToRotation between two opposite vectors.
        if (Mathf.Abs(camFor.x) < 0.01 && camFor.y < 0) dirByCamera = Quaternion.Euler(0, 180, 0);
        else dirByCamera = Quaternion.FromToRotation(Vector3.forward, new Vector3(camFor.x, 0, camFor.y));

        // FromToRotation uses only direction, so the shorter horizontal forward at steep pitch
        // does not slow movement; input x strafes and y moves forward.
        var newDir= dirByCamera * new Vector3(_currentDir.x, 0, _currentDir.y) * speed;
        // Horizontal motion is tilted along the ground, then vertical speed and knockback are
        // added unrotated.
        var filDir = ComputeDirFromNormal(newDir) + Vector3.up * _yAspect + _punchDir;
        Debug.DrawRay(_cc.transform.position, filDir);
        Move(filDir);
    }

    private Vector3 ComputeDirFromNormal(Vector3 dir)
    {
        // Casts down for one standing height and ignores triggers; with no hit the direction stays
        // unchanged.
        if (Physics.Raycast(new Ray(_cc.transform.position, -_cc.transform.up * _height), out var hit, _height,
            Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            return Quaternion.FromToRotation(Vector3.up, hit.normal) * dir;
        }
        return dir;
    }

    private void Move(Vector3 dir) 
    {
        _cc.Move(dir * Time.deltaTime);
    }

    private void Walk(Vector2 direction)
    {
        // A squared length of 0.01 is a stick length of 0.1, below which the player counts as
        // standing still.
        var wasMoving = _targetDir.sqrMagnitude > 0.01f;

        _targetDir = direction;

        var isMoving = _targetDir.sqrMagnitude > 0.01f;

        if (isMoving && !wasMoving)
        {
            OnWalkStarted.OnNext(Unit.Default);
        }

        if (!isMoving && wasMoving)
        {
            OnWalkStopped.OnNext(Unit.Default);
        }
    }

    private void Run(bool isUp) 
    {
        _isRunning = isUp;
    }

    private void Jump(bool isJump) 
    {

        // With one allowed jump, further presses do nothing until a landing resets the counter.
        if (isJump && _currentJump < _jumpCounts)
        {
            _currentJump += 1;
            _yAspect = _config.jumpVelocity;
            OnJumped.OnNext(Unit.Default);
        }
    }
    
    private void Sit(bool isSit) 
    {
        // Stops any running crouch change so the new one starts from the current size.
        if (_cts != null && !_cts.IsCancellationRequested)
        {
            _cts.Cancel();
        }

        _cts = new CancellationTokenSource();
        SitAnim(isSit, _cts.Token).Forget();
    }

    private async UniTaskVoid SitAnim(bool isSit, CancellationToken token)
    {
        var finalH = isSit ? _config.sitHeight : _height;
        var finalY = new Vector3(0, isSit ? _config.sitCenter : _center, 0);

        // Distances are taken at the start so the whole change takes sitLenght: from height 2 to 1
        // with 0.2 seconds is 5 units per second.
        var dH = Mathf.Abs(finalH - _cc.height);
        var dY = Mathf.Abs(finalY.y - _cc.center.y);

        // Crouching starts at once; standing up waits until CheckColliders reports room.
        await UniTask.WaitUntil(() => isSit || CheckColliders(), cancellationToken: token);

        // The speed mode changes as soon as the change starts, before the size has finished
        // moving.
        _isSit = isSit;

        while (!token.IsCancellationRequested && (!Mathf.Approximately(_cc.height, finalH) || !Mathf.Approximately(_cc.center.y, finalY.y)))
        {
            _cc.height = Mathf.MoveTowards(_cc.height, finalH, Time.deltaTime * dH / _config.sitLenght);
            _cc.center = Vector3.MoveTowards(_cc.center, finalY, Time.deltaTime * dY / _config.sitLenght);
            // The camera pivot follows the collider center so the view lowers with the crouch.
            _cam.localPosition = new Vector3(0, _camOffset + _cc.center.y, 0);
            await UniTask.WaitForEndOfFrame(token);
        }
    }

    private bool CheckColliders()
    {
        var pos = _cc.transform.position;
        var p1 = pos + Vector3.down * 0.5f;
        var p2 = pos + Vector3.up * 0.5f;

        var overlaps = Physics.OverlapCapsule(p1, p2, 0.4f, Physics.AllLayers, QueryTriggerInteraction.Ignore);
        // Standing is allowed only when exactly one collider overlaps the capsule, which is 0.5
        // above and below the position with a radius of 0.4.
        return overlaps.Length == 1;
    }
}
