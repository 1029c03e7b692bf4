/*
 * Provides two style sets for tabs. The first gives the tab control its background and border. The
 * second tints the selected tab item by reaching into its template for the content presenter named
 * PART_ContentPresenter. Each Populate method appends one Style to a collection the caller owns,
 * and each Build method creates a fresh collection and fills it through the matching Populate
 * call. Neither method reads the service provider, and neither set depends on the other.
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
    /// The tab control style file's resources; it has no template that looks anything up.
    /// </summary>
    internal sealed class TabControlResources : ResourceDictionary
    {
        /// <summary>
        /// A shared instance that is created once, when the type is first used. It holds no
        /// entries.
        /// </summary>
        public static readonly TabControlResources Singleton = new TabControlResources();
    }

    public partial class TextBoxStyles
    {
        /// <summary>
        /// Appends one Style with three setters. Calling it twice on the same collection adds the
        /// Style twice.
        /// </summary>
        public static void PopulateTabControlStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A white tab control in the light grey border the text boxes use.
            styles.Add(new Style(selector => selector.OfType<TabControl>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                }
            });
        }

        /// <summary>
        /// Returns a new collection on each call, so callers never share Style objects.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildTabControlStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTabControlStyleInclude1(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The outer style has no setters of its own. It only scopes its child to TabItem, so
        /// unselected tabs keep whatever background their theme gives them.
        /// </summary>
        public static void PopulateTabControlStyleInclude2(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // The selected tab's header takes the checked blue.
            styles.Add(new Style(selector => selector.OfType<TabItem>())
            {
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":selected").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        // This applies only while the item has the :selected pseudo-class, and
                        // only to a ContentPresenter of that name in its template. A template
                        // without such a part gets no tint.
                        Setters =
                        {
                            new Setter{Property=ContentPresenter.BackgroundProperty,Value=new ImmutableSolidColorBrush(4286955007)},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Builds the selection style set on its own, apart from the tab control's border and
        /// background.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildTabControlStyleInclude2(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTabControlStyleInclude2(serviceProvider, styles);
            return styles;
        }
    }
}
