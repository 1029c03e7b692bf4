/*
 * Styles list box items. A base setter gives each item its padding, and two nested styles reach
 * into the item's template to recolour the content presenter named PART_ContentPresenter while the
 * item is hovered or selected. Populate appends to a collection the caller owns, and Build wraps
 * that call in a new collection. The selected style comes after the pointer-over style, so when
 * both pseudo-classes apply, the later style's colour is the one shown.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The list box style file's resources; it has no template that looks anything up.
    /// </summary>
    internal sealed class ListBoxResources : ResourceDictionary
    {
        /// <summary>
        /// A shared instance that is created once, when the type is first used. It holds no
        /// entries.
        /// </summary>
        public static readonly ListBoxResources Singleton = new ListBoxResources();
    }

    public partial class TextBoxStyles
    {
        public static void PopulateListBoxStyleInclude(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Items are tinted while hovered and take the checked blue while selected, as in the
            // combo box drop-down.
            styles.Add(new Style(selector => selector.OfType<ListBoxItem>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,2,4,2)},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        // The setter reaches the presenter by name and type inside the item's
                        // template. If a theme's ListBoxItem template has no ContentPresenter
                        // called PART_ContentPresenter, this nested style matches nothing and the
                        // item stays untinted.
                        Setters =
                        {
                            new Setter{Property=ContentPresenter.BackgroundProperty,Value=new ImmutableSolidColorBrush(4288136179)},
                        }
                    },
                    new Style(selector => selector.Nesting().Class(":selected").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        Setters =
                        {
                            new Setter{Property=ContentPresenter.BackgroundProperty,Value=new ImmutableSolidColorBrush(4286955007)},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Returns a new collection on each call, holding the single item Style with its two nested
        /// children.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildListBoxStyleInclude(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateListBoxStyleInclude(serviceProvider, styles);
            return styles;
        }
    }
}
