/*
 * Three sizes numbered Small 0, Medium 1 and Large 2, so any saved integers depend on this order.
 */
using UnityEngine;

[System.Serializable]
public enum TemplateType
{
    Small = 0,
    Medium = 1,
    Large = 2
}
