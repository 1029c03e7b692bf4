using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The menu style file's resources; its template looks nothing up.
    /// </summary>
    internal sealed class MenuResources : ResourceDictionary
    {
        public static readonly MenuResources Singleton = new MenuResources();
    }

    /// <summary>
    /// The menu template: a border bound to the menu's brushes, thickness and padding around the
    /// items, laid out by the menu's items panel.
    /// </summary>
    internal static class MenuTemplateClosure
    {
        public static object Build(IServiceProvider serviceProvider)
        {
            return BoundBorder(Items(serviceProvider));
        }

        /// <summary>
        /// The items presenter of a menu template, laid out by the menu's items panel.
        /// </summary>
        public static ItemsPresenter Items(IServiceProvider serviceProvider)
        {
            return XamlIlContext.TemplateBound(XamlIlContext.Named(serviceProvider, "PART_ItemsPresenter", new ItemsPresenter()), ItemsPresenter.ItemsPanelProperty);
        }

        /// <summary>
        /// A border bound to the menu's background, border brush, border thickness and padding.
        /// </summary>
        public static Border BoundBorder(Control child)
        {
            return XamlIlContext.TemplateBound(new Border { Child = child }, Border.BackgroundProperty, Border.BorderBrushProperty, Border.BorderThicknessProperty, Border.PaddingProperty);
        }
    }

    public partial class TextBoxStyles
    {
        public static void PopulateMenuStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Menu items get a roomier padding than the theme's and black text.
            styles.Add(new Style(selector => selector.OfType<MenuItem>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(8,4,8,4)},
                    new Setter{Property=TemplatedControl.ForegroundProperty,Value=new ImmutableSolidColorBrush(4278190080)},
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildMenuStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateMenuStyleInclude1(serviceProvider, styles);
            return styles;
        }

        public static void PopulateMenuStyleInclude2(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A hovered item is tinted light blue, a selected one (open or keyboard-focused) stronger.
            styles.Add(new Style(selector => selector.OfType<MenuItem>())
            {
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("root"))
                    {
                        Setters =
                        {
                            new Setter{Property=Border.BackgroundProperty,Value=new ImmutableSolidColorBrush(4288136179)},
                        }
                    },
                    new Style(selector => selector.Nesting().Class(":selected").Template().OfType<Border>().Name("root"))
                    {
                        Setters =
                        {
                            new Setter{Property=Border.BackgroundProperty,Value=new ImmutableSolidColorBrush(4286955007)},
                        }
                    },
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildMenuStyleInclude2(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateMenuStyleInclude2(serviceProvider, styles);
            return styles;
        }
    }
}
