/*
 * Shows the current coefficients in text fields assigned per meme type and per pattern. It writes
 * the starting values on injection and rewrites a field each time its value is replaced in
 * CoefsRepository.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UniRx;
using Zenject;

public sealed class CoefsRepositoryViewer : SerializedMonoBehaviour
{
    private CoefsRepository _coefsRepository;
    [SerializeField] private Dictionary<SingleMemeType, TMP_Text> memeTypesCoefsOutputs = new();
    [SerializeField] private Dictionary<BasePatternData, TMP_Text> patternsCoefsOutputs = new();


    [Inject]
    private void Construct(CoefsRepository coefsRepository)
    {
        _coefsRepository = coefsRepository;

        // Every key configured here must exist in the repository, because the indexer lookup is
        // not guarded.
        foreach (var key in memeTypesCoefsOutputs.Keys)
        {
            memeTypesCoefsOutputs[key].SetText("{0}",  _coefsRepository.MemeTypesCoefs[key]);
        }

        foreach (var key in patternsCoefsOutputs.Keys)
        {
            patternsCoefsOutputs[key].SetText("{0}", _coefsRepository.PatternsCoefs[key]);
        }
        
        

        // Only replace events are observed, so keys added later are never displayed. AddTo(this)
        // ends the subscription when this object is destroyed.
        _coefsRepository.MemeTypesCoefs.ObserveReplace()
            .Subscribe(replaceEvent =>
            {
                if (memeTypesCoefsOutputs.ContainsKey(replaceEvent.Key))
                {
                    memeTypesCoefsOutputs[replaceEvent.Key].SetText("{0}",replaceEvent.NewValue);
                }
            })
            .AddTo(this);

        _coefsRepository.PatternsCoefs.ObserveReplace()
            .Subscribe(replaceEvent =>
            {
                if (patternsCoefsOutputs.ContainsKey(replaceEvent.Key))
                {
                    patternsCoefsOutputs[replaceEvent.Key].SetText("{0}",replaceEvent.NewValue);

                }
            })
            .AddTo(this);
    }
}
