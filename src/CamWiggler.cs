/*
 * Shakes a target transform with a DOTween position punch around the local position it records in
 * Start. Each Wiggle kills a running punch and snaps the target back first, so punches don't add
 * up.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CamWiggler : MonoBehaviour
{
    [SerializeField] private Transform target;

    [SerializeField] private Vector3 minPosPunch;
    [SerializeField] private Vector3 maxPosPunch;

    private Vector3 _basePos;

    private Tween _tween; 
    private void Start()
    {
        _basePos = target.localPosition;
    }

    public void Wiggle(float duration, float t = 1f)
    {
        if (_tween != null)
        {
            _tween.Kill();
            target.localPosition = _basePos;
        }

        Vector3 randVec = UnityEngine.Random.insideUnitSphere;
        // t blends the min and max punch per axis. Each axis is then scaled by a random point in
        // the unit sphere, so every component lands between minus and plus that axis's punch.
        Vector3 punch = Vector3.Lerp(minPosPunch, maxPosPunch, t);
        Vector3 punchFinaly = new Vector3(punch.x * randVec.x, punch.y * randVec.y, punch.z * randVec.z); 
        
        _tween = target.DOPunchPosition(punchFinaly, duration, 10, 1).SetEase(Ease.Linear);
    }
}
