/*
 * Declares three attached properties for TextBox: an icon drawing, a command and a command
 * parameter. Each has the static Get/Set pair that XAML uses to read or write it on a given text
 * box. The class itself keeps no state, since the values live on each TextBox, and nothing here
 * runs the command or draws the icon.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Styles.Avalonia.Controls;

public class IconAttached : AvaloniaObject
{
    /// <summary>
    /// The registration names TextBox as the host type, so these values are set on text boxes only.
    /// </summary>
    public static readonly AttachedProperty<DrawingImage?> IconProperty =
        AvaloniaProperty.RegisterAttached<IconAttached, TextBox, DrawingImage?>("Icon");

    public static void SetIcon(TextBox obj, DrawingImage? value)
    {
        obj.SetValue(IconProperty, value);
    }

    public static DrawingImage? GetIcon(TextBox obj)
    {
        return obj.GetValue(IconProperty);
    }

    public static readonly AttachedProperty<ICommand?> CommandProperty =
        AvaloniaProperty.RegisterAttached<IconAttached, TextBox, ICommand?>("Command");

    public static void SetCommand(TextBox obj, ICommand? value)
    {
        obj.SetValue(CommandProperty, value);
    }

    public static ICommand? GetCommand(TextBox obj)
    {
        return obj.GetValue(CommandProperty);
    }

    /// <summary>
    /// This is stored separately from Command and can be set without it.
    /// </summary>
    public static readonly AttachedProperty<object?> CommandParameterProperty =
        AvaloniaProperty.RegisterAttached<IconAttached, TextBox, object?>("CommandParameter");

    public static void SetCommandParameter(TextBox obj, object? value)
    {
        obj.SetValue(CommandParameterProperty, value);
    }

    public static object? GetCommandParameter(TextBox obj)
    {
        return obj.GetValue(CommandParameterProperty);
    }
}
