using System.Collections;
using System.Text.Json;

namespace WorkCalendar.Services;

/// <summary>
/// The app's store: each model type's items as a JSON file in the app's data folder, read once
/// and kept, so that every GetItems hands back the same instances.
/// </summary>
public class DataStore
{
    private readonly string _folder = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorkCalendar");

    private readonly Dictionary<Type, IList> _tables = [];

    public static DataStore Instance { get; } = new();

    public List<T> GetItems<T>() where T : IDataItem
    {
        lock (_tables)
        {
            return [.. Table<T>()];
        }
    }

    /// <summary>
    /// A new item, Id 0, gets the next Id and is added; a known one is written back.
    /// </summary>
    public void SaveItem<T>(T item) where T : IDataItem
    {
        lock (_tables)
        {
            var table = Table<T>();
            var index = item.Id == 0 ? -1 : table.FindIndex(i => i.Id == item.Id);
            if (index < 0)
            {
                item.Id = table.Select(i => i.Id).DefaultIfEmpty().Max() + 1;
                table.Add(item);
            }
            else
            {
                table[index] = item;
            }

            Write(table);
        }
    }

    public void DeleteItem<T>(T item) where T : IDataItem
    {
        lock (_tables)
        {
            var table = Table<T>();
            table.RemoveAll(i => i.Id == item.Id);
            Write(table);
        }
    }

    private List<T> Table<T>()
    {
        if (!_tables.TryGetValue(typeof(T), out var table))
        {
            var path = PathOf<T>();
            table = File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) : new List<T>();
            _tables[typeof(T)] = table;
        }

        return (List<T>)table;
    }

    private void Write<T>(List<T> table)
    {
        Directory.CreateDirectory(_folder);
        File.WriteAllText(PathOf<T>(), JsonSerializer.Serialize(table));
    }

    private string PathOf<T>() => Path.Combine(_folder, typeof(T).Name + ".json");
}
