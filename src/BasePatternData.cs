/*
 * Searches a 2D grid of memes, where a null cell means empty, for a pattern by sliding a mask over
 * it. Subclasses build the mask from the board size and may replace the per-offset test.
 * FindMatches asks for the mask once, tries every offset where it fits, and yields a result
 * holding the mask cells that actually contain a meme. CountPatterns just runs FindMatches to the
 * end, so both share the same checks.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class BasePatternData : SerializedScriptableObject
{
    [field: SerializeField]
    public string PatternName { get; private set; }
    
    [field: SerializeField]
    public string PatternDescription { get; private set; }

    /// <summary>
    /// Takes the board size so the mask can scale with it. The mask's first dimension runs along
    /// the board's x, and it must contain at least one true cell.
    /// </summary>
    protected abstract bool[,] GetPatternMask(int boardWidth, int boardHeight);

    public virtual int CountPatterns(IMeme[,] memes)
    {
        var result = 0;

        foreach (var match in FindMatches(memes))
        {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Default test: every true mask cell must hold a meme. The caller only passes offsets where
    /// the mask fits, so the indices stay in range.
    /// </summary>
    protected virtual bool MatchesAt(IMeme[,] memes, bool[,] mask, int startX, int startY)
    {
        for (var x = 0; x < mask.GetLength(0); x++)
        {
            for (var y = 0; y < mask.GetLength(1); y++)
            {
                if (mask[x, y] && memes[startX + x, startY + y] == null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public IEnumerable<PatternMatchResult> FindMatches(IMeme[,] memes)
    {
        var boardWidth = memes.GetLength(0);
        var boardHeight = memes.GetLength(1);
        // An empty board yields nothing before the mask is even requested.
        if (boardWidth == 0 || boardHeight == 0)
        {
            yield break;
        }

        var sourceMask = GetPatternMask(boardWidth, boardHeight);
        var patternWidth = sourceMask.GetLength(0);
        var patternHeight = sourceMask.GetLength(1);
        // FindMatches is an iterator, so this exception surfaces on the first MoveNext, not when
        // FindMatches is called.
        if (patternWidth == 0 || patternHeight == 0 || !TryGetFirstOccupiedCell(sourceMask, out _, out _))
        {
            throw new System.InvalidOperationException($"{GetType().Name} must contain at least one occupied cell.");
        }

        if (patternWidth > boardWidth || patternHeight > boardHeight)
        {
            yield break;
        }

        // Tries (W-w+1)*(H-h+1) offsets. A 2x2 mask on a 4x2 board gives xStart 0..2 and yStart 0,
        // which is three tries.
        for (var xStart = 0; xStart <= boardWidth - patternWidth; xStart++)
        {
            for (var yStart = 0; yStart <= boardHeight - patternHeight; yStart++)
            {
                if (!MatchesAt(memes, sourceMask, xStart, yStart))
                {
                    continue;
                }

                // Each match gets a fresh mask. It differs from sourceMask when an override
                // accepts offsets that leave some mask cells empty.
                var matchedMask = new bool[patternWidth, patternHeight];
                for (var x = 0; x < patternWidth; x++)
                {
                    for (var y = 0; y < patternHeight; y++)
                    {
                        matchedMask[x, y] = sourceMask[x, y] && memes[xStart + x, yStart + y] != null;
                    }
                }
                Debug.Log("Есть матч, паттерн: " + PatternName);
                yield return new PatternMatchResult
                {
                    pattern = this,
                    patternMask = matchedMask,
                    description = PatternDescription,
                    xStart = xStart,
                    yStart = yStart
                };
            }
        }
    }

    /// <summary>
    /// Only the bool result is used here. The scan goes column by column.
    /// </summary>
    private bool TryGetFirstOccupiedCell(bool[,] mask, out int firstX, out int firstY)
    {
        for (var x = 0; x < mask.GetLength(0); x++)
        {
            for (var y = 0; y < mask.GetLength(1); y++)
            {
                if (!mask[x, y])
                {
                    continue;
                }

                firstX = x;
                firstY = y;
                return true;
            }
        }

        firstX = -1;
        firstY = -1;
        return false;
    }
}
