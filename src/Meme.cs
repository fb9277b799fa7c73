/*
 * An asset describing one meme: its shape as a bool grid around a Center cell, the prefab to drag
 * and the one shown in a slot, name, description, type flags and cost.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "Meme", menuName = "Scriptable Objects/Meme")]
public class Meme : SerializedScriptableObject, IMeme
{
    /// <summary>
    /// Defaults to one filled cell. A two-dimensional array is serialized through Odin's
    /// SerializedScriptableObject; PostSystem reads the first index as x and the second as y.
    /// </summary>
    [field: SerializeField] public bool[,] Pattern { get; private set; } = { { true } };
    /// <summary>
    /// The pattern cell laid on the target slot; PostSystem turns the other cells around it.
    /// </summary>
    [field: SerializeField] public Vector2Int Center { get; private set; }
    /// <summary>
    /// Dragged onto the grid (carries a DraggedMeme); ViewPrefab is shown in the slot.
    /// </summary>
    [field: SerializeField] public GameObject Prefab { get; private set; }
    [field: SerializeField] public GameObject ViewPrefab { get; private set; }
    [field: SerializeField] public string MemeName { get; private set; }
    [field: SerializeField] public string MemeDescription { get; private set; }
    [field: SerializeField] public MemeTypes MemeTypes { get; private set; }
    [field: SerializeField] public float Cost { get; private set; }
}
