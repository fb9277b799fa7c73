/*
 * Asset holding post-system settings: the meme list, template data, coefficients per meme type and
 * per pattern, and initial meme weights. FormatMemesWeightsInput makes the weight dictionary's
 * keys follow AllMemes through DictionaryUtils.StrictRequiredKeys.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "PostSystemConfig", menuName = "Configs/PostSystem")]
public class PostSystemConfig : SerializedScriptableObject
{
    private void FormatMemesWeightsInput()
    {
        // Null entries in AllMemes are dropped before being used as the required keys.
        DictionaryUtils.StrictRequiredKeys(InitialMemesWeights, AllMemes.Where(meme => meme != null));
    }

    [field: SerializeField] public Meme[] AllMemes { get; private set; }
    [field: SerializeField] public TemplateData[] TempData { get; private set; }

    [field: SerializeField]
    public Dictionary<SingleMemeType, float> MemeTypesCoefs { get; private set; } = new();

    [field: SerializeField]
    public Dictionary<BasePatternData, float> PatternsCoefs { get; private set; } = new();

    [field: SerializeField, Tooltip("Ключи формируются исходя из списка мемов")]
    public Dictionary<Meme, float> InitialMemesWeights { get; private set; } = new();
}
