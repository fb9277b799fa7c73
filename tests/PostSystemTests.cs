/*
 * Tests how PostSystem places shaped memes into a template grid under four rotations, deals a hand
 * from a weighted repository and scores the template. NewSystem resets the player loop and wires a
 * MemeRepository, a CoefsRepository with fixed per-type coefficients, and point and pattern
 * counters over the same coefficients. Filled lists occupied cells row by row as "x,y", which is
 * how placement results are compared. Failed placements are checked to leave both the grid and the
 * edit events untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UniRx;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class PostSystemTests
{
    /// <summary>
    /// Up at (1,1) puts it on (1,1), (2,1) and (1,2); the rotation cases show each step turning
    /// these a quarter turn clockwise around the anchor.
    /// </summary>
    private static readonly bool[,] LShape = { { true, true }, { true, false } }; // cells (0,0) (0,1) (1,0)

    private static Meme NewMeme(bool[,] pattern, MemeTypes types = MemeTypes.Old, float cost = 1)
    {
        var meme = ScriptableObject.CreateInstance<Meme>();
        return meme.Set(nameof(Meme.Pattern), pattern).Set(nameof(Meme.MemeTypes), types).Set(nameof(Meme.Cost), cost);
    }

    private static PostSystem NewSystem(Meme[] memes, float[] weights, BasePatternData pattern = null, float patternCoef = 0)
    {
        PlayerLoop.Reset();
        var typeCoefs = new Dictionary<SingleMemeType, float>
            { [SingleMemeType.Old] = 1.5f, [SingleMemeType.New] = 10, [SingleMemeType.Gachi] = 2 };
        var patternCoefs = pattern == null ? new Dictionary<BasePatternData, float>() : new() { [pattern] = patternCoef };
        var coefs = new CoefsRepository(typeCoefs, patternCoefs, new GameObject("Store").AddComponent<Store>());
        // Weights pair with memes by position, so both arrays need the same length; Zip drops any
        // extras.
        var repository = new MemeRepository(memes, memes.Zip(weights).ToDictionary(p => p.First, p => p.Second));
        return new PostSystem(repository, new TemplatePointCounter(coefs),
            new PatternCoefCounter(coefs, new PatternRepository(patternCoefs.Keys.ToArray())));
    }

    private static string Filled(PostSystem system)
    {
        var cells = new List<string>();
        for (var y = 0; y < system.Memes.GetLength(1); y++)
            for (var x = 0; x < system.Memes.GetLength(0); x++)
                if (system.Memes[x, y] != null) cells.Add($"{x},{y}");
        return string.Join(" ", cells);
    }

    [Theory]
    [InlineData(RotationDir.Up, "1,1 2,1 1,2")]
    [InlineData(RotationDir.Right, "1,0 1,1 2,1")]
    [InlineData(RotationDir.Down, "1,0 0,1 1,1")]
    [InlineData(RotationDir.Left, "0,1 1,1 1,2")]
    public void RotationTurnsTheShapeClockwise(RotationDir rotation, string cells)
    {
        var system = NewSystem(new Meme[0], new float[0]);
        system.CreateTemplate(3, 3);
        Assert.True(system.TrySetMemeInTemplate(NewMeme(LShape), 1, 1, rotation));
        Assert.Equal(cells, Filled(system));
    }

    /// <summary>
    /// Offsets from the anchor per rotation, read from the rotation test: Up (0,0)(1,0)(0,1), Right
    /// (0,-1)(0,0)(1,0), Down (0,-1)(-1,0)(0,0), Left (-1,0)(0,0)(0,1). On a 2x2 grid, Right at
    /// (0,0) needs row -1 and fails, while Down at (1,1) covers (1,0)(0,1)(1,1) and fits; size 0
    /// means no template is created.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 0, RotationDir.Up, true)]
    [InlineData(2, 1, 0, RotationDir.Up, false)]
    [InlineData(2, 0, 0, RotationDir.Right, false)]
    [InlineData(2, 1, 1, RotationDir.Down, true)]
    [InlineData(2, 0, 1, RotationDir.Up, false)]
    [InlineData(2, -1, 0, RotationDir.Left, false)]
    [InlineData(0, 0, 0, RotationDir.Up, false)]
    public void PlacementMustFitInsideTheGrid(int size, int x, int y, RotationDir rotation, bool fits)
    {
        var system = NewSystem(new Meme[0], new float[0]);
        if (size > 0) system.CreateTemplate(size, size);
        var meme = NewMeme(LShape);
        Assert.Equal(fits, system.IsCanStackOnSlot(meme, x, y, rotation));
        Assert.Equal(fits, system.TrySetMemeInTemplate(meme, x, y, rotation));
        // A rejected placement leaves no cell filled, not even the cells that would have fit.
        Assert.Equal(fits ? 3 : 0, Filled(system).Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Length);
    }

    [Fact]
    public void PlacementOnATakenCellChangesNothing()
    {
        var system = NewSystem(new Meme[0], new float[0]);
        system.CreateTemplate(2, 2);
        Assert.True(system.TrySetMemeInTemplate(NewMeme(new[,] { { true } }), 1, 0, RotationDir.Up));
        var edits = 0;
        // Subscribed after the first placement, so only the rejected overlapping attempt could
        // count.
        system.OnEditMemeTemplate.Subscribe(_ => edits++);
        Assert.False(system.TrySetMemeInTemplate(NewMeme(LShape), 0, 0, RotationDir.Up));
        Assert.Equal("1,0", Filled(system));
        Assert.Equal(0, edits);
    }

    [Fact]
    public void HandIsDealtKeptEmptiedOnPlacementAndCleared()
    {
        var dealt = NewMeme(new[,] { { true } });
        var system = NewSystem(new[] { dealt }, new[] { 1f });
        var edits = 0;
        system.OnEditMemeForSelect.Subscribe(_ => edits++);
        Assert.Null(system.GetMemeToSlot(0));

        system.RandomizeMemes();
        Assert.Same(dealt, system.GetMemeToSlot(0));
        // With one meme of weight 1 in the pool, both checked slots get that same instance.
        Assert.Same(dealt, system.GetMemeToSlot(1));
        system.CreateTemplate(2, 2);
        Assert.True(system.TrySetMemeInTemplate(system.GetMemeToSlot(0), 0, 0, RotationDir.Up));
        Assert.Null(system.GetMemeToSlot(0));
        Assert.Same(dealt, system.GetMemeToSlot(1));

        system.ClearMemesForSelect();
        Assert.Null(system.GetMemeToSlot(1));
        // Three edit notifications come across dealing, emptying slot 0 by placement and clearing.
        Assert.Equal(3, edits);
    }

    [Fact]
    public void PointsSumTypeCoefficientsAndPatternsMultiply()
    {
        var row = ScriptableObject.CreateInstance<HorizontalPattern>();
        var system = NewSystem(new Meme[0], new float[0], row, 0.5f);
        var meme = NewMeme(new[,] { { true } }, MemeTypes.Old | MemeTypes.Gachi, 2);
        system.CreateTemplate(2, 2);
        system.TrySetMemeInTemplate(meme, 0, 0, RotationDir.Up);
        // An Old|Gachi meme of cost 2 scores (1.5 + 2) × 2 = 7, and with only half of row 0 filled
        // the result equals the points.
        Assert.Equal(7f, system.CountPoint());
        Assert.Equal(7f, system.CountResult());

        system.TrySetMemeInTemplate(meme, 1, 0, RotationDir.Up);
        Assert.Equal(14f, system.CountPoint());
        // The second meme fills row 0, the horizontal pattern with coefficient 0.5 matches, and
        // the result rises to 14 × 1.5.
        Assert.Equal(14f * 1.5f, system.CountResult());
        system.ClearTemplate();
        Assert.Equal(0f, system.CountResult());
    }

    [Fact]
    public void WeightedDrawNeverPicksAZeroOrMissingWeight()
    {
        PlayerLoop.Reset();
        Meme zero = NewMeme(LShape), picked = NewMeme(LShape), missing = NewMeme(LShape);
        var repository = new MemeRepository(new[] { zero, picked, missing },
            new Dictionary<Meme, float> { [zero] = 0, [picked] = 2 });
        // Across 500 draws only the positive weight is chosen; a zero weight and a meme with no
        // weight entry never come up, and a pool with only zero weight yields null.
        Assert.All(Enumerable.Range(0, 500), _ => Assert.Same(picked, repository.GetRandomMeme()));
        Assert.Null(new MemeRepository(new[] { zero }, new Dictionary<Meme, float> { [zero] = 0 }).GetRandomMeme());
    }
}
