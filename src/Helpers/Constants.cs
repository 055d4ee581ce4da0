namespace WorkCalendar.Helpers;

public static class Constants
{
    /// <summary>
    /// ColorDialog's palette as "#AARRGGBB"; it holds the default work-day and day-off colours,
    /// "#ff827717" and "#ffbf360c".
    /// </summary>
    public static readonly string[] ColorStrings =
    [
        "#ffb71c1c", "#ff880e4f", "#ff4a148c", "#ff311b92", "#ff1a237e",
        "#ff0d47a1", "#ff01579b", "#ff006064", "#ff004d40", "#ff1b5e20",
        "#ff33691e", "#ff827717", "#fff57f17", "#ffff6f00", "#ffe65100",
        "#ffbf360c", "#ff3e2723", "#ff212121", "#ff263238", "#ff546e7a"
    ];
}
