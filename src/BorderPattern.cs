/*
 * Matches when every meme on the board sits in its interior and the outer ring is empty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BorderPatternA", menuName = "Scriptable Objects/Patterns/BorderPatternA")]
public sealed class BorderPattern : BasePatternData
{
    protected override bool[,] GetPatternMask(int boardWidth, int boardHeight)
    {
        // The mask is the size of the board, so the base class tries only offset (0,0).
        var mask = new bool[boardWidth, boardHeight];
        if (boardWidth < 3 || boardHeight < 3)
        {
            // Below 3x3 there are no inner cells: the 3x3 mask does not fit the board, so no matches.
            return new bool[3, 3] { { false, false, false }, { false, true, false }, { false, false, false } };
        }

        for (var x = 1; x < boardWidth - 1; x++)
        {
            for (var y = 1; y < boardHeight - 1; y++)
            {
                mask[x, y] = true;
            }
        }

        return mask;
    }

    /// <summary>
    /// The test is reversed: it fails on any meme in a false cell. True interior cells may stay
    /// empty, and the base class then marks only the occupied ones in the result.
    /// </summary>
    protected override bool MatchesAt(IMeme[,] memes, bool[,] mask, int startX, int startY)
    {
        for (var x = 0; x < mask.GetLength(0); x++)
        {
            for (var y = 0; y < mask.GetLength(1); y++)
            {
                if (memes[startX + x, startY + y] != null && !mask[x, y])
                {
                    return false;
                }
            }
        }

        return true;
    }
}
