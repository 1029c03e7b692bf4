/*
 * Formats a byte count as text with a binary unit. The value is parsed from its string form, then
 * StringSize chooses B, KB, MB, GB or TB by 1024 steps, using two decimals above bytes.
 */
using System;
using System.Globalization;

namespace Styles.Avalonia.Converters;

public class SizeConverter : global::Avalonia.Data.Converters.IValueConverter
{
    private static string StringSize(double size)
    {
        if (size < 1024)
        {
            // Plain bytes use no decimals, so 512 gives "512B".
            return $"{size:F0}B";
        }

        if (size < Math.Pow(1024, 2))
        {
            // For example, 1536 is below 1024^2, so 1536/1024 gives "1.50KB".
            return $"{size / 1024:F2}KB";
        }

        if (size < Math.Pow(1024, 3))
        {
            return $"{size / 1024 / 1024:F2}MB";
        }

        if (size < Math.Pow(1024, 4))
        {
            return $"{size / 1024 / 1024 / 1024:F2}GB";
        }

        if (size < Math.Pow(1024, 5))
        {
            return $"{size / 1024 / 1024 / 1024 / 1024:F2}TB";
        }

        // Every value of 1024^5 or above shows "Infinity".
        return "Infinity";
    }


    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value != null)
        {
            // Parsing the ToString text accepts any numeric type and numeric strings. Anything
            // else returns UnsetValue instead of text.
            if (double.TryParse(value.ToString(), out double size))
            {
                return StringSize(size);
            }
        }

        return global::Avalonia.AvaloniaProperty.UnsetValue;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
