/*
 * Matches a board whose memes fill exactly the four corners and every interior cell, with the rest
 * of the border empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BorderPatternB", menuName = "Scriptable Objects/Patterns/BorderPatternB")]
public sealed class BorderPatternCorners : BasePatternData
{
    protected override bool[,] GetPatternMask(int boardWidth, int boardHeight)
    {
        var mask = new bool[boardWidth, boardHeight];
        // On boards smaller than 3 on either side, only (0,0) is set. A 2x2 board therefore
        // matches only when (0,0) alone holds a meme.
        if (boardWidth < 3 || boardHeight < 3)
        {
            if (boardWidth > 0 && boardHeight > 0)
            {
                mask[0, 0] = true;
            }

            return mask;
        }

        for (var x = 1; x < boardWidth - 1; x++)
        {
            for (var y = 1; y < boardHeight - 1; y++)
            {
                mask[x, y] = true;
            }
        }

        mask[0, 0] = true;
        mask[boardWidth - 1, 0] = true;
        mask[0, boardHeight - 1] = true;
        mask[boardWidth - 1, boardHeight - 1] = true;

        return mask;
    }

    /// <summary>
    /// Exact test: every mask cell must be filled and every other cell must be empty. Because the
    /// mask is the size of the board, only offset (0,0) is tried.
    /// </summary>
    protected override bool MatchesAt(IMeme[,] memes, bool[,] mask, int startX, int startY)
    {
        for (var x = 0; x < mask.GetLength(0); x++)
        {
            for (var y = 0; y < mask.GetLength(1); y++)
            {
                var meme = memes[startX + x, startY + y];
                if (mask[x, y])
                {
                    if (meme == null)
                    {
                        return false;
                    }
                }
                else if (meme != null)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
