/*
 * Styles the combo box and its drop-down items as two separate style collections. Each Populate
 * method adds one parent Style whose child styles use Nesting() to stand for the parent selector,
 * so they match only within what the parent matches; each Build method wraps that in a new
 * collection. The hover and selected styles set values on the named template parts border and
 * PART_ContentPresenter, and depend on the templates holding them.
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
    /// The combo box style file's resources; it has no template that looks anything up.
    /// </summary>
    internal sealed class ComboBoxResources : ResourceDictionary
    {
        /// <summary>
        /// Shared empty instance, created when the class is first used.
        /// </summary>
        public static readonly ComboBoxResources Singleton = new ComboBoxResources();
    }

    public partial class TextBoxStyles
    {
        /// <summary>
        /// Adds to the caller's collection without clearing it, so repeated calls add repeated
        /// styles.
        /// </summary>
        public static void PopulateComboBoxStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Looks like the text boxes: white, light grey border, blue border while hovered.
            styles.Add(new Style(selector => selector.OfType<ComboBox>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,2,4,2)},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
                    {
                        // Nesting() stands for the parent ComboBox selector, so this matches the
                        // Border named border in a hovered ComboBox's template; only its brush
                        // changes, and the thickness set above stays.
                        Setters =
                        {
                            new Setter{Property=Border.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4283007692)},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Returns a fresh collection holding this include alone.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildComboBoxStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateComboBoxStyleInclude1(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Items get the same padding as the closed box, 4 across and 2 down.
        /// </summary>
        public static void PopulateComboBoxStyleInclude2(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Drop-down items are tinted while hovered and take the checked blue while selected.
            styles.Add(new Style(selector => selector.OfType<ComboBoxItem>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,2,4,2)},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        // A selected item under the pointer matches both nested styles; the
                        // selected one comes later, so its background takes precedence.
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
        /// As with the first include, a new collection per call.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildComboBoxStyleInclude2(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateComboBoxStyleInclude2(serviceProvider, styles);
            return styles;
        }
    }
}
