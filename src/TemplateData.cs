using Assets.Project.Scripts.PostSystem._3DVersion;
using UnityEngine;

/// <summary>
/// A negative price is paid to the player when the template is chosen.
/// </summary>
[CreateAssetMenu(fileName = "TemplateData", menuName = "Configs/TemplateData")]
public class TemplateData : ScriptableObject
{
    public TemplateType templateType;
    public Vector2Int size;
    public float price;
    public TemplateView templateViewPrefab;
}
