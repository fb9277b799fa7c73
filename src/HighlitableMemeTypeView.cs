/*
 * A UI row for one meme type. It shows the type's name, its coefficient from the repository and an
 * optional style colour, and it fades a background image between a marked colour and its starting
 * colour.
 */
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public sealed class HighlitableMemeTypeView : MonoBehaviour
{
    [field: SerializeField] public SingleMemeType MemeType { get; private set; }

    [SerializeField] private Image highlightableImage;
    [SerializeField] private Color markedColor;
    [SerializeField] private Ease colorTransitionEase = Ease.Linear;
    [SerializeField, Min(0)] private float colorTransitionTime;
    
    [Space]
    [SerializeField] private TMP_Text typeName;
    [SerializeField] private TMP_Text typeCoef;

    private Color unmarkedColor;

    /// <summary>
    /// Fills the name and coefficient once, then follows the replacements of its own MemeType.
    /// </summary>
    [Inject]
    private void Construct(CoefsRepository coefsRepository, MemeTypesStylesConfig memeTypesStylesConfig)
    {
        typeName.text = MemeType.ToString();
        // The dictionary indexer throws if the repository holds no coefficient for MemeType.
        typeCoef.text = coefsRepository.MemeTypesCoefs[MemeType].ToString();

        // Styles are optional per type; without one, the name keeps its inspector colour.
        if (memeTypesStylesConfig.Styles.ContainsKey(MemeType))
        {
            typeName.color = memeTypesStylesConfig.Styles[MemeType].fontColor;
        }
        
        // ObserveReplace fires only when an existing key gets a new value, and the filter keeps
        // this row's own type.
        coefsRepository.MemeTypesCoefs.ObserveReplace().Where(entry => entry.Key == MemeType).Subscribe(entry => 
            typeCoef.text = entry.NewValue.ToString()
        );
    }

    private void Start()
    {
        // Read in Start, so a call to Unmark before Start would fade to the default Color rather
        // than the inspector colour.
        unmarkedColor = highlightableImage.color;
    }

    public void Mark()
    {
        highlightableImage.DOColor(markedColor, colorTransitionTime)
            .SetEase(colorTransitionEase);
    }

    public void Unmark()
    {
        highlightableImage.DOColor(unmarkedColor, colorTransitionTime)
            .SetEase(colorTransitionEase);
    }
}
