/*
 * Returns true when the bound value equals the parameter, and writes the parameter back when the
 * target becomes true. This lets several controls, each holding its own parameter, share one bound
 * value.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Styles.Avalonia.Converters;

/// <summary>
/// 绑定值与parameter相等时返回true,否则返回false.<br />
/// 反向转换时,值为true则返回parameter.
/// </summary>
public class EnumConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Equals is called on the value, so a boxed enum matches only the same enum value. A
        // string parameter does not match it.
        if (value != null && value.Equals(parameter))
        {
            return true;
        }

        return false;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is bool enable && enable)
        {
            return parameter;
        }

        // A false value returns DoNothing, so the source keeps its current value.
        return global::Avalonia.Data.BindingOperations.DoNothing;
    }
}
