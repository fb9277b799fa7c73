using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class MemeRepository
{
    private readonly Meme[] _memes;
    private readonly Dictionary<Meme, float> _weights;

    public MemeRepository(Meme[] memes, Dictionary<Meme, float> weights)
    {
        _memes = memes;
        _weights = weights;
    }

    /// <summary>
    /// Each meme is drawn with the chance of its weight over the total. Memes without a positive
    /// weight are never drawn; null when no meme has one.
    /// </summary>
    public Meme GetRandomMeme()
    {
        var pool = _memes.Where(meme => meme != null).Distinct()
            .Select(meme => (meme, weight: _weights.TryGetValue(meme, out var w) ? w : 0f))
            .Where(entry => entry.weight > 0).ToList();
        if (pool.Count == 0)
        {
            return null;
        }

        var roll = Random.Range(0f, pool.Sum(entry => entry.weight));
        foreach (var (meme, weight) in pool)
        {
            if (roll < weight)
            {
                return meme;
            }
            roll -= weight;
        }

        // Range includes its max, so a roll of exactly the total lands on the last meme.
        return pool[^1].meme;
    }
}
