using UnityEngine;

/// <summary>
/// Bit flags, so one value may combine several types, such as Old | Gachi = 9.
/// </summary>
[System.Flags]
public enum MemeTypes
{
    Old = 1 << 0,      // 00000001b
    New = 1 << 1,      // 00000010b
    Brainrot = 1 << 2, // 00000100b
    Gachi = 1 << 3     // 00001000b
}
