namespace WorkCalendar.Extensions;

public static class ColorExtensions
{
    /// <summary>
    /// The colour as "#AARRGGBB", the form that Color.FromArgb reads back.
    /// </summary>
    public static string GetHexString(this Color color) => color.ToArgbHex(true);
}
