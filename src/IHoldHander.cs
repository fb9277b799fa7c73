/// <summary>
/// Declares one parameterless OnHold callback for implementing types.
/// </summary>
public interface IHoldHander
{
    public void OnHold();
}
