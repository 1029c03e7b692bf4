/*
 * Holds one shared font family whose comma-separated names are tried in order as fallbacks.
 */
using Avalonia.Media;

namespace Styles.Avalonia;

public static class StaticValue
{
    public static readonly FontFamily DefaultFontFamily =
        new FontFamily("苹方-简,PingFang SC,宋体-简,Microsoft YaHei,Simsun");
}
