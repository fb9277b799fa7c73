/*
 * Keeps live coefficients per meme type and per pattern. They are seeded from injected
 * dictionaries and change each time the store reports a purchase of a coefficient item. Views read
 * the read-only reactive dictionaries and watch their replace events.
 */
using System;
using System.Collections.Generic;
using UniRx;

public sealed class CoefsRepository : IDisposable
{
    private readonly ReactiveDictionary<SingleMemeType, float> _memeTypesCoefs = new();
    public IReadOnlyReactiveDictionary<SingleMemeType, float> MemeTypesCoefs => _memeTypesCoefs;

    public IReadOnlyReactiveDictionary<BasePatternData, float> PatternsCoefs => _patternsCoefs;
    private readonly ReactiveDictionary<BasePatternData, float> _patternsCoefs = new();

    private readonly CompositeDisposable _disposable = new();


    [Zenject.Inject]
    public CoefsRepository(Dictionary<SingleMemeType, float> initialMemeTypesCoefs, Dictionary<BasePatternData, float> initialPatternsCoefs,Store store)
    {
        // Replaces the dictionaries created by the field initialisers with new ones seeded from
        // the injected dictionaries.
        _memeTypesCoefs = new ReactiveDictionary<SingleMemeType, float>(initialMemeTypesCoefs);
        _patternsCoefs = new ReactiveDictionary<BasePatternData, float>(initialPatternsCoefs);
        // Only meme-type keys go through EnsureRequiredKeys. The pattern updates below read the
        // existing value, so every pattern sold in the store needs a key in initialPatternsCoefs.
        DictionaryUtils.EnsureRequiredKeys(_memeTypesCoefs, (SingleMemeType[])Enum.GetValues(typeof(SingleMemeType)));

        
        
        StoreSubscribe(store);
    }
    
    private void StoreSubscribe(Store store)
    {
        store.OnItemBuy
            .Subscribe((itemData) =>
            {
                switch (itemData)
                {
                    case MemeTypeCoefficientEffectItemData memeTypeCoefEffectData:
                        // Writing to an existing key raises a replace event, which
                        // CoefsRepositoryViewer turns into new text.
                        _memeTypesCoefs[memeTypeCoefEffectData.MemeType] += memeTypeCoefEffectData.CoefficientAdd;
                        break;

                    case PatternCoefficientEffectItemData patternCoefData:
                        // With a value of 2 and a modifier of 1.5, the exponential path gives 3
                        // and the additive path gives 3.5. Other item types are ignored.
                        if (patternCoefData.IsExponential)
                        {
                            _patternsCoefs[patternCoefData.PatternType] *= patternCoefData.CoefficientModifier;
                        }
                        else
                        {
                            _patternsCoefs[patternCoefData.PatternType] += patternCoefData.CoefficientModifier;
                        }
                        break;
                }
            })
            .AddTo(_disposable);
    }

    public void Dispose()
    {
        _disposable.Dispose();
    }
}
