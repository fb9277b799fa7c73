/*
 * Holds one item at a time: loading parents it under the hand target and tweens it to the target's
 * origin with zero local rotation, and unloading detaches it and returns it to the caller.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerHand : MonoBehaviour
{
    [SerializeField] private Transform handTarget;
    [SerializeField] private float handedDuration;

    private GameObject _handedItem;

    public GameObject HandedItem => _handedItem; 
    public bool IsHasItem => _handedItem != null; 

    public void LoadItemInHand(GameObject obj) 
    {
        // Setting parent keeps the world position, so the tween moves the item from where it was
        // into the hand.
        obj.transform.parent = handTarget;
        _handedItem = obj;
        
        var sequence = DOTween.Sequence();
        sequence.Append(obj.transform.DOLocalMove(Vector3.zero, handedDuration))
                .Join(obj.transform.DOLocalRotate(Vector3.zero, handedDuration));
    }

    public GameObject UnloadHandedItem() 
    {
        // Detaching keeps the item where it is in the world; the caller decides where it goes.
        _handedItem.transform.parent = null;
        var handed = _handedItem;
        _handedItem = null;
        return handed;
    }
}
