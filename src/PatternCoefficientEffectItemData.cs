using System;
using UnityEngine;

[CreateAssetMenu(fileName = "PatternCoefficientItem", menuName = "Scriptable Objects/Store/PatternCoefficientItem")]
public sealed class PatternCoefficientEffectItemData : OverridableItemData<CoefsRepository>
{
    [field: SerializeField] public BasePatternData PatternType { get; private set; }
    /// <summary>
    /// Multiplies the pattern's coefficient by CoefficientModifier instead of adding it.
    /// </summary>
    [field: SerializeField] public bool IsExponential { get; private set; }
    [field: SerializeField] public float CoefficientModifier { get; private set; }

    public override string GetDescription(CoefsRepository coefs)
    {
        // A pattern with no coefficient entry cannot be upgraded, so only the text is shown.
        if (!coefs.PatternsCoefs.TryGetValue(PatternType, out var current))
        {
            return Description;
        }

        var after = IsExponential ? current * CoefficientModifier : current + CoefficientModifier;
        return $"{Description}\n{PatternType.PatternName}: {Math.Round(current, 2)} -> {Math.Round(after, 2)}";
    }
}
