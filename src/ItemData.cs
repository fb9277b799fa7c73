using UnityEngine;

/// <summary>
/// A store item; what buying it does is decided by its subclass.
/// </summary>
public abstract class ItemData : ScriptableObject
{
    [field: SerializeField] public string Title { get; private set; }
    [field: SerializeField] public string Description { get; private set; }
    [field: SerializeField, Min(0)] public float Price { get; private set; }
    [field: SerializeField] public GameObject VisualPrefab { get; private set; }
}
