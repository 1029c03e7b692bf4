/*
 * Returns true when an int index matches the string parameter, which may list several indices
 * separated by '|'. In the other direction, true becomes the parameter parsed as an int.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Styles.Avalonia.Converters;

public class IndexToBooleanConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is int index && parameter is string paramIndex)
        {
            // For example, index 2 with "1|2|3" splits into three parts and matches "2". The
            // comparison is textual, so " 2" with a space does not match.
            if (paramIndex.Contains("|"))
            {
                foreach (var i in paramIndex.Split('|'))
                {
                    if (index.ToString().Equals(i))
                    {
                        return true;
                    }
                }
            }
            else if (index.ToString().Equals(paramIndex))
            {
                return true;
            }
        }

        return false;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is bool isChecked)
        {
            if (isChecked)
            {
                // A true value whose parameter is not a single integer, such as "1|2", reaches the
                // final return of 0.
                if (parameter is string index && int.TryParse(index, out int result))
                {
                    return result;
                }
            }
            else
            {
                // An unchecked value writes 0 back to the source.
                return 0;
            }
        }

        return 0;
    }
}
