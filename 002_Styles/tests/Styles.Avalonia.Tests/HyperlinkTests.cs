/*
 * Checks that HyperlinkTextBlock shows its Alias, or its Url once the alias is empty, and that
 * only the https URL reaches the desktop opener, whether a URL is passed to OpenUrl directly or
 * the link is clicked.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Styles.Avalonia.Controls;
using Xunit;
using static Styles.Avalonia.Tests.StyleSetTests;

namespace Styles.Avalonia.Tests;

public class HyperlinkTests
{
    [AvaloniaFact]
    public void Text_is_the_alias_else_the_url_and_a_press_opens_only_http_urls()
    {
        const string url = "https://example.org/a?b=1";
        var link = new HyperlinkTextBlock { Alias = "home", Url = url };
        Assert.Equal("home", link.Text);
        link.Alias = "";
        Assert.Equal(url, link.Text);

        // The desktop's opener is the stand-in in stubs/, which records each URL it is handed.
        var stubs = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test output folder to the first ancestor that holds stubs/xdg-open.
        while (!File.Exists(Path.Combine(stubs.FullName, "stubs", "xdg-open")))
        {
            stubs = stubs.Parent!;
        }
        string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
        Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
        // Putting the stubs folder first on the colon-separated PATH makes its xdg-open win the
        // lookup, and XDG_OPEN_LOG names the fresh file this test reads.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs.FullName, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));

        foreach (var ignored in new[] { "ftp://example.org/a", "file:///etc/passwd", "example.org", " " })
        {
            ignored.OpenUrl();
        }
        // Headless drawing gives the glyphs no hit area, so the background takes the press.
        link.Background = Brushes.Transparent;
        Click(Show((_, _) => { }, new StackPanel { Children = { link } }), link);
        // The opener runs apart from the test, so this waits up to 100 × 50 ms = 5 s for the log,
        // then 200 ms more so that any later line would also be caught.
        for (int i = 0; i < 100 && !File.Exists(log); i++)
        {
            Thread.Sleep(50);
        }
        Thread.Sleep(200);
        Assert.Equal(new[] { url }, File.ReadAllLines(log));
    }
}
