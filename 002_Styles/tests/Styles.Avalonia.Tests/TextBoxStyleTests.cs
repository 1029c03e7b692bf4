/*
 * Checks the TextBox style set in two parts. First, class selectors change padding, wrapping,
 * borders, opacity and the focus brush. Second, the IconFileTextBoxStyle and IconTextBoxStyle
 * classes place a button in InnerRightContent. IconAttached's Command and CommandParameter are set
 * on each box before Show. The clicks then run through Recorder, whose log shows which buttons ran
 * the command and in what order.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using CompiledAvaloniaXaml;
using Styles.Avalonia.Controls;
using Xunit;
using static Styles.Avalonia.Tests.StyleSetTests;

namespace Styles.Avalonia.Tests;

public class TextBoxStyleTests
{
    /// <summary>
    /// CanExecute is always true and CanExecuteChanged is never raised, so a button bound to this
    /// command stays enabled. Ran keeps the parameters in call order.
    /// </summary>
    private sealed class Recorder : ICommand
    {
        public readonly List<object?> Ran = new();

        public event EventHandler? CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object? parameter) => true;

        public void Execute(object? parameter) => Ran.Add(parameter);
    }

    [AvaloniaFact]
    public void Text_box_classes_take_their_setters()
    {
        var plain = new TextBox();
        var height = new TextBox { Classes = { "HeightTextBoxStyle" } };
        var input = new TextBox { Classes = { "InputTextBoxStyle" }, IsReadOnly = true };
        var b1 = new TextBox { Classes = { "B1InputTextBoxStyle" } };
        Show((provider, styles) => styles.Add(TextBoxStyles.CreateTextBoxStyle(provider)), new StackPanel { Children = { plain, height, input, b1 } });
        Assert.Equal((new Thickness(4), 4292401368U), (plain.Padding, Argb(plain.BorderBrush)));
        Assert.Equal((true, TextWrapping.Wrap), (height.AcceptsReturn, height.TextWrapping));
        Assert.Equal((new Thickness(2), 0.6), (input.BorderThickness, input.Opacity));
        Assert.Equal(new Thickness(1), b1.BorderThickness);
        // Focusing the box should change the brush of its border part.
        b1.Focus();
        Assert.Equal(4283007692U, Argb(Part<Border>(b1, "border").BorderBrush));
    }

    [AvaloniaFact]
    public void File_box_and_icon_box_buttons_run_the_command_slot_with_its_parameter()
    {
        var command = new Recorder();
        var icon = new DrawingImage();
        var file = new TextBox { Classes = { "IconFileTextBoxStyle" } };
        var readOnlyFile = new TextBox { Classes = { "IconFileTextBoxStyle" }, IsReadOnly = true };
        var iconBox = new TextBox { Classes = { "IconTextBoxStyle" } };
        IconAttached.SetCommand(file, command);
        IconAttached.SetCommandParameter(file, "file");
        IconAttached.SetIcon(iconBox, icon);
        IconAttached.SetCommand(iconBox, command);
        IconAttached.SetCommandParameter(iconBox, "icon");
        var window = Show(TextBoxStyles.BuildTextBoxStyle, new StackPanel { Children = { file, readOnlyFile, iconBox } });
        // The file box's button shows an image even though SetIcon was called only on iconBox, so
        // the file icon comes from the style.
        var fileButton = Assert.IsType<Button>(file.InnerRightContent);
        Assert.Contains("SimpleFileBoxButtonTheme", fileButton.Classes);
        Assert.IsType<DrawingImage>(fileButton.GetVisualDescendants().OfType<Image>().Single().Source);
        // A read-only file box gets no button at all.
        Assert.Null(readOnlyFile.InnerRightContent);
        var iconButton = Assert.IsType<Button>(iconBox.InnerRightContent);
        Assert.Same(icon, iconButton.GetVisualDescendants().OfType<Image>().Single().Source);
        Click(window, fileButton);
        Click(window, iconButton);
        // The order matches the clicks, and each button passed its own box's CommandParameter.
        Assert.Equal(new object?[] { "file", "icon" }, command.Ran);
    }
}
