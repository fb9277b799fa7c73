/// <summary>
/// Declares paired OnEnter and OnExit callbacks for implementing types to handle.
/// </summary>
public interface IEnterExitHandler
{
    public void OnEnter();

    public void OnExit();
}
