/// <summary>
/// An item whose description is built from the current state of T.
/// </summary>
public abstract class OverridableItemData<T> : ItemData
{
    public abstract string GetDescription(T source);
}
