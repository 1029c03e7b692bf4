using Avalonia;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Simple;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(Styles.Avalonia.Tests.TestApp))]

namespace Styles.Avalonia.Tests;

/// <summary>
/// The headless application the tests run in: the Simple theme and the DataGrid's Simple theme,
/// which the style sets are written against.
/// </summary>
public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public override void Initialize()
    {
        Styles.Add(new SimpleTheme());
        Styles.Add(new StyleInclude(new System.Uri("avares://Styles.Avalonia.Tests/")) { Source = new System.Uri("avares://Avalonia.Controls.DataGrid/Themes/Simple.xaml") });
    }
}
