/*
 * Links one grid cell (x, y) of a TemplateView to a scene slot. It passes meme placement to the
 * template view and parents placed objects under itself. It also plays a timed visual effect
 * whenever a drawn pattern covers the cell.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.VFX;
using Zenject;

public class SlotData : MonoBehaviour
{
    [SerializeField] private Assets.Project.Scripts.PostSystem._3DVersion.TemplateView _templateView;
    [SerializeField] private int x;
    [SerializeField] private int y;
    [SerializeField] private VisualEffect vfx;
    [SerializeField] private Vector3 baseAngleOffset;

    private GameObject _memeInSlot;
    private Coroutine _coroutine;
    private static readonly int LifeTime = Shader.PropertyToID("Lifetime");

    public Assets.Project.Scripts.PostSystem._3DVersion.TemplateView TemplateView => _templateView;

    public void Start()
    {
        // Converts the slot to pattern-local coordinates and checks the bounds before reading the
        // mask. Slot (3,2) with a pattern at (2,1) reads mask[1,1].
        _templateView.OnDrawPattern
            .Where(data => (x - data.x >= 0 && y - data.y >= 0) &&
                           x - data.x < data.mask.GetLength(0) &&
                           y - data.y < data.mask.GetLength(1) &&
                           data.mask[x - data.x, y - data.y])
            .Select(data => data.showDuration)
            .Subscribe(ShowPatternOnSlot)
            .AddTo(this);
    }

    public void SetObjAsParent(DraggedMeme child, float zAxis, RotationDir rotationDir)
    {
        child.transform.parent = transform;
        // Applies the base angle plus zAxis, then turns a further -90 degrees about z for each
        // unit of the RotationDir value.
        child.SetRotation(Quaternion.Euler(baseAngleOffset + new Vector3(0,0,zAxis)) *
                          Quaternion.Euler(0, 0, (int)rotationDir * -90));
    }

    public void ShowPatternOnSlot(float duration)
    {
        // Stopping the running coroutine lets a new pattern restart the timer. Otherwise the
        // earlier coroutine's Stop would cut the new effect short.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        _coroutine = StartCoroutine(WaitPatternOnSlot(duration));
    }

    private IEnumerator WaitPatternOnSlot(float duration)
    {
        vfx.SetFloat(LifeTime, duration);
        vfx.Play();
        yield return new WaitForSeconds(duration);
        vfx.Stop();
        _coroutine = null;
    }

    public bool TryLoadMeme(Meme meme, GameObject memeObj, RotationDir rotation)
    {
        // The meme object is reparented and snapped to the slot only after the template view
        // accepts it.
        if (!_templateView.TrySetMemeOnPos(meme, x, y,rotation))
        {
            return false;
        }
        
        else
        {
            memeObj.transform.parent = transform;
            memeObj.transform.localPosition = Vector3.zero;
            _memeInSlot = memeObj;
            return true;
        }
    }

    public bool CheckToLoadMeme(Meme meme,RotationDir rotation)
    {
        if (!_templateView.IsCanBeSetOnPos(meme, x, y, rotation)) return false;
        return true;
    }
}
