/*
 * Player MonoBehaviour that links the CharacterController to the injected PlayerController and
 * CamController, and plays footsteps. Initialize hands the CharacterController to PlayerController
 * and subscribes both controllers to input; Dispose stops the footstep loop and unsubscribes them.
 * Each frame Update first runs PlayerController's movement, then starts or stops footsteps when
 * horizontal speed crosses a threshold.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(CharacterController), typeof(AudioSource))]
public class Player : MonoBehaviour
{
    [Header("Walk sounds")]
    [SerializeField] private AudioClip[] walkClips;
    [SerializeField] private float walkStepInterval = 0.35f;

    private CamController _controller;
    private PlayerController _playerController;
    private CharacterController _cc;

    private AudioSource _footstepSource;

    /// <summary>
    /// Owns the running footstep loop; each start creates a new one and each stop cancels it.
    /// </summary>
    private System.Threading.CancellationTokenSource _walkCts;
    /// <summary>
    /// Tracks the current state so sounds start and stop only when movement begins or ends.
    /// </summary>
    private bool _isWalking;

    [Inject]
    private void Construct(CamController camController, PlayerController pc)
    {
        _controller = camController;
        _playerController = pc;
    }

    private void Awake()
    {
        _cc = GetComponent<CharacterController>();
        _footstepSource = GetComponent<AudioSource>();
        _footstepSource.playOnAwake = false;
        _footstepSource.loop = false;
        _footstepSource.spatialBlend = 0f; // Чтобы звук не зависел от позиции в 3D
    }

    /// <summary>
    /// PlayerController.Update uses the CharacterController set by LoadData, so this must run
    /// before the first Update.
    /// </summary>
    public void Initialize()
    {
        _playerController.LoadData(_cc);
        _controller.Initialize();
        _playerController.Initialize();
    }

    private void Update()
    {
        _playerController.Update();

        Vector3 horizontalVelocity = new Vector3(_cc.velocity.x, 0, _cc.velocity.z);
        // A squared speed above 0.1 means more than about 0.32 units per second counts as walking.
        bool isMoving = horizontalVelocity.sqrMagnitude > 0.1f;

        if (isMoving && !_isWalking)
        {
            StartWalkSound();
            _isWalking = true;
        }
        else if (!isMoving && _isWalking)
        {
            StopWalkSound();
            _isWalking = false;
        }
    }

    public void Dispose()
    {
        _walkCts?.Cancel();
        _walkCts?.Dispose();
        _walkCts = null;

        _controller.Dispose();
        _playerController.Dispose();
    }

    private void StartWalkSound()
    {
        // Cancels any earlier loop so two loops never play steps over each other.
        _walkCts?.Cancel();
        _walkCts = new System.Threading.CancellationTokenSource();
        WalkLoop(_walkCts.Token).Forget();
    }

    private void StopWalkSound()
    {
        // Cancelling cuts the current delay short, so the loop stops at once.
        _walkCts?.Cancel();
        _walkCts = null;

        // The clip of the current step is cut off rather than left to finish.
        if (_footstepSource != null && _footstepSource.isPlaying)
        {
            _footstepSource.Stop();
        }
    }

    private async UniTaskVoid WalkLoop(System.Threading.CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            // With no clips the loop still keeps its timing but plays nothing.
            if (walkClips != null && walkClips.Length > 0)
            {
                var clip = walkClips[Random.Range(0, walkClips.Length)];
                _footstepSource.clip = clip;
                _footstepSource.Play();
            }

            // One step plays per interval; with the default 0.35 that is about three steps a
            // second.
            await UniTask.Delay(System.TimeSpan.FromSeconds(walkStepInterval), cancellationToken: token);
        }
    }
}
