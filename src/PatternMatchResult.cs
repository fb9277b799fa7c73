/*
 * One pattern match: the pattern data, its mask, a description and the grid start coordinates.
 */
using UnityEngine;

public struct PatternMatchResult
{
    public BasePatternData pattern;
    public bool[,] patternMask;
    public string description;
    public int xStart;
    public int yStart;
}
