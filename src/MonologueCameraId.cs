/*
 * Camera ids with None as zero, so an unset field reads as None.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public enum MonologueCameraId
{
    None = 0,
    Trollface = 1,
}
