/*
 * Shows the size and price of one TemplateData. On Select it settles the price with the MoneyBank
 * and then passes the data to PostSystemController.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

public class TemplateSelector : MonoBehaviour
{
    [SerializeField] private TMP_Text sizeText;
    [SerializeField] private TMP_Text priceText;
    [SerializeField] private PostSystemController controller;
    [SerializeField] private Image buttonImage;
    private TemplateData _data;
    private MoneyBank _moneyBank;

    [Inject]
    private void Construct(MoneyBank bank)
    {
        _moneyBank = bank;
    }

    public void LoadTemplate(TemplateData data)
    {
        _data = data;
        sizeText.text = $"{_data.size.x}x{_data.size.y}";
        // The price is shown with the opposite sign: 30 shows as -30, -20 as +20, and 0 as 0.
        priceText.text = $"{(_data.price < 0 ? "+" : _data.price > 0 ? "-" : "")}{Mathf.Abs(_data.price)}";
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Unshow()
    {
        gameObject.SetActive(false);
    }

    public void Select()
    {
        // A positive price must be spent successfully, a negative price pays the player, and a
        // zero price is free.
        if (!_data || (_data.price > 0 && !_moneyBank.TrySpend(_data.price)))
        {
            return;
        }

        if (_data.price < 0)
        {
            _moneyBank.Add(-_data.price);
        }
        controller.SelectTemplate(_data);
    }
}
