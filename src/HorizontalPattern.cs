/*
 * Matches a full board row whose memes all share at least one MemeTypes flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HorizontalPattern", menuName = "Scriptable Objects/Patterns/HorizontalPattern")]
public class HorizontalPattern : BasePatternData
{
    protected override bool[,] GetPatternMask(int boardWidth, int boardHeight)
    {
        // The mask spans the whole width and one row, so the base class tries only xStart 0, with
        // one offset per row. A 5x3 board tests three rows.
        var mask = new bool[boardWidth, 1];
        for (var index = 0; index < boardWidth; index++)
        {
            mask[index, 0] = true;
        }

        return mask;
    }

    /// <summary>
    /// Uses the same shared-flag test as the diagonal patterns. The class is not sealed, so this
    /// method can be overridden again.
    /// </summary>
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

        return hasOccupiedCell;
    }
}
