using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Phrases one author says in a row; a CameraId other than None plays it in manual mode.
/// </summary>
[CreateAssetMenu(fileName = "Monologue", menuName = "Scriptable Objects/Monologue")]
public sealed class Monologue : ScriptableObject
{
    [field: SerializeField] public string Author { get; private set; }
    [field: SerializeField] public List<string> Phrases { get; private set; } = new();
    [field: SerializeField] public List<AudioClip> BlipsPool { get; private set; } = new();
    [field: SerializeField] public MonologueCameraId CameraId { get; private set; }
}
