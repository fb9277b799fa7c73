/*
 * Asset that holds alternative monologues; MonologuesSystem queues one picked at random, or none
 * if the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MonologueVariations", menuName = "Scriptable Objects/MonologueVariations")]
public sealed class MonologueVariations : ScriptableObject
{
    [field: SerializeField]
    public List<Monologue> Monologues { get; private set; } = new List<Monologue>();
}
