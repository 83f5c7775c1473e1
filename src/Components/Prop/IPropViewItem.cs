namespace Components.Prop
{
    /// <summary>
    /// One entry a prop list or showcase can show: a prop, a reward, a reward choice or a UI slot.
    /// Views tell them apart by their type.
    /// </summary>
    public interface IPropViewItem
    {
    }
}
