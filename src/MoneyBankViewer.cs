/*
 * Shows the bank balance as text. The reactive property emits its current value on subscribe, so
 * the text is set at Start. Each later change animates from the number parsed back out of the
 * displayed text to the new total.
 */
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class MoneyBankViewer : MonoBehaviour
{
    private MoneyBank _moneyBank;

    [SerializeField, Min(0)]
    private float transitionTime;

    [Inject]
    private void Construct(MoneyBank moneyBank)
    {
        _moneyBank = moneyBank;
    }

    [SerializeField]
    private TMP_Text balanceOutput;

    private void Start()
    {
        _moneyBank.Balance.Subscribe(
            balance =>
            {
                TMPUtils.SetNumberSmoothly(balanceOutput, balance, transitionTime,
                                            (text) => NumberFormatUtils.Unform(text),
                                            (value) => NumberFormatUtils.Format(value));
            }).AddTo(this);
    }
}
