// One window that applies every style set of Styles.Avalonia over the Simple theme and shows one
// control of each kind.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Themes.Simple;
using CompiledAvaloniaXaml;
using Styles.Avalonia.Controls;
using Styles.Avalonia.Converters;
using Styles.Avalonia.Styles.DataGrid;

// Starts the desktop app; ExampleApp builds the window once the framework is ready.
AppBuilder.Configure<ExampleApp>().UsePlatformDetect().StartWithClassicDesktopLifetime(args);

/// <summary>
/// One grid row; the columns bind to Name and Size by property name.
/// </summary>
public record Row(string Name, long Size);

public class ExampleApp : Application
{
    public override void Initialize()
    {
        // The Simple theme gives every control its default template, and the window's style sets
        // later restyle on top of it.
        Styles.Add(new SimpleTheme());
        // The DataGrid theme ships on its own, so its Simple variant is included from the DataGrid
        // assembly; the first Uri is the base the include resolves against.
        Styles.Add(new StyleInclude(new Uri("avares://Styles.Example/")) { Source = new Uri("avares://Avalonia.Controls.DataGrid/Themes/Simple.xaml") });
    }

    public override void OnFrameworkInitializationCompleted()
    {
        ((IClassicDesktopStyleApplicationLifetime)ApplicationLifetime!).MainWindow = CreateWindow();
        base.OnFrameworkInitializationCompleted();
    }

    private static Window CreateWindow()
    {
        var window = new Window { Title = "Styles.Avalonia", Width = 760, Height = 620 };
        // Each entry takes a service provider and the collection to fill; all of them fill
        // window.Styles in this order, and among equally specific styles the later one takes
        // precedence.
        Action<IServiceProvider, global::Avalonia.Styling.Styles>[] styleSets =
        {
            TextBoxStyles.BuildMenuStyle, TextBoxStyles.BuildContextMenuStyle, TextBoxStyles.BuildTreeViewStyle,
            TextBoxStyles.BuildButtonStyle, TextBoxStyles.BuildHeaderedContentControlStyle, TextBoxStyles.BuildComboBoxStyle,
            TextBoxStyles.BuildTextBoxStyle, TextBoxStyles.BuildCheckBoxStyle, TextBoxStyles.BuildTabControlStyle,
            TextBoxStyles.BuildDataGridStyle, TextBoxStyles.BuildListBoxStyle,
        };
        // Adding to the window, not the application, limits these styles to this window's
        // controls.
        foreach (var build in styleSets)
        {
            build(null!, window.Styles);
        }

        // The class name picks which of the text box styles applies to each box.
        var fileBox = new TextBox { Classes = { "IconFileTextBoxStyle" }, Text = "/tmp/report.txt" };
        var iconBox = new TextBox { Classes = { "IconTextBoxStyle" }, Watermark = "search" };
        // The icon resource is looked up from the window, so it must come from the styles just
        // added or from the application's resources.
        IconAttached.SetIcon(iconBox, (DrawingImage)window.FindResource("FileDrawingImage")!);
        var size = new TextBlock();
        // A constant source: the TextBlock shows 1536 as SizeConverter formats it.
        size.Bind(TextBlock.TextProperty, new Binding { Source = 1536L, Converter = new SizeConverter() });
        // The same 1536 appears unconverted in the Size column, beside the formatted text above.
        var grid = new DataGrid { Height = 90, ItemsSource = new[] { new Row("a.txt", 1536), new Row("b.txt", 42) } };
        grid.Columns.Add(new SimpleDataGridTextColumn { Header = "Name", Binding = new Binding(nameof(Row.Name)) });
        grid.Columns.Add(new SimpleDataGridTextColumn { Header = "Size", Binding = new Binding(nameof(Row.Size)) });

        // Left column: text box variants, a link, the converted size and the grid; the right
        // column holds the other control kinds the style sets cover.
        var left = new StackPanel
        {
            Spacing = 6,
            Children =
            {
                new TextBox { Text = "plain text box" },
                new TextBox { Classes = { "InputTextBoxStyle" }, Text = "InputTextBoxStyle" },
                new TextBox { Classes = { "B1InputTextBoxStyle" }, Text = "B1InputTextBoxStyle" },
                fileBox,
                iconBox,
                new TextBox { Classes = { "HeightTextBoxStyle" }, Height = 60, Text = "HeightTextBoxStyle\nwraps and accepts Return" },
                new HyperlinkTextBlock { Url = "https://avaloniaui.net", Alias = "a HyperlinkTextBlock", Foreground = Brushes.Blue },
                size,
                grid,
            },
        };
        var right = new StackPanel
        {
            Spacing = 6,
            Children =
            {
                new StackPanel { Orientation = Avalonia.Layout.Orientation.Horizontal, Spacing = 6, Children = { new Button { Content = "Button" }, new Button { Content = "Disabled", IsEnabled = false } } },
                new CheckBox { Content = "checked CheckBox", IsChecked = true },
                new ComboBox { ItemsSource = new[] { "first", "second" }, SelectedIndex = 0 },
                new ListBox { ItemsSource = new[] { "list item", "selected item" }, SelectedIndex = 1 },
                new TreeView { ItemsSource = new[] { "tree item" } },
                new TabControl { Items = { new TabItem { Header = "Tab", Content = "tab content" }, new TabItem { Header = "Other" } } },
                new HeaderedContentControl { Header = "Header", Content = "headered content" },
            },
        };
        var menu = new Menu { Items = { new MenuItem { Header = "_File", Items = { new MenuItem { Header = "Open" } } }, new MenuItem { Header = "_Edit" } } };
        // Two equal star columns; the context menu opens on a right click anywhere in the body.
        var body = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*"), Margin = new Thickness(10), ContextMenu = new ContextMenu { Items = { new MenuItem { Header = "Copy" } } } };
        // The left panel stays in column 0 by default, so only the right one needs setting.
        Grid.SetColumn(right, 1);
        right.Margin = new Thickness(10, 0, 0, 0);
        body.Children.Add(left);
        body.Children.Add(right);
        // The menu docks to the top and the body, added last, fills the rest.
        DockPanel.SetDock(menu, Dock.Top);
        window.Content = new DockPanel { Children = { menu, body } };
        return window;
    }
}
