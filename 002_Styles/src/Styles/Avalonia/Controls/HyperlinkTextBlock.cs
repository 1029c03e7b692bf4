/*
 * A text block that acts as a clickable link. Text shows Alias when it is non-empty and Url
 * otherwise. A pointer press hands Url to the OpenUrl extension, which checks it and launches it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace Styles.Avalonia.Controls;

public class HyperlinkTextBlock : TextBlock
{
    public static readonly DirectProperty<HyperlinkTextBlock, string?> UrlProperty =
        AvaloniaProperty.RegisterDirect<HyperlinkTextBlock, string?>(nameof(Url),
            o => o.Url,
            (o, v) => o.Url = v);

    public static readonly DirectProperty<HyperlinkTextBlock, string?> AliasProperty =
        AvaloniaProperty.RegisterDirect<HyperlinkTextBlock, string?>(nameof(Alias),
            o => o.Alias,
            (o, v) => o.Alias = v);


    private string? _url;
    private string? _alias;

    public string? Url
    {
        get => _url;
        set
        {
            SetAndRaise(UrlProperty, ref _url, value);
            // Text follows Url only while no alias is set. Setting Alias to "Docs" and then Url to
            // an address keeps showing "Docs".
            if (string.IsNullOrEmpty(_alias))
            {
                Text = _url;
            }
        }
    }

    public string? Alias
    {
        get => _alias;
        set
        {
            SetAndRaise(AliasProperty, ref _alias, value);
            // Clearing the alias makes the text fall back to the stored url.
            if (string.IsNullOrEmpty(_alias))
            {
                Text = _url;
            }
            else
            {
                Text = _alias;
            }
        }
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        // The base handler runs first. A null or empty Url opens nothing.
        if (!string.IsNullOrEmpty(Url))
        {
            Url.OpenUrl();
        }
    }
}
