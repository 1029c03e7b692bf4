/*
 * Builds two style sets for text boxes: a base TextBox style that sets padding, background, border
 * and vertical centering, with nested styles that recolor the template's border on pointer-over
 * and focus; and an IconTextBoxStyle class style that puts an icon button in the inner right
 * content. Each Build method makes a fresh Styles and fills it through its matching Populate
 * method, so a caller can also fill a collection it already holds.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The text box style file's resources; nothing looks them up, as the file box keeps its icon
    /// resource in its own styles.
    /// </summary>
    internal sealed class TextBoxResources : ResourceDictionary
    {
        /// <summary>
        /// One shared instance, created when the type is initialized, with no entries added here.
        /// </summary>
        public static readonly TextBoxResources Singleton = new TextBoxResources();
    }

    public partial class TextBoxStyles
    {
        /// <summary>
        /// Appends to the given collection without clearing it, so calling it twice on one Styles
        /// adds the base style twice.
        /// </summary>
        public static void PopulateTextBoxStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // The base every text box class builds on: white, light grey border that stays on
            // hover, blue while focused.
            styles.Add(new Style(selector => selector.OfType<TextBox>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,4,4,4)},
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                    new Setter{Property=TextBox.VerticalContentAlignmentProperty,Value=VerticalAlignment.Center},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
                    {
                        // Both nested selectors reach into the template for a Border named border;
                        // a template without that name gets neither the hover nor the focus brush.
                        Setters =
                        {
                            new Setter{Property=Border.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                        }
                    },
                    new Style(selector => selector.Nesting().Class(":focus").Template().OfType<Border>().Name("border"))
                    {
                        Setters =
                        {
                            new Setter{Property=Border.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4283007692)},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Returns a new collection on each call, so separate callers never share style objects.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildTextBoxStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTextBoxStyleInclude1(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The selector needs both the TextBox type and the IconTextBoxStyle class, and it sets
        /// vertical padding to 2 where the base style sets 4. The FuncTemplate calls
        /// BuildIconButton on each use, so every matching text box gets its own button.
        /// </summary>
        public static void PopulateTextBoxStyleInclude5(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // An icon box: a flat button at the right end shows the box's icon slot and runs its
            // command slot, both set with IconAttached.
            styles.Add(new Style(selector => selector.OfType<TextBox>().Class("IconTextBoxStyle"))
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,2,4,2)},
                    new Setter{Property=TextBox.InnerRightContentProperty,Value=new FuncTemplate<Control>(IconFileTextBoxTemplates.BuildIconButton)},
                }
            });
        }

        /// <summary>
        /// Same pattern as BuildTextBoxStyleInclude1: a fresh collection per call.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildTextBoxStyleInclude5(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateTextBoxStyleInclude5(serviceProvider, styles);
            return styles;
        }
    }
}
