namespace WorkCalendar.Services;

/// <summary>
/// An item that DataStore keeps, known by its Id; 0 until it is first saved.
/// </summary>
public interface IDataItem
{
    int Id { get; set; }
}
