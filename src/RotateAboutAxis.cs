/*
 * Spins the object forever in local space at linear speed, adding axis times 360 degrees every
 * duration seconds.
 */
using DG.Tweening;
using UnityEngine;

public class RotateAboutAxis : MonoBehaviour {
    [SerializeField] private float duration;
    [SerializeField] private Vector3 axis;

    private void Start() {
        transform.DOLocalRotate(axis * 360, duration, RotateMode.Fast).SetRelative().SetLoops(-1).SetEase(Ease.Linear);
    }
}
