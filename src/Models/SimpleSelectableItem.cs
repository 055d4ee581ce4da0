namespace WorkCalendar.Models;

/// <summary>
/// A row of the ask dialog's list, naming what it stands for by Id.
/// </summary>
public class SimpleSelectableItem : SelectableItem
{
    public SimpleSelectableItem(int id, string title)
    {
        Id = id;
        Title = title;
    }

    public int Id { get; }
}
