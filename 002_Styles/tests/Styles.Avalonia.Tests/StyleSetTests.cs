/*
 * Drives each TextBoxStyles builder against a headless window and reads back the properties,
 * template parts and brush colours of a control of the matching kind. Show is the shared entry
 * point: it adds the builder's styles to a new window before showing it, so the control is styled
 * when it is first templated. Part, Argb, Click and Show are public statics that HyperlinkTests
 * and TextBoxStyleTests import. Click calls Hover first, so the pointer is over the control before
 * the press. Colours are compared as packed 32-bit ARGB integers.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Path = Avalonia.Controls.Shapes.Path;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.VisualTree;
using CompiledAvaloniaXaml;
using Styles.Avalonia.Styles.DataGrid;
using Xunit;

namespace Styles.Avalonia.Tests;

/// <summary>
/// Each style set, built from a null provider into a shown window's styles, styles a control of
/// its kind over the Simple theme.
/// </summary>
public class StyleSetTests
{
    /// <summary>
    /// build gets null for its service provider, so a style set must build without one. The styles
    /// are added before Show so that the first layout already uses them. The 400×300 size gives
    /// controls real Bounds, which Hover needs to find a centre.
    /// </summary>
    public static Window Show(Action<IServiceProvider, global::Avalonia.Styling.Styles> build, Control content)
    {
        var window = new Window { Width = 400, Height = 300, Content = content };
        build(null!, window.Styles);
        window.Show();
        return window;
    }

    /// <summary>
    /// Searches the whole visual subtree, so it finds parts only once the template has been
    /// applied, after Show. First throws if no part of that type has that name.
    /// </summary>
    public static T Part<T>(Visual control, string name) where T : Control =>
        control.GetVisualDescendants().OfType<T>().First(part => part.Name == name);

    /// <summary>
    /// The cast means a null or non-solid brush throws rather than comparing. ToUInt32 packs alpha
    /// into the top byte, followed by red, green and blue.
    /// </summary>
    public static uint Argb(IBrush? brush) => ((ISolidColorBrush)brush!).Color.ToUInt32();

    /// <summary>
    /// A down and an up at the same point make a full press, which raises Click on a button.
    /// </summary>
    public static void Click(Window window, Control control)
    {
        var centre = Hover(window, control);
        window.MouseDown(centre, MouseButton.Left);
        window.MouseUp(centre, MouseButton.Left);
    }

    /// <summary>
    /// Maps the control's centre into window coordinates and moves the mouse there. It returns the
    /// point so callers can press at the same spot. For example, a 100×30 control placed at (10,
    /// 20) gives (60, 35). The .Value throws if TranslatePoint finds no common tree and returns
    /// null.
    /// </summary>
    private static Point Hover(Window window, Control control)
    {
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseMove(centre);
        return centre;
    }

    [AvaloniaFact]
    public void Menu_takes_its_template_and_item_states()
    {
        var item = new MenuItem { Header = "File" };
        var menu = new Menu { Background = Brushes.Red, Padding = new Thickness(3), Items = { item } };
        Show(TextBoxStyles.BuildMenuStyle, menu);
        // The menu template should be one Border that carries the menu's own Background and
        // Padding around PART_ItemsPresenter.
        var border = Assert.IsType<Border>(menu.GetVisualChildren().Single());
        Assert.Equal((Brushes.Red, new Thickness(3)), (border.Background, border.Padding));
        Assert.Equal("PART_ItemsPresenter", Assert.IsType<ItemsPresenter>(border.Child).Name);
        Assert.Equal(new Thickness(8, 4, 8, 4), item.Padding);
        // Selecting the item should switch the background of its root part.
        item.IsSelected = true;
        Assert.Equal(4286955007U, Argb(Part<Border>(item, "root").Background));
    }

    [AvaloniaFact]
    public void Context_menu_takes_its_setters_template_and_default_font()
    {
        var target = new TextBlock { Text = "target" };
        var menu = new ContextMenu { Items = { new MenuItem { Header = "Copy" } } };
        target.ContextMenu = menu;
        Show((provider, styles) => styles.Add(TextBoxStyles.CreateContextMenuStyle(provider)), target);
        // The context menu has no template until it is opened. It is closed at the end so its
        // popup does not outlive the test.
        menu.Open(target);
        Assert.Equal(StaticValue.DefaultFontFamily, menu.FontFamily);
        Assert.Equal((4294967295U, new Thickness(2)), (Argb(menu.Background), menu.Padding));
        var border = Assert.IsType<Border>(menu.GetVisualChildren().Single());
        Assert.Equal(new Thickness(1), border.BorderThickness);
        // The items presenter sits inside the template's ScrollViewer, so it is looked up through
        // that viewer's logical descendants.
        Assert.Equal("PART_ItemsPresenter", Assert.IsType<ScrollViewer>(border.Child).GetLogicalDescendants().OfType<ItemsPresenter>().Single().Name);
        menu.Close();
    }

    [AvaloniaFact]
    public void Tree_view_and_its_selected_item_are_styled()
    {
        var item = new TreeViewItem { Header = "node" };
        var tree = new TreeView { Items = { item } };
        Show(TextBoxStyles.BuildTreeViewStyle, tree);
        Assert.Equal(new Thickness(1), tree.BorderThickness);
        // Setting SelectedItem should restyle the item's SelectionBorder part.
        tree.SelectedItem = item;
        Assert.Equal(4286955007U, Argb(Part<Border>(item, "SelectionBorder").Background));
    }

    [AvaloniaFact]
    public void Button_follows_hover_press_and_disabled_states()
    {
        var button = new Button { Content = "OK" };
        var window = Show(TextBoxStyles.BuildButtonStyle, new StackPanel { Children = { button } });
        var face = Part<ContentPresenter>(button, "PART_ContentPresenter");
        Assert.Equal((new Thickness(12, 4, 12, 4), 4294506744U), (button.Padding, Argb(face.Background)));
        // The states are checked in turn: normal, pointer-over, pressed, then disabled. The button
        // is released before it is disabled.
        var centre = Hover(window, button);
        Assert.Equal((4294111986U, 4280710591U), (Argb(face.Background), Argb(face.BorderBrush)));
        window.MouseDown(centre, MouseButton.Left);
        Assert.Equal(4288136179U, Argb(face.Background));
        window.MouseUp(centre, MouseButton.Left);
        button.IsEnabled = false;
        Assert.Equal(0.6, button.Opacity);
    }

    [AvaloniaFact]
    public void Headered_content_control_shows_header_above_padded_content()
    {
        var control = new HeaderedContentControl { Header = "head", Content = "body" };
        Show(TextBoxStyles.BuildHeaderedContentControlStyle, control);
        var header = Part<ContentPresenter>(control, "PART_HeaderPresenter");
        var content = Part<ContentPresenter>(control, "PART_ContentPresenter");
        Assert.Equal(("head", "body"), (header.Content, content.Content));
        Assert.Equal(new Thickness(15), content.Padding);
        // The header's bottom edge at or above the content's top edge means the header is stacked
        // above the content.
        Assert.True(header.Bounds.Bottom <= content.Bounds.Top);
        Assert.Equal(4290822336U, Argb(Assert.IsType<Border>(control.GetVisualChildren().Single()).BorderBrush));
    }

    [AvaloniaFact]
    public void Combo_box_and_its_selected_item_are_styled()
    {
        var combo = new ComboBox { ItemsSource = new[] { "a", "b" }, SelectedIndex = 1 };
        var window = Show(TextBoxStyles.BuildComboBoxStyle, new StackPanel { Children = { combo } });
        Assert.Equal(new Thickness(4, 2, 4, 2), combo.Padding);
        // Hover alone should change the border part's brush.
        Hover(window, combo);
        Assert.Equal(4283007692U, Argb(Part<Border>(combo, "border").BorderBrush));
        // The ComboBoxItem containers are looked up only after the drop-down is opened.
        combo.IsDropDownOpen = true;
        var selected = combo.GetLogicalDescendants().OfType<ComboBoxItem>().Single(item => item.IsSelected);
        Assert.Equal(4286955007U, Argb(Part<ContentPresenter>(selected, "PART_ContentPresenter").Background));
    }

    [AvaloniaFact]
    public void Check_box_shows_the_mark_in_the_border_only_while_checked()
    {
        var box = new CheckBox { Content = "on" };
        Show(TextBoxStyles.BuildCheckBoxStyle, box);
        var border = Part<Border>(box, "border");
        var mark = Part<Path>(box, "checkMark");
        // Assert.Same on the visual parent checks that the mark is drawn directly inside the
        // border part.
        Assert.Same(border, mark.GetVisualParent());
        Assert.Equal(new Thickness(4, 0, 0, 0), Part<ContentPresenter>(box, "PART_ContentPresenter").Padding);
        Assert.False(mark.IsVisible);
        box.IsChecked = true;
        Assert.True(mark.IsVisible);
        Assert.Equal((4286955007U, 4280710591U), (Argb(border.Background), Argb(mark.Fill)));
        // When disabled, the border part fades to 0.6 opacity.
        box.IsEnabled = false;
        Assert.Equal(0.6, border.Opacity);
    }

    [AvaloniaFact]
    public void Tab_control_and_its_selected_tab_are_styled()
    {
        var tab = new TabItem { Header = "one", Content = "body" };
        var tabs = new TabControl { Items = { tab } };
        Show(TextBoxStyles.BuildTabControlStyle, tabs);
        Assert.Equal(new Thickness(1), tabs.BorderThickness);
        // No selection is set here, so this check relies on the control selecting its only tab by
        // itself.
        Assert.Equal(4286955007U, Argb(Part<ContentPresenter>(tab, "PART_ContentPresenter").Background));
    }

    [AvaloniaFact]
    public void List_box_item_is_tinted_while_selected()
    {
        var list = new ListBox { ItemsSource = new[] { "a", "b" }, SelectedIndex = 0 };
        Show(TextBoxStyles.BuildListBoxStyle, list);
        var item = list.GetLogicalDescendants().OfType<ListBoxItem>().First();
        Assert.Equal(4286955007U, Argb(Part<ContentPresenter>(item, "PART_ContentPresenter").Background));
    }

    /// <summary>
    /// Provides the single bound property for the column's Binding.
    /// </summary>
    public record Row(string Name);

    [AvaloniaFact]
    public void Data_grid_column_centres_cells_and_edits_in_the_styled_text_box()
    {
        var column = new SimpleDataGridTextColumn { Header = "Name", Binding = new global::Avalonia.Data.Binding(nameof(Row.Name)) };
        var grid = new DataGrid { ItemsSource = new[] { new Row("a") }, Columns = { column } };
        Show(TextBoxStyles.BuildDataGridStyle, grid);
        Assert.Equal(DataGridGridLinesVisibility.All, grid.GridLinesVisibility);
        Assert.Equal(4294111986U, Argb(grid.GetVisualDescendants().OfType<DataGridColumnHeader>().First(h => h.Content is "Name").Background));
        // The cell is found by the text "a" from the one Row. Its centring and side margins come
        // from the column.
        var cell = grid.GetVisualDescendants().OfType<TextBlock>().First(text => text.Text == "a");
        Assert.Equal((VerticalAlignment.Center, new Thickness(4, 0, 4, 0)), (cell.VerticalAlignment, cell.Margin));
        // BeginEdit needs a current row and a current column, so both are set first. The editor is
        // then the only TextBox in the grid.
        grid.SelectedIndex = 0;
        grid.CurrentColumn = column;
        Assert.True(grid.BeginEdit());
        var editor = grid.GetVisualDescendants().OfType<TextBox>().Single();
        Assert.Contains("DataGridTextBoxStyle", editor.Classes);
        Assert.Equal((new Thickness(0), 4294967295U), (editor.BorderThickness, Argb(editor.Background)));
    }
}
