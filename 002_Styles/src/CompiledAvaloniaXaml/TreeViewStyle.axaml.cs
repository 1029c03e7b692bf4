/*
 * Provides two style sets for trees. The first sets the tree view's background, border and
 * padding. The second tints the selected item's border named SelectionBorder inside the
 * TreeViewItem template. Each Populate method appends one Style to a collection the caller owns,
 * and each Build method creates a new collection and fills it through the matching Populate call.
 * The service provider is passed along but never read, and the two sets can be added in either
 * order.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The tree view style file's resources; it has no template that looks anything up.
    /// </summary>
    internal sealed class TreeViewResources : ResourceDictionary
    {
        /// <summary>
        /// A shared instance that is created once, when the type is first used. It holds no
        /// entries.
        /// </summary>
        public static readonly TreeViewResources Singleton = new TreeViewResources();
    }

    public partial class TextBoxStyles
    {
        /// <summary>
        /// Unlike the tab control set, this one also sets an inner padding of 2 on every side, so
        /// items sit 2 pixels inside the 1-pixel border.
        /// </summary>
        public static void PopulateTreeViewStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A white tree in the light grey border the text boxes use.
            styles.Add(new Style(selector => selector.OfType<TreeView>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(2,2,2,2)},
                }
            });
        }

        /// <summary>
        /// Returns a new collection on each call, holding only the tree view Style.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildTreeViewStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTreeViewStyleInclude1(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The outer style carries only a child style. Unselected items get nothing from it, so
        /// their background stays as their theme sets it.
        /// </summary>
        public static void PopulateTreeViewStyleInclude2(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // The selected item's header row takes the light blue of a checked box.
            styles.Add(new Style(selector => selector.OfType<TreeViewItem>())
            {
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":selected").Template().OfType<Border>().Name("SelectionBorder"))
                    {
                        // This targets a Border named SelectionBorder in the item's template. A
                        // TreeViewItem template without that named border is not tinted.
                        Setters =
                        {
                            new Setter{Property=Border.BackgroundProperty,Value=new ImmutableSolidColorBrush(4286955007)},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Builds the selection tint on its own, apart from the tree's frame.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildTreeViewStyleInclude2(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTreeViewStyleInclude2(serviceProvider, styles);
            return styles;
        }
    }
}
