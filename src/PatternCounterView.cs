/*
 * Counts a template's pattern matches one by one, faster as they go. Each match draws the pattern,
 * adds its coefficient to a multiplier that starts at 1, plays a counting sound, punches the
 * coefficient text, wiggles the camera and then waits. Afterwards it plays a final sound if
 * anything matched and restores the text's base pose, which Construct records. ClearCoefText
 * resets the display to 1X.
 */
using System.Collections.Generic;
using Assets.Project.Scripts.PostSystem._3DVersion;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class PatternCounterView : MonoBehaviour
{
    [SerializeField] private CamWiggler wiggler; 
    [SerializeField] private TMP_Text coefText;
    [SerializeField] private Vector3 rotPunch;
    [SerializeField] private Vector3 scalePunch;
    [SerializeField] private Vector3 minRotPunch;
    [SerializeField] private Vector3 minScalePunch;
    
    [SerializeField] private float maxTimeToShowPattern;
    [SerializeField] private float minTimeToShowPattern;
    [SerializeField] private int countToMaxSpeed;
    
    [SerializeField] private List<AudioClip> patternsCountsSounds;
    [SerializeField] private AudioClip finalCountSound;
    
    private AudioSource _audioSource;
    
    private CoefsRepository _coefsRepository;

    private Vector3 _baseScale;
    private Quaternion _baseRotation;
    
    [Inject]
    private void Construct(CoefsRepository coefsRepository)
    {
        _coefsRepository = coefsRepository;
        _baseRotation = coefText.transform.localRotation;
        _baseScale = coefText.transform.localScale;
    }
    
    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public async UniTask CountPatterns(TemplateView template, System.Threading.CancellationToken token)
    {
        float counter = 1;
        int intCounter = 0;
        
        Sequence seq = null;
        
        foreach (var match in template.GetPatternMatch())
        {
            // With countToMaxSpeed 4, the third match (intCounter 2) gets t = 0.5, so its time is
            // halfway between maxTimeToShowPattern and minTimeToShowPattern. From the fifth match
            // on, it uses the min.
            float t = Mathf.Clamp01((float)intCounter / countToMaxSpeed);
            float currTime = Mathf.Lerp(maxTimeToShowPattern, minTimeToShowPattern, t);
            
            template.DrawPattern(match.xStart, match.yStart, match.patternMask, currTime);
            
            // Coefficients add up: matches worth 0.5 and 1 end at 2.5X.
            counter += _coefsRepository.PatternsCoefs[match.pattern];
                
            // The clip follows the match count and stays on the last clip once the list runs out;
            // with 3 clips, every match from the third on plays index 2.
            _audioSource.PlayOneShot(patternsCountsSounds[Mathf.Min(patternsCountsSounds.Count - 1, intCounter)]);
                
            if (seq != null)
            {
                seq.Kill();
            }

            // Integer Random.Range excludes the max, so this yields -1 or 1: the rotation punch goes
            // either way.
            Vector3 punchRotation = Vector3.Lerp(minRotPunch, rotPunch, t) * (UnityEngine.Random.Range(0, 2) * 2 - 1);
            Vector3 punchScale = Vector3.Lerp(minScalePunch, scalePunch, t);
        
            seq = DOTween.Sequence()
                .Append(coefText.transform.DOPunchRotation(punchRotation, currTime, 10, 1))
                .Join(coefText.transform.DOPunchScale(punchScale, currTime, 10, 1));
                
                coefText.text = $"{System.Math.Round(counter, 2)}X";
                
                wiggler.Wiggle(currTime, t);
                
                // The wait lasts as long as the punch and ignores nothing of timeScale. Cancelling
                // the token throws OperationCanceledException, which skips the final sound and the
                // pose reset.
                await UniTask.WaitForSeconds(currTime, false, cancellationToken: token);
                    
                intCounter += 1;
        }


        if (intCounter > 0)
        {
            _audioSource.PlayOneShot(finalCountSound);
        }
        
        // Killing leaves the punch mid-way, so the base pose is restored by hand.
        if (seq != null) {seq.Kill();}
        coefText.transform.localRotation = _baseRotation;
        coefText.transform.localScale = _baseScale;
    }

    public void ClearCoefText() => coefText.text = "1X";
}
