/*
 * Lets a scene object react to a click by raising its onClick UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
public class PcButton : MonoBehaviour, IClickHandler
{
    public UnityEvent onClick = new UnityEvent();
    public void OnClick()
    {
        onClick?.Invoke();
    }
}
