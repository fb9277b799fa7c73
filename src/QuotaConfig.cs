/*
 * Asset with quota settings: a quota per stage in StageToQuota, and the multiplier applied to the
 * previous quota for each stage past the end of that list.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "QuotaConfig", menuName = "Configs/QuotaConfig")]
public sealed class QuotaConfig : SerializedScriptableObject
{
    [field: SerializeField, Min(0)] public float QuotaStart { get; private set; } = 2;
    [field: SerializeField]
    public List<float> StageToQuota { get; private set; }
    [field: SerializeField, Min(1)] public float FallbackQuotaStagesMultiplier { get; private set; } = 2;
}
