/*
 * A store item tied to one meme type and an amount to add to that type's coefficient. Its
 * description appends the current coefficient and that value plus CoefficientAdd, both rounded to
 * two places. For example, 1.25 with an add of 0.5 shows "1.25 -> 1.75".
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "MemeTypeCoefficientItem", menuName = "Scriptable Objects/Store/MemeTypeCoefficientItem")]
public sealed class MemeTypeCoefficientEffectItemData : OverridableItemData<CoefsRepository>
{
    [field: SerializeField] public SingleMemeType MemeType { get; private set; }
    [field: SerializeField] public float CoefficientAdd { get; private set; }

    public override string GetDescription(CoefsRepository coefs)
    {
        var current = coefs.MemeTypesCoefs[MemeType];
        return $"{Description}\n{MemeType}: {Math.Round(current, 2)} -> {Math.Round(current + CoefficientAdd, 2)}";
    }
}
