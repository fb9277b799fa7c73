using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class PatternTests
{
    /// <summary>
    /// Rows split by '|', row index is y: '.' empty, 'O' Old, 'N' New, 'B' Old | New.
    /// </summary>
    private static IMeme[,] Board(string rows)
    {
        var lines = rows.Split('|');
        var board = new IMeme[lines[0].Length, lines.Length];
        for (var y = 0; y < lines.Length; y++)
            for (var x = 0; x < lines[y].Length; x++)
                if (lines[y][x] != '.')
                    board[x, y] = ScriptableObject.CreateInstance<Meme>().Set(nameof(Meme.MemeTypes),
                        lines[y][x] == 'O' ? MemeTypes.Old : lines[y][x] == 'N' ? MemeTypes.New : MemeTypes.Old | MemeTypes.New);
        return board;
    }

    private static BasePatternData New(Type type) => (BasePatternData)ScriptableObject.CreateInstance(type);

    [Fact]
    public void DiagonalLSlidesAlongTheLongerSide()
    {
        var match = Assert.Single(New(typeof(DiagonalPatternL)).FindMatches(Board("..O.|...O")));
        Assert.Equal((2, 0), (match.xStart, match.yStart));
    }

    [Theory]
    // 2x2 boards: every pattern counts without throwing; the border needs at least 3x3.
    [InlineData(typeof(BorderPattern), "..|..", 0)]
    [InlineData(typeof(BorderPattern), "OO|OO", 0)]
    [InlineData(typeof(BorderPatternCorners), "OO|OO", 0)]
    [InlineData(typeof(HorizontalPattern), "OO|OO", 2)]
    [InlineData(typeof(DiagonalPatternL), "OO|OO", 1)]
    [InlineData(typeof(DiagnoalPatternR), "OO|OO", 1)]
    // A full row sharing a type.
    [InlineData(typeof(HorizontalPattern), "OOB|...", 1)]
    [InlineData(typeof(HorizontalPattern), "OO.|...", 0)]
    [InlineData(typeof(HorizontalPattern), "OON|...", 0)]
    // Inner cells only, no meme on the edge.
    [InlineData(typeof(BorderPattern), "...|.O.|...", 1)]
    [InlineData(typeof(BorderPattern), "O..|.O.|...", 0)]
    [InlineData(typeof(BorderPattern), "....|..O.|.OO.|....", 1)]
    // Exactly the inner cells and the four corners.
    [InlineData(typeof(BorderPatternCorners), "O.O|.O.|O.O", 1)]
    [InlineData(typeof(BorderPatternCorners), "OOO|.O.|O.O", 0)]
    [InlineData(typeof(BorderPatternCorners), "O.O|...|O.O", 0)]
    // The anti-diagonal, sliding too, sharing a type.
    [InlineData(typeof(DiagnoalPatternR), "...O|..O.", 1)]
    [InlineData(typeof(DiagnoalPatternR), "..O.|...O", 0)]
    [InlineData(typeof(DiagnoalPatternR), ".N|O.", 0)]
    public void CountsMatches(Type pattern, string board, int expected)
    {
        Assert.Equal(expected, New(pattern).FindMatches(Board(board)).Count());
    }
}
