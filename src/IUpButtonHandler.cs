/// <summary>
/// Declares one parameterless OnUp callback for implementing types.
/// </summary>
public interface IUpButtonHandler
{
    public void OnUp();
}
