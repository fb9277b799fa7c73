/*
 * Scores placed memes. For each meme it sums the repository coefficients of every SingleMemeType
 * whose flag is set in the meme's MemeTypes, then multiplies that sum by the meme's Cost; a type
 * with no coefficient adds nothing.
 */
using System;
using System.Collections.Generic;

public class TemplatePointCounter
{
    /// <summary>
    /// Every SingleMemeType value, read once; each is cast to MemeTypes to test it as a flag.
    /// </summary>
    private static readonly SingleMemeType[] _types = (SingleMemeType[])Enum.GetValues(typeof(SingleMemeType));
    private readonly CoefsRepository _coefsRepository;

    public TemplatePointCounter(CoefsRepository coefsRepository)
    {
        _coefsRepository = coefsRepository;
    }

    /// <summary>
    /// Each placed meme gives its cost times the summed coefficients of its type flags.
    /// </summary>
    public float CountPoint(IEnumerable<IMeme> placedMemes)
    {
        var points = 0f;
        foreach (var meme in placedMemes)
        {
            var coef = 0f;
            foreach (var type in _types)
            {
                if ((meme.MemeTypes & (MemeTypes)type) != 0 && _coefsRepository.MemeTypesCoefs.TryGetValue(type, out var typeCoef))
                {
                    coef += typeCoef;
                }
            }
            // For example, Cost 10 with two set types whose coefficients are 1 and 0.5 gives 15. A
            // meme with no matching type adds 0.
            points += meme.Cost * coef;
        }
        return points;
    }
}
