/*
 * Shows queued monologues in a dialogue window, typing each phrase letter by letter with blip
 * sounds while the dealer plays a talking animation. AddMonologue enqueues a monologue and starts
 * one coroutine, which dequeues each monologue, begins it, runs its phrases, raises the end event,
 * and closes everything once the queue is empty. A monologue with a camera id switches to that
 * Cinemachine camera, stops game control and waits for a click after each phrase; one without an
 * id advances after a fixed delay. After a manual monologue, control comes back only when the
 * blend back to the player camera finishes, through a listener that EndMonologues adds.
 */
using UnityEngine;
using Zenject;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using Unity.Cinemachine;
using UnityEngine.Events;
using System;
using UniRx;

public sealed class MonologuesSystem : Sirenix.OdinInspector.SerializedMonoBehaviour
{
    [SerializeField]
    private Animator dealerAnimator;

    [Header("UI")]

    [SerializeField]
    private GameObject monologueWindow;
    [SerializeField]
    private TMP_Text author;
    [SerializeField]
    private TMP_Text text;
    [SerializeField]
    private GameObject manualModeIndicator;
    [SerializeField]
    private Button manualModeContinueButton;

    [Space]

    [SerializeField]
    private CinemachineCamera playerCamCinemachine;

    [Header("Other")]

    [SerializeField]
    private float letterWriteTime;
    [SerializeField]
    private AudioSource blipsAudioSource;
    [SerializeField]
    private float phrasesAutoDelay = 0.05f;
    /// <summary>
    /// Awake requires a camera here for every id other than None.
    /// </summary>
    [SerializeField]
    private Dictionary<MonologueCameraId, CinemachineCamera> monologuesCameraPool;

    /// <summary>
    /// Stays set while the queue is being worked through; AddMonologue checks it so only one runner
    /// exists.
    /// </summary>
    private Coroutine _monologueRunner;
    /// <summary>
    /// Counts clicks in manual mode; phrases compare it to saved values rather than resetting it.
    /// </summary>
    private int _clickCount;
    private bool _manualMode;

    private CinemachineCamera _currCinemachine;

    private InputController _inputController;
    /// <summary>
    /// True while this system is the one that stopped game control, so it only restarts control it
    /// stopped itself.
    /// </summary>
    private bool _controlsDisabledForMonologue;

    private readonly Subject<Monologue> _onMonologueStart = new();
    public IObservable<Monologue> OnMonologueStart => _onMonologueStart;

    private readonly Subject<Monologue> _onMonologueEnd = new();
    public IObservable<Monologue> OnMonologueEnd => _onMonologueEnd;

    private Queue<Monologue> _monologuesQueue = new Queue<Monologue>();
    /// <summary>
    /// The Animator parameter hash is computed once and shared by all instances.
    /// </summary>
    private static int _talk = Animator.StringToHash("Talk");

    [Inject]
    private void Construct(InputController inputController)
    {
        _inputController = inputController;
    }

    private void OnDestroy()
    {
        // Removes a pending blend listener in case the blend back never finished before
        // destruction.
        CinemachineCore.BlendFinishedEvent.RemoveListener(OnBlendFinished);
    }

    private void Awake()
    {
        // Goes through every value of the enum and throws if any key other than None has no
        // camera.
        if (!((MonologueCameraId[])Enum
            .GetValues(typeof(MonologueCameraId)))
            .All(key => key == MonologueCameraId.None || monologuesCameraPool.ContainsKey(key)))
        {
            throw new Exception("установи все ключи камер еабалай");
        }
    }

    public void AddMonologue(Monologue monologue)
    {
        if (monologue == null)
        {
            Debug.LogError("Cannot add a null monologue to the queue.", this);
            return;
        }

        _monologuesQueue.Enqueue(monologue);

        // A running loop picks up the new item, since it checks the queue count after each
        // monologue.
        if (_monologueRunner == null)
        {
            _monologueRunner = StartCoroutine(ProcessMonologues());
        }
    }

    public void AddMonologue(MonologueVariations monologueVariations)
    {
        if (monologueVariations.Monologues.Count > 0)
        {
            // The int Range excludes its upper bound, so a list of 3 yields index 0, 1 or 2.
            AddMonologue(monologueVariations.Monologues[UnityEngine.Random.Range(0, monologueVariations.Monologues.Count)]);
        }
    }

    private IEnumerator ProcessMonologues()
    {
        while (_monologuesQueue.Count > 0)
        {
            var currentMonologue = _monologuesQueue.Dequeue();
            BeginMonologue(currentMonologue);
            yield return RunMonologue(currentMonologue.Phrases, currentMonologue.BlipsPool);
            _onMonologueEnd.OnNext(currentMonologue);
        }

        // Restores the player camera, hides the window and clears the mode once nothing is left to
        // show.
        EndMonologues();
        _monologueRunner = null;
    }

