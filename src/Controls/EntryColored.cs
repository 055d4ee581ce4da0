namespace WorkCalendar.Controls;

/// <summary>
/// The app's text field, in the colours of the dialogs that hold it.
/// </summary>
public class EntryColored : Entry
{
}
