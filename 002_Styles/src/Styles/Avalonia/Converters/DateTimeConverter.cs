/*
 * Formats a bound value as date-time text. A non-negative long is read as milliseconds since the
 * Unix epoch and shown in local time, a DateTime is formatted as it is, and anything else becomes
 * "-".
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace Styles.Avalonia.Converters;

/// <summary>
/// 时间戳转换器,支持long长整型和DateTime时间.<br />
/// 例如:yyyy/MM/dd HH:mm:ss zzz
/// </summary>
public class DateTimeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var defaultFormat = "yyyy/MM/dd HH:mm:ss zzz";
        // A string converter parameter replaces the default format, and a parameter of any other
        // type is ignored.
        var format = parameter as string;
        if (format != null)
        {
            defaultFormat = format;
        }
        if (value is long timeStamp)
        {
            // Negative timestamps fall through to the "-" placeholder.
            if (timeStamp >= 0)
            {
                return GetDateTime(timeStamp).ToString(defaultFormat);
            }
        }
        else if (value is DateTime dateTime)
        {
            return dateTime.ToString(defaultFormat);
        }

        return "-";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    private static DateTime GetDateTime(long timeStamp)
    {
        // For example, 1000 becomes 10,000,000 ticks, so the epoch plus one second, which is then
        // shifted into the local time zone.
        TimeSpan toNow = new TimeSpan(timeStamp * TimeSpan.TicksPerMillisecond);
        //将指定的时间转换为另一个时区中的等效时间。
        return TimeZoneInfo.ConvertTime(DateTime.UnixEpoch.Add(toNow), TimeZoneInfo.Local);
    }
}