    private void BeginMonologue(Monologue monologue)
    {
        // A listener left by an earlier EndMonologues is removed so a late blend cannot give
        // control back during this monologue.
        CinemachineCore.BlendFinishedEvent.RemoveListener(OnBlendFinished);

        _clickCount = 0;
        text.text = "";
        monologueWindow.SetActive(true);
        author.text = monologue.Author;

        // Manual mode means a dedicated camera and a click to advance; it holds exactly when a
        // camera id is set.
        _manualMode = monologue.CameraId != MonologueCameraId.None;

        manualModeContinueButton.gameObject.SetActive(_manualMode);
        manualModeIndicator.SetActive(_manualMode);

        var cinemachineFollow = _manualMode ? monologuesCameraPool[monologue.CameraId] : null;

        // The previous camera is disabled only when the new one differs, so two manual monologues
        // with the same id keep one camera enabled.
        if (_currCinemachine != cinemachineFollow)
        {
            if (_currCinemachine != null)
            {
                _currCinemachine.enabled = false;
            }

            _currCinemachine = cinemachineFollow;
        }

        // The player camera is turned off in manual mode so the monologue camera takes over.
        playerCamCinemachine.enabled = !_manualMode;

        if (_currCinemachine != null)
        {
            _currCinemachine.enabled = _manualMode;
        }

        // Manual mode stops control; an automatic monologue that follows a manual one gives
        // control back at once instead of waiting for a blend.
        if (_manualMode)
        {
            _inputController.StopGameControl();
            _controlsDisabledForMonologue = true;
        }
        else if (_controlsDisabledForMonologue)
        {
            _inputController.StartGameControl();
            _controlsDisabledForMonologue = false;
        }

        _onMonologueStart.OnNext(monologue);
    }

    private void OnBlendFinished(ICinemachineMixer mixer, ICinemachineCamera camera)
    {
        // Reacts only when a blend ends on the player camera and no manual monologue is running.
        if (camera is not CinemachineCamera cineCam || cineCam != playerCamCinemachine || _manualMode)
        {
            return;
        }

        // The listener removes itself, so it acts once per EndMonologues.
        CinemachineCore.BlendFinishedEvent.RemoveListener(OnBlendFinished);

        _inputController.StartGameControl();
        _controlsDisabledForMonologue = false;
    }

    private IEnumerator RunMonologue(List<string> phrases, List<AudioClip> blips = null)
    {
        foreach (var phrase in phrases)
        {
            dealerAnimator.SetBool(_talk, true);
            // A click while typing raises _clickCount above this saved value, and the whole phrase
            // is then shown at once.
            var clickCountAtPhraseStart = _clickCount;
            text.text = "";

            foreach (var c in phrase)
            {
                if (_clickCount != clickCountAtPhraseStart)
                {
                    text.text = phrase;
                    break;
                }

                // One random blip is played for each letter typed; an empty or missing list types
                // silently.
                if (blips != null && blips.Count > 0)
                {
                    blipsAudioSource.PlayOneShot(blips[UnityEngine.Random.Range(0, blips.Count)]);
                }

                text.text += c;
                yield return new WaitForSeconds(letterWriteTime);
            }

            // Saved after typing, so a click that skipped the typing does not also advance: with 2
            // at the start, a skip makes 3, and the phrase ends only at 4.
            int clickCountAtPhraseEnd = _clickCount;
            dealerAnimator.SetBool(_talk, false);

            if (!_manualMode)
            {
                yield return new WaitForSeconds(phrasesAutoDelay);
            }
            else
            {
                // Waits for a new click after the phrase is fully shown.
                yield return new WaitUntil(() => clickCountAtPhraseEnd != _clickCount);
            }
        }
    }

    /// <summary>
    /// Stops the runner, empties the queue, restores the player camera and hides the window; if
    /// this system stopped control, it is given back only after the blend to the player camera, and
    /// removing before adding keeps a single listener.
    /// </summary>
    public void EndMonologues()
    {
        if (_monologueRunner != null)
        {
            StopCoroutine(_monologueRunner);
            _monologueRunner = null;
        }

        _monologuesQueue.Clear();

        playerCamCinemachine.enabled = true;

        if (_currCinemachine != null)
        {
            _currCinemachine.enabled = false;
            _currCinemachine = null;
        }

        if (_controlsDisabledForMonologue)
        {
            CinemachineCore.BlendFinishedEvent.RemoveListener(OnBlendFinished);
            CinemachineCore.BlendFinishedEvent.AddListener(OnBlendFinished);
        }

        monologueWindow.SetActive(false);
        _clickCount = 0;

        text.text = "";
        _manualMode = false;

        manualModeIndicator.SetActive(false);
    }

    /// <summary>
    /// Clicks outside manual mode are ignored, so automatic monologues cannot be skipped.
    /// </summary>
    public void ProccessClick()
    {
        if (_manualMode)
        {
            _clickCount++;
        }
    }
}
