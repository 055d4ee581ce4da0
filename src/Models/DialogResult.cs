namespace WorkCalendar.Models;

/// <summary>
/// The ask dialog's answer: whether OK was pressed, and the row chosen when it listed any.
/// </summary>
public class DialogResult
{
    public DialogResult(bool success, SimpleSelectableItem result)
    {
        Success = success;
        Result = result;
    }

    public bool Success { get; }

    public SimpleSelectableItem Result { get; }
}
