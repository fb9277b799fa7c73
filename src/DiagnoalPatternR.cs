/*
 * Matches a full anti-diagonal whose memes all share at least one MemeTypes flag. The mask is a
 * square with the length of the board's shorter side.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DiagonalPatternB", menuName = "Scriptable Objects/Patterns/DiagonalPatternB")]
public sealed class DiagnoalPatternR : BasePatternData
{
    protected override bool[,] GetPatternMask(int boardWidth, int boardHeight)
    {
        var patternLength = Mathf.Min(boardWidth, boardHeight);
        var mask = new bool[patternLength, patternLength];
        // On a 3x3 board the set cells are (0,2), (1,1) and (2,0).
        for (var index = 0; index < patternLength; index++)
        {
            mask[index, patternLength - index - 1] = true; // Правая диагональ
        }

        return mask;
    }

    protected override bool MatchesAt(IMeme[,] memes, bool[,] mask, int startX, int startY)
    {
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
                if (meme == null)
                {
                    return false;
                }

                // The first occupied cell seeds the shared set and each later cell intersects it.
                // Types A|B, B|C and B leave B, so they pass. Adding a cell of type A would leave
                // 0 and fail at once.
                sharedMemeTypes = hasOccupiedCell
                    ? sharedMemeTypes & meme.MemeTypes
                    : meme.MemeTypes;
                hasOccupiedCell = true;

                if (sharedMemeTypes == 0)
                {
                    return false;
                }
            }
        }

        // Returns false when the mask has no true cell.
        return hasOccupiedCell;
    }
}
