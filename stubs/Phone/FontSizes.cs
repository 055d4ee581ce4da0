// Stand-in for the phone's answer to a named font size, such as FontSize="Medium", which MAUI's
// platform code gives on a device and the portable build lacks. The sizes are in device-
// independent units.
using Microsoft.Maui.Controls.Internals;

namespace Phone;

sealed class FontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Header => 14,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Title => 24,
        NamedSize.Caption => 12,
        _ => 14
    };
}
