/*
 * Spawns a template view and plays a door and flight animation, then returns the instance once the
 * animation ends.
 */
using Assets.Project.Scripts.PostSystem._3DVersion;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class TemplateCreator : MonoBehaviour
{
    [SerializeField] private float timeToSetBack = 0.1f;
    [SerializeField] private float timeToSetUp = 0.4f;
    [SerializeField] private float timeToTransformTemp = 1f;
    [SerializeField] private float timeToTempOnTarget = 1f;

    [SerializeField] private Transform spawn;
    [SerializeField] private Transform target;

    [SerializeField] private Transform animatedDoor;

    [SerializeField] private Vector3 backPos;
    [SerializeField] private Vector3 upPos;
    [SerializeField] private Vector3 basePos;

    public async UniTask<TemplateView> CreateTemplate(TemplateView templatePrefab, Transform targetPos)
    {
        var temp = Instantiate(templatePrefab, spawn.position, spawn.rotation);
            

        // Built as separate sequences so they can be joined into seq, which then controls their
        // playback.
        var appear = DOTween.Sequence()
            .Append(temp.transform.DOMove(targetPos.position, timeToTempOnTarget))
            .Join(temp.transform.DORotateQuaternion(targetPos.rotation, timeToTempOnTarget));

        var anim = DOTween.Sequence()
            .Append(animatedDoor.DOLocalMove(backPos, timeToSetUp).SetEase(Ease.Linear))
            .Append(animatedDoor.DOLocalMove(basePos, timeToSetBack).SetEase(Ease.Linear));

        // The door moves back, then up, which takes 0.5 s with the defaults. The move to target,
        // appear and anim then start together, because Join aligns with the last appended tween.
        // The whole sequence runs 1.5 s.
        var seq = DOTween.Sequence()
            .Append(animatedDoor.DOLocalMove(backPos, timeToSetBack).SetEase(Ease.Linear))
            .Append(animatedDoor.DOLocalMove(upPos, timeToSetUp).SetEase(Ease.Linear))
            .Append(temp.transform.DOMove(target.position, timeToTransformTemp))
            .Join(appear)
            .Join(anim);

        // The await ends only when seq completes, that is, after every joined tween has finished.
        await seq.AsyncWaitForCompletion().AsUniTask();
        return temp;
    }
}
