/// <summary>
/// Scores a meme grid by starting at 1 and adding, for each match any repository pattern finds, the
/// coefficient stored for that match's pattern.
/// </summary>
public class PatternCoefCounter
{
    private readonly CoefsRepository _coefsRepository;
    private readonly PatternRepository _patternRepository;

    public PatternCoefCounter(CoefsRepository coefsRepository, PatternRepository patternRepository)
    {
        _coefsRepository = coefsRepository;
        _patternRepository = patternRepository;
    }

    /// <summary>
    /// 1 plus the coefficient of every match of every pattern, as PatternCounterView counts it.
    /// </summary>
    public float CountCoefficient(IMeme[,] memes)
    {
        // Starting at 1 leaves a grid with no matches at 1; two matches worth 0.5 and 0.25 give
        // 1.75.
        var coef = 1f;
        foreach (var pattern in _patternRepository.Patterns)
        {
            foreach (var match in pattern.FindMatches(memes))
            {
                coef += _coefsRepository.PatternsCoefs[match.pattern];
            }
        }
        return coef;
    }
}
