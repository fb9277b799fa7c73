/*
 * Keeps the pattern data array it is given and exposes it read-only. The array reference is stored
 * as passed.
 */
using System.Collections.Generic;

public class PatternRepository
{
    private BasePatternData[] _patterns;
    public IReadOnlyCollection<BasePatternData> Patterns => _patterns;

    public PatternRepository(BasePatternData[] patternsData)
    {
        _patterns = patternsData;
    }
}
