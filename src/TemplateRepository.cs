/// <summary>
/// TemplateRepository declares no members, so it holds no state and has no behavior.
/// </summary>
public class TemplateRepository
{
}
