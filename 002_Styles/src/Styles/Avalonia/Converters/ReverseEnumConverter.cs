using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Styles.Avalonia.Converters;

public class ReverseEnumConverter : IValueConverter
{
    /// <summary>
    /// Inverse of EnumConverter: false when the value equals the parameter. A null value always
    /// yields true.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value != null && value.Equals(parameter))
        {
            return false;
        }

        return true;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Only a false value writes the parameter back, since false shows the value equals it;
        // anything else leaves the source unchanged.
        if (value is bool enable && !enable)
        {
            return parameter;
        }

        return global::Avalonia.Data.BindingOperations.DoNothing;
    }
}
