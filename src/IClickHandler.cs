/// <summary>
/// Declares a single parameterless OnClick callback for implementing types.
/// </summary>
public interface IClickHandler
{
    public void OnClick();
}
