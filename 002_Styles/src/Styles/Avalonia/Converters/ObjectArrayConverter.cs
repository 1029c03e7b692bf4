/*
 * Copies the values of a multi-binding, in binding order, into a new List<object> so the target
 * receives them as one object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Styles.Avalonia.Converters;

public class ObjectArrayConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        List<object> items = new List<object>();
        // Null values are added as they are, keeping each position aligned with its binding.
        foreach (var value in values)
        {
            items.Add(value);
        }

        return items;
    }
}
