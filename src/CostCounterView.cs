/*
 * Shows the post's point cost as text and punches the cost face's rotation and scale, with bigger
 * punches for bigger costs. Construct records the face's base pose, re-shows the cost on each
 * template edit for this object's lifetime, and shows it once straight away. Each show kills the
 * previous sequence and restores the base pose before punching again, so rapid edits don't leave
 * the face rotated or scaled.
 */
using System;
using DG.Tweening;
using UniRx;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using Zenject;

public class CostCounterView : MonoBehaviour
{
    [SerializeField] private GameObject costFace;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private Vector3 rotPunch;
    [SerializeField] private Vector3 scalePunch;
    [SerializeField] private Vector3 minRotPunch;
    [SerializeField] private Vector3 minScalePunch;
    [SerializeField] private float punchDuration;
    
    [SerializeField] private float maxTimeToShowPattern;
    [SerializeField] private float minTimeToShowPattern;
    
    [SerializeField] private float pointScale;
   
    private PostSystem _postSystem;
    private Sequence _sequence;

    private Vector3 _baseScale;

    private Quaternion _baseRotation;
    [Inject]
    private void Construct(PostSystem postSystem)
    {
        // The pose is captured before the first ShowCost, because ShowCost restores to it.
        _baseRotation = costFace.transform.localRotation;
        _baseScale = costFace.transform.localScale;
        _postSystem = postSystem;
        
        _postSystem.OnEditMemeTemplate.Subscribe(_ =>
        {
            ShowCost();
        }).AddTo(this);

        
        ShowCost();
    }

    private void ShowCost()
    {
        float cost = _postSystem.CountPoint();
        
        // A cost of 3.14159 shows as 3.14p.
        costText.text = $"{Math.Round(cost, 2)}p";

        if (_sequence != null)
        {
            _sequence.Kill();
            costFace.transform.localScale = _baseScale;
            costFace.transform.localRotation = _baseRotation;
        }
        
        // With pointScale 0.1, a cost of 5 gives t = 0.5, a punch halfway between the min and max.
        // Any cost of 10 or more gets the full punch, and a negative cost clamps to the min.
        float t = Mathf.Clamp01(pointScale * cost);
        // Random.Range with ints excludes the max, so this multiplier is -1 or 1: the rotation
        // punch goes either way.
        Vector3 punchRotation = Vector3.Lerp(minRotPunch, rotPunch, t) * (UnityEngine.Random.Range(0, 2) * 2 - 1);
        Vector3 punchScale = Vector3.Lerp(minScalePunch, scalePunch, t);
        
            _sequence = DOTween.Sequence()
                .Append(costFace.transform.DOPunchRotation(punchRotation, punchDuration, 10, 1))
                .Join(costFace.transform.DOPunchScale(punchScale, punchDuration, 10, 1));
    }
}
