/*
 * Slides the container to showedPos the first time the balance is positive. The property emits its
 * current value on subscribe, so a balance that is already positive reveals it at once. Take(1)
 * keeps later drops from hiding it again.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class UIRevealerByMoney : MonoBehaviour
{
    [SerializeField]
    private RectTransform revealingContainer;
    
    [SerializeField]
    private Vector2 showedPos;
    
    [SerializeField]
    private float showTime;

    [SerializeField]
    private Ease showEase;

    [Inject]
    private void Construct(MoneyBank moneyBank)
    {
        moneyBank.Balance
            .Where(balance => balance > 0)
            .Take(1)
            .Subscribe(_ =>
            {
                revealingContainer.DOAnchorPos(showedPos, showTime).SetEase(showEase);
            })
            .AddTo(this);
    }
}
