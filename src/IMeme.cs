/*
 * A read-only meme description: a boolean pattern grid, a Center coordinate, a prefab, name and
 * description text, MemeTypes flags and a cost.
 */
using UnityEngine;

public interface IMeme
{
    public bool[,] Pattern { get; }
    public Vector2Int Center { get; }
    public GameObject Prefab { get; }
    public string MemeName { get; }
    public string MemeDescription { get; }
    public MemeTypes MemeTypes { get; }
    public float Cost { get; }

}
