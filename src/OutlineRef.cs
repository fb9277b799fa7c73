/*
 * Holds a public Outline reference on a GameObject for other code to reach.
 */
using UnityEngine;

public class OutlineRef : MonoBehaviour
{
    public Outline outline;
}
