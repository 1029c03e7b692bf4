/*
 * Builds the button's look as four separate style collections: a base style for every Button, then
 * hover, pressed and disabled styles. Each Populate method adds its one Style to a collection the
 * caller passes in, and the matching Build method wraps that in a new collection of its own. The
 * hover and pressed styles set values on the template part named PART_ContentPresenter, so they
 * depend on the Button template holding a ContentPresenter of that name. The service provider
 * parameter goes unused in all of them.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The button style file's resources; it has no template that looks anything up.
    /// </summary>
    internal sealed class ButtonResources : ResourceDictionary
    {
        /// <summary>
        /// One shared, empty instance, created when the class is first used.
        /// </summary>
        public static readonly ButtonResources Singleton = new ButtonResources();
    }

    public partial class TextBoxStyles
    {
        /// <summary>
        /// Adds to the caller's collection without clearing it, so a second call adds a second
        /// copy.
        /// </summary>
        public static void PopulateButtonStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A near-white button with the text boxes' light grey border and centred content.
            styles.Add(new Style(selector => selector.OfType<Button>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294506744)},
                    new Setter{Property=TemplatedControl.ForegroundProperty,Value=new ImmutableSolidColorBrush(4278190080)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(12,4,12,4)},
                    new Setter{Property=TemplatedControl.CornerRadiusProperty,Value=new CornerRadius(2,2,2,2)},
                    new Setter{Property=ContentControl.HorizontalContentAlignmentProperty,Value=HorizontalAlignment.Center},
                    new Setter{Property=ContentControl.VerticalContentAlignmentProperty,Value=VerticalAlignment.Center},
                }
            });
        }

        /// <summary>
        /// Each call returns a new collection holding only this include's style.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildButtonStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateButtonStyleInclude1(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The setters target the presenter inside the template, not the Button, so the Button's
        /// own Background and BorderBrush values stay as set above.
        /// </summary>
        public static void PopulateButtonStyleInclude2(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Hover darkens the face a little and draws the border in the checked blue.
            styles.Add(new Style(selector => selector.OfType<Button>().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
            {
                Setters =
                {
                    new Setter{Property=ContentPresenter.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294111986)},
                    new Setter{Property=ContentPresenter.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4280710591)},
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildButtonStyleInclude2(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateButtonStyleInclude2(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// A pressed button is usually also under the pointer, so both selectors match at once;
        /// only the background is set here, so the hover border stays.
        /// </summary>
        public static void PopulateButtonStyleInclude3(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A pressed button turns light blue; this include follows the hover one, so it wins.
            styles.Add(new Style(selector => selector.OfType<Button>().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
            {
                Setters =
                {
                    new Setter{Property=ContentPresenter.BackgroundProperty,Value=new ImmutableSolidColorBrush(4288136179)},
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildButtonStyleInclude3(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateButtonStyleInclude3(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Opacity on the Button fades its whole visual subtree, border and content alike.
        /// </summary>
        public static void PopulateButtonStyleInclude4(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A disabled button fades to the same 0.6 opacity as a disabled check box.
            styles.Add(new Style(selector => selector.OfType<Button>().Class(":disabled"))
            {
                Setters =
                {
                    new Setter{Property=Visual.OpacityProperty,Value=0.6},
                }
            });
        }

        /// <summary>
        /// Like the other Build methods, a fresh collection on every call.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildButtonStyleInclude4(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateButtonStyleInclude4(serviceProvider, styles);
            return styles;
        }
    }
}
