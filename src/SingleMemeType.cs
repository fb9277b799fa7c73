/// <summary>
/// Copies each single MemeTypes flag value, so casting between the two enums keeps meaning. For
/// example, Brainrot is 4 in both.
/// </summary>
public enum SingleMemeType
{
    Old = (int)MemeTypes.Old,
    New = (int)MemeTypes.New,
    Brainrot = (int)MemeTypes.Brainrot,
    Gachi = (int)MemeTypes.Gachi,
}
