/*
 * Keeps the template grid being filled, the list of placed memes, and the hand of memes offered
 * per slot. Replacing the grid empties the placed list. TrySetMemeInTemplate writes a meme into
 * every cell its rotated pattern covers, records it, and empties the hand slot that held it. Grid
 * changes are announced on OnEditMemeTemplate and hand changes on OnEditMemeForSelect. The result
 * is the placed memes' points times the coefficient read from the grid.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The template grid being filled and the hand of memes offered in the slots.
/// </summary>
public class PostSystem
{
    private readonly MemeRepository _memeRepository;
    private readonly TemplatePointCounter _pointCounter;
    private readonly PatternCoefCounter _patternCoefCounter;
    /// <summary>
    /// One entry per successful placement, so a Meme asset placed twice is counted twice in
    /// CountPoint.
    /// </summary>
    private readonly List<IMeme> _placed = new();
    /// <summary>
    /// Slot id to its meme, drawn when the slot first asks after a deal; null once placed.
    /// </summary>
    private readonly Dictionary<int, Meme> _hand = new();
    /// <summary>
    /// False until RandomizeMemes and again after ClearMemesForSelect; while false, every slot gets
    /// null.
    /// </summary>
    private bool _isHandDealt;

    private readonly Subject<Unit> _onEditMemeTemplate = new();
    public IObservable<Unit> OnEditMemeTemplate => _onEditMemeTemplate;
    private readonly Subject<Unit> _onEditMemeForSelect = new();
    public IObservable<Unit> OnEditMemeForSelect => _onEditMemeForSelect;

    /// <summary>
    /// Starts as a 0x0 grid, so every placement is refused until CreateTemplate.
    /// </summary>
    public IMeme[,] Memes { get; private set; } = new IMeme[0, 0];

    public PostSystem(MemeRepository memeRepository, TemplatePointCounter pointCounter,
        PatternCoefCounter patternCoefCounter)
    {
        _memeRepository = memeRepository;
        _pointCounter = pointCounter;
        _patternCoefCounter = patternCoefCounter;
    }

    public void CreateTemplate(int width, int height)
    {
        // The first dimension is x (width) and the second is y (height); every cell of the new
        // grid is null.
        ResetTemplate(new IMeme[width, height]);
    }

    public void ClearTemplate()
    {
        ResetTemplate(new IMeme[0, 0]);
    }

    private void ResetTemplate(IMeme[,] memes)
    {
        Memes = memes;
        _placed.Clear();
        _onEditMemeTemplate.OnNext(Unit.Default);
    }

    public bool IsCanStackOnSlot(Meme meme, int x, int y, RotationDir rotation)
    {
        var hasCell = false;
        foreach (var cell in GetCells(meme, x, y, rotation))
        {
            if (cell.x < 0 || cell.y < 0 || cell.x >= Memes.GetLength(0) || cell.y >= Memes.GetLength(1)
                || Memes[cell.x, cell.y] != null)
            {
                return false;
            }
            hasCell = true;
        }
        // Any cell off the grid or already taken refuses the whole placement, for example a cell
        // at (3, 0) on a 3x3 grid. A pattern with no true cell yields no cells and is refused too.
        return hasCell;
    }

    public bool TrySetMemeInTemplate(Meme meme, int x, int y, RotationDir rotation)
    {
        if (!IsCanStackOnSlot(meme, x, y, rotation))
        {
            return false;
        }

        foreach (var cell in GetCells(meme, x, y, rotation))
        {
            Memes[cell.x, cell.y] = meme;
        }
        _placed.Add(meme);

        // Only the first slot holding this exact asset is emptied; another slot that drew the same
        // meme keeps it. The loop breaks right after the write, so the enumerator never moves on
        // after the dictionary changes.
        foreach (var slot in _hand)
        {
            if (slot.Value == meme)
            {
                _hand[slot.Key] = null;
                break;
            }
        }

        _onEditMemeTemplate.OnNext(Unit.Default);
        _onEditMemeForSelect.OnNext(Unit.Default);
        return true;
    }

    /// <summary>
    /// Grid y grows along the template's local +y, so one clockwise quarter turn (z -90 degrees, as
    /// SlotData turns the piece) takes the offset (dx, dy) from Center to (dy, -dx).
    /// </summary>
    private static List<Vector2Int> GetCells(IMeme meme, int x, int y, RotationDir rotation)
    {
        var cells = new List<Vector2Int>();
        var pattern = meme.Pattern;
        for (var px = 0; px < pattern.GetLength(0); px++)
        {
            for (var py = 0; py < pattern.GetLength(1); py++)
            {
                if (!pattern[px, py])
                {
                    continue;
                }

                // Example: a pattern with cells (0,0) and (0,1), Center (0,0), one quarter turn,
                // placed at (2,2). The offset (0,1) becomes (1,0), giving cells (2,2) and (3,2).
                // (int)rotation counts the quarter turns.
                int dx = px - meme.Center.x, dy = py - meme.Center.y;
                for (var turn = 0; turn < (int)rotation; turn++)
                {
                    (dx, dy) = (dy, -dx);
                }
                cells.Add(new Vector2Int(x + dx, y + dy));
            }
        }
        return cells;
    }

    public void RandomizeMemes()
    {
        _hand.Clear();
        _isHandDealt = true;
        _onEditMemeForSelect.OnNext(Unit.Default);
    }

    public Meme GetMemeToSlot(int id)
    {
        if (!_isHandDealt)
        {
            return null;
        }

        if (!_hand.TryGetValue(id, out var meme))
        {
            // A slot draws once per deal, and the result is stored even when it is null. Later
            // calls return the same meme, or null once it has been placed, until the next
            // RandomizeMemes.
            _hand[id] = meme = _memeRepository.GetRandomMeme();
        }
        return meme;
    }

    public void ClearMemesForSelect()
    {
        _hand.Clear();
        _isHandDealt = false;
        _onEditMemeForSelect.OnNext(Unit.Default);
    }

    public float CountPoint()
    {
        return _pointCounter.CountPoint(_placed);
    }

    public float CountResult()
    {
        // For example, 10 points with a grid coefficient of 1.5 gives 15.
        return CountPoint() * _patternCoefCounter.CountCoefficient(Memes);
    }
}
