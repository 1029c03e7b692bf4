/*
 * Gathers a multi-binding's values, in order and including nulls, into a new list. The list is
 * returned wrapped in a ReadOnlyCollection, so the target receives one object it cannot add to or
 * remove from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Styles.Avalonia.Converters;

public class ReadOnlyCollectionConverter:IMultiValueConverter
{
    
    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        List<object?> items = new List<object?>();
        foreach (var value in values)
        {
            items.Add(value);
        }

        // The wrapper reads through to this local list, which no other code holds.
        return new ReadOnlyCollection<object?>(items);
    }

    
}
