/*
 * Asset of player movement settings read by PlayerController: walk, run and crouch speeds,
 * acceleration, jump, gravity, knockback and drag, and crouch size and timing.
 */
using UnityEngine;

[CreateAssetMenu(fileName =("PlayerConfig"), menuName =("Configs/PlayerConfig"))]
public class PlayerConfig : ScriptableObject
{
    public float punchMultiplier = 10f;
    public float mass = 1f;
    public float damping = 0.1f;
    /// <summary>
    /// Subtracted from _yAspect every frame the player is airborne.
    /// </summary>
    public float gravity = 9.8f;
    public float speed = 5f;
    public float runSpeed = 7f;
    public float sitSpeed = 2f;
    public float acceleration = 10f;
    public float breakPunch = 10f;
    public float jumpVelocity = 10f;
    /// <summary>
    /// Crouch transition time in seconds; the size changes at a rate that covers the full distance
    /// in this time.
    /// </summary>
    public float sitLenght = 0.2f;
    public float sitHeight = 1f;
    public float sitCenter = -0.5f;

}
