/*
 * Matches a full main diagonal, as long as the board's shorter side, whose memes all hold at least
 * one MemeTypes flag in common.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DiagonalPatternA", menuName = "Scriptable Objects/Patterns/DiagonalPatternA")]
public sealed class DiagonalPatternL : BasePatternData
{
    /// <summary>
    /// Square mask of the shorter side with the main diagonal, so it slides along the longer side;
    /// on a 4x2 board (0,0)-(1,1), (1,0)-(2,1) and (2,0)-(3,1).
    /// </summary>
    protected override bool[,] GetPatternMask(int boardWidth, int boardHeight)
    {
        var patternLength = Mathf.Min(boardWidth, boardHeight);
        var mask = new bool[patternLength, patternLength];
        for (var index = 0; index < patternLength; index++)
        {
            mask[index, index] = true;
        }

        return mask;
    }

    protected override bool MatchesAt(IMeme[,] memes, bool[,] mask, int startX, int startY)
    {
        // The set starts at zero, but the first occupied cell replaces it rather than intersecting
        // it, so the zero start never fails a match on its own.
        var sharedMemeTypes = (MemeTypes)0;
        var hasOccupiedCell = false;

        for (var x = 0; x < mask.GetLength(0); x++)
        {
            for (var y = 0; y < mask.GetLength(1); y++)
            {
                if (!mask[x, y])
                {
                    continue;
                }

                var meme = memes[startX + x, startY + y];
                // An empty diagonal cell rejects the offset at once, before any type check.
                if (meme == null)
                {
                    return false;
                }

                sharedMemeTypes = hasOccupiedCell
                    ? sharedMemeTypes & meme.MemeTypes
                    : meme.MemeTypes;
                hasOccupiedCell = true;

                // The loop stops once the intersection is empty, because AND can only clear more
                // flags.
                if (sharedMemeTypes == 0)
                {
                    return false;
                }
            }
        }

        return hasOccupiedCell;
    }
}
