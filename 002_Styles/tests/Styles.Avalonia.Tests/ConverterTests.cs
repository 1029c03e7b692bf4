/*
 * Runs headless Avalonia tests of value converters. The first two tests bind check boxes and radio
 * buttons two-way to a source through enum and index converters, click them in a shown window, and
 * check both the checked states and the values written back. The third test checks one-way
 * conversions of dates, sizes and multi-binding value lists. Show and Click come from
 * StyleSetTests through the static using.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Headless.XUnit;
using Avalonia.Layout;
using Styles.Avalonia.Converters;
using Xunit;
using static Styles.Avalonia.Tests.StyleSetTests;

namespace Styles.Avalonia.Tests;

public class ConverterTests
{
    /// <summary>
    /// Binds the control's IsChecked two-way to the named property of the source, so clicks go
    /// through the converter's back conversion into the source.
    /// </summary>
    private static T Bound<T>(T control, AvaloniaObject source, AvaloniaProperty property, IValueConverter converter, object parameter) where T : Control
    {
        // With left alignment, each control inside the stack panel is sized to its content instead
        // of stretching across the panel's width.
        control.HorizontalAlignment = HorizontalAlignment.Left;
        // The binding uses the Avalonia property's name as its path, which resolves against the
        // CLR property of the same name on the source.
        control.Bind(ToggleButton.IsCheckedProperty, new Binding(property.Name) { Source = source, Mode = BindingMode.TwoWay, Converter = converter, ConverterParameter = parameter });
        return control;
    }

    /// <summary>
    /// Reads the converted text straight away from a TextBlock that is never shown. The binding has
    /// a Source and no path, so the value itself goes to the converter.
    /// </summary>
    private static string? Shown(IValueConverter converter, object value, object? parameter = null)
    {
        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding { Source = value, Converter = converter, ConverterParameter = parameter });
        // This is null when the converter gives no text, as in the size case with the value "big".
        return text.Text;
    }

    [AvaloniaFact]
    public void Enum_converters_check_radio_buttons_and_check_boxes_and_write_back_the_parameter_when_it_is_chosen()
    {
        // The source starts at Right. The left radio (parameter Left) is therefore false and the
        // right radio is true. The reverse box is true because Right is not Left.
        var source = new Border { HorizontalAlignment = HorizontalAlignment.Right };
        var left = Bound(new RadioButton(), source, Layoutable.HorizontalAlignmentProperty, new EnumConverter(), HorizontalAlignment.Left);
        var right = Bound(new RadioButton(), source, Layoutable.HorizontalAlignmentProperty, new EnumConverter(), HorizontalAlignment.Right);
        var notLeft = Bound(new CheckBox(), source, Layoutable.HorizontalAlignmentProperty, new ReverseEnumConverter(), HorizontalAlignment.Left);
        var window = Show((_, _) => { }, new StackPanel { Children = { left, right, notLeft } });
        Assert.Equal((false, true, true), (left.IsChecked, right.IsChecked, notLeft.IsChecked));
        Click(window, left);
        Assert.Equal(HorizontalAlignment.Left, source.HorizontalAlignment);
        Assert.Equal((true, false, false), (left.IsChecked, right.IsChecked, notLeft.IsChecked));
        // Checking the reverse box while the source already equals its parameter leaves the source
        // at Left. Only the box's own state changes.
        Click(window, notLeft);
        Assert.Equal((true, HorizontalAlignment.Left), (notLeft.IsChecked, source.HorizontalAlignment));
        // Choosing Right checks the reverse box again. Unchecking it then writes its parameter
        // Left back, and that checks the left radio.
        Click(window, right);
        Click(window, notLeft);
        Assert.Equal((false, HorizontalAlignment.Left, true), (notLeft.IsChecked, source.HorizontalAlignment, left.IsChecked));
    }

    [AvaloniaFact]
    public void Index_converter_checks_for_any_listed_index_and_writes_the_index_or_zero()
    {
        // The selected index 3 is one of the indexes listed in "1|3", so the first box starts
        // checked and the "2" box does not.
        var list = new ListBox { ItemsSource = new[] { "a", "b", "c", "d" }, SelectedIndex = 3 };
        var oneOrThree = Bound(new CheckBox(), list, SelectingItemsControl.SelectedIndexProperty, new IndexToBooleanConverter(), "1|3");
        var two = Bound(new CheckBox(), list, SelectingItemsControl.SelectedIndexProperty, new IndexToBooleanConverter(), "2");
        var window = Show((_, _) => { }, new StackPanel { Children = { oneOrThree, two, list } });
        Assert.Equal((true, false), (oneOrThree.IsChecked, two.IsChecked));
        // Unchecking writes 0 to the selected index.
        Click(window, oneOrThree);
        Assert.Equal(0, list.SelectedIndex);
        // Checking the "2" box writes 2, which unchecks the first box because 2 is not listed in
        // its parameter.
        Click(window, two);
        Assert.Equal((2, false, true), (list.SelectedIndex, oneOrThree.IsChecked, two.IsChecked));
        Click(window, two);
        Assert.Equal(0, list.SelectedIndex);
        // Checking the box whose parameter lists two indexes writes 0. The box stays checked even
        // though 0 is not among its listed indexes.
        Click(window, oneOrThree);
        Assert.Equal((0, true), (list.SelectedIndex, oneOrThree.IsChecked));
    }

    [AvaloniaFact]
    public void One_way_converters_show_dates_sizes_and_lists()
    {
        var dateTime = new DateTime(2026, 5, 4, 3, 2, 1);
        // 86,401,500 milliseconds is one day plus 1.5 seconds after the epoch, shown in local
        // time. The "f" format gives the tenths digit as 5.
        Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(86_401_500).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss.f"), Shown(new DateTimeConverter(), 86_401_500L, "yyyy-MM-dd HH:mm:ss.f"));
        // With no parameter, a DateTime is formatted with the pattern yyyy/MM/dd HH:mm:ss zzz.
        Assert.Equal(dateTime.ToString("yyyy/MM/dd HH:mm:ss zzz"), Shown(new DateTimeConverter(), dateTime));
        // A negative long and a boxed int both show as "-".
        Assert.Equal(("-", "-"), (Shown(new DateTimeConverter(), -1L), Shown(new DateTimeConverter(), 5)));
        // 2026-07-01 00:00 UTC is 02:00 in Berlin's summer time, though Berlin was UTC+1 at the epoch.
        string? zone = Environment.GetEnvironmentVariable("TZ");
        // Sets TZ so the converter's local time comes from that zone on runtimes that read TZ.
        // Clearing the cache makes TimeZoneInfo.Local pick up the change.
        Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
        TimeZoneInfo.ClearCachedData();
        try
        {
            Assert.Equal("02", Shown(new DateTimeConverter(), 1_782_864_000_000L, "HH"));
        }
        finally
        {
            // Puts back the earlier value (null removes the variable) and clears the cache again,
            // so later tests see the machine's real zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
        // 1536 divided by 1024 is 1.5, formatted with F2 and a KB suffix. The expected text is
        // built with the same current-culture formatting, so the decimal separator matches.
        Assert.Equal((1.5).ToString("F2") + "KB", Shown(new SizeConverter(), 1536));
        // A numeric string is parsed, so "512" shows as 512B. 1024 to the fifth power shows
        // Infinity.
        Assert.Equal(("512B", "Infinity"), (Shown(new SizeConverter(), "512"), Shown(new SizeConverter(), Math.Pow(1024, 5))));
        Assert.Null(Shown(new SizeConverter(), "big"));

        var tag = new Border();
        // Two constant bindings are combined. The converter returns a List<object> with the values
        // in binding order.
        tag.Bind(Control.TagProperty, new MultiBinding { Converter = new ObjectArrayConverter(), Bindings = { new Binding { Source = 1 }, new Binding { Source = "a" } } });
        Assert.Equal(new List<object> { 1, "a" }, Assert.IsType<List<object>>(tag.Tag));
        // Binding Tag again replaces the earlier multi-binding. This converter returns a
        // ReadOnlyCollection<object?> with the same ordered values.
        tag.Bind(Control.TagProperty, new MultiBinding { Converter = new ReadOnlyCollectionConverter(), Bindings = { new Binding { Source = 1 }, new Binding { Source = "a" } } });
        Assert.Equal(new object?[] { 1, "a" }, Assert.IsType<ReadOnlyCollection<object?>>(tag.Tag));
    }
}
