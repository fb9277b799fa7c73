using UnityEngine;
using Zenject;

/// <summary>
/// The in-game PC: using it hands the input to the PC while the controller lets the player in.
/// </summary>
public sealed class InteractablePC : MonoBehaviour, CamInteractions.IInteract
{
    [SerializeField] private PostSystemController controller;

    [field: SerializeField] public string Name { get; private set; } = "Компьютер";
    [field: SerializeField] public string Description { get; private set; } = "Здесь собираются шаблоны";
    [field: SerializeField] public string UseText { get; private set; } = "Сесть за компьютер";
    [field: SerializeField] public float TimeToUse { get; private set; } = 1f;

    private InputController _input;

    [Inject]
    private void Construct(InputController input)
    {
        _input = input;
    }

    void CamInteractions.IInteract.OnInteract()
    {
        if (controller.IsCanEnter())
        {
            _input.StopGameControl();
            controller.PlayerEnter();
        }
    }

    public void OnEndInteract()
    {
        _input.StartGameControl();
    }
}
