/*
 * Asset of camera tuning values: look sensitivity, pitch limits in degrees, walk tilt speed and
 * strength, and a punch curve with its force.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="CamConfig", menuName ="Configs/CamConfig")]
public class CamConfig : ScriptableObject
{
    public AnimationCurve punch;
    public float punchForce;
    public float sensivity = 0.1f;
    public float maxX = 80f;
    public float minX = -80f;

    public float walkRotateSpeed = 10f;
    public float walkRotateStrength = 3f;
}
