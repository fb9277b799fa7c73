/*
 * Starts the gameplay scene. Zenject calls Construct to supply the input controller and monologue
 * system. Start then unpauses time, initializes the player and controller, and queues each
 * serialized monologue. OnDisable disposes both and cancels the token source.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System.Threading;
using Sirenix.OdinInspector;

public class Bootstrapper : MonoBehaviour
{
    [SerializeField] private Player _player;
    [SerializeField] private List<Monologue> initialMonologues;

    private InputController _controller;
    private MonologuesSystem _monologuesSystem;
    private CancellationTokenSource _cancellationTokenSource = new();
    [Inject]
    private void Construct(InputController ic, MonologuesSystem monologuesSystem)
    {
        _controller = ic;
        _monologuesSystem = monologuesSystem;
    }

    void Start()
    {
        Time.timeScale = 1;

        _player.Initialize();
        _controller.Initialize();
        initialMonologues.ForEach(_monologuesSystem.AddMonologue);
    }

    public void OnDisable()
    {
        _player.Dispose();
        _controller.Dispose();
        // Cancel must come before Dispose, since cancelling a disposed source throws.
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
    }
}
