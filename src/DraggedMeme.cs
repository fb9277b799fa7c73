/*
 * Drives a dragged meme preview. It glides to a point slightly above a target and turns to a local
 * rotation. It swaps its renderer's materials between a success set, a failure set and its own
 * original set. Each move or turn kills the previous tween of the same kind, so repeated calls
 * retarget rather than fight.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class DraggedMeme : MonoBehaviour
{
    [SerializeField] private List<Material> _succesMaterials;
    [SerializeField] private List<Material> _failureMaterials;
    [SerializeField] private float distanceToUpInStack = 0.01f;
    [SerializeField] private float timeToSetPos = 0.1f;
    
    private List<Material> _baseMaterials;

    private Renderer _renderer;

    private bool _isInit;

    private Tween _posTween;
    private Tween _rotTween;
    
    public void SetPosition(Transform target) 
    {
        if (_posTween != null)
        {
            _posTween.Kill();
        }

        // With the default distanceToUpInStack, the preview rests 0.01 units above the target's
        // position.
        _posTween = transform.DOMove(target.position + Vector3.up * distanceToUpInStack, timeToSetPos);
    }
    
    public void SetRotation(Quaternion rotation) 
    {
        if (_rotTween != null)
        {
            _rotTween.Kill();
        }

        _rotTween = transform.DOLocalRotateQuaternion(rotation, timeToSetPos);
    }

    public void SetSucces()
    {
        Init();
        _renderer.SetMaterials(_succesMaterials);
    }
    
    public void SetFilure()
    {
        Init();
        _renderer.SetMaterials(_failureMaterials);
    }

    public void SetBase()
    {
        Init();
        _renderer.SetMaterials(_baseMaterials);
    }

    /// <summary>
    /// Caches the renderer and its original materials on the first material call, before any swap
    /// replaces them, so SetBase can return to them. Later calls do nothing.
    /// </summary>
    private void Init()
    {
        if (!_isInit)
        {
            _isInit = true;
            
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }

            if (_baseMaterials == null)
            {
                _baseMaterials = _renderer.materials.ToList();
            }
        }
    }
}
