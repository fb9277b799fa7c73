/*
 * Wraps a PostSystem board and a PatternRepository. Pattern searches run over the board's memes,
 * and placement calls are passed to the PostSystem.
 */
using System.Collections.Generic;
using Zenject;

public class Template
{
    private PostSystem _postSystem;
    private PatternRepository _patternRepository;

    public Template(PostSystem postSystem, PatternRepository repository)
    {
        _postSystem = postSystem;
        _patternRepository = repository;
    }

    /// <summary>
    /// Yields matches rather than a count, pattern by pattern in repository order. Each enumeration
    /// rescans the current board.
    /// </summary>
    public IEnumerable<PatternMatchResult> CountPatterns()
    {
        foreach (BasePatternData pattern in _patternRepository.Patterns)
        {
            foreach (var match in pattern.FindMatches(_postSystem.Memes))
            {
                yield return match;
            }
        }
    }

    public bool TrySetMemeOnPos(Meme meme, int x, int y, RotationDir rotation)
    {
        if (_postSystem.TrySetMemeInTemplate(meme, x, y, rotation))
        {
            return true;
        }
        return false;
    }
    
    public bool IsCanStackOnSlot(Meme meme, int x, int y, RotationDir rotation)
    {
        if (_postSystem.IsCanStackOnSlot(meme, x, y, rotation))
        {
            return true;
        }
        return false;
    }

    
    /// <summary>
    /// Zenject factory that creates Templates with their dependencies injected.
    /// </summary>
    public class Factory : PlaceholderFactory<Template>
    {
    }

}
