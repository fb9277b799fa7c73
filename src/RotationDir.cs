/*
 * Four directions numbered clockwise from Up = 0 through Left = 3.
 */
using UnityEngine;

public enum RotationDir
{
    Up = 0,
    Right = 1,
    Down = 2,
    Left = 3
}
