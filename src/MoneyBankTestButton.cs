/*
 * An interactable with no hold time that adds 2 to the shared bank each time it is used.
 */
using CamInteractions;
using UnityEngine;
using Zenject;

public sealed class MoneyBankTestButton : MonoBehaviour, IInteract
{
    private MoneyBank _moneyBank; 

    [Inject]
    private void Construct(MoneyBank moneyBank)
    {
        _moneyBank = moneyBank;
    }

    float IInteract.TimeToUse => 0f;

    string IInteract.Name => "Деньгодаватель";

    string IInteract.Description => "деньги";

    string IInteract.UseText => "Возьми";

    void IInteract.OnInteract()
    {
        _moneyBank.Add(2);
    }
}
