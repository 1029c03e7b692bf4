/*
 * Builds Avalonia style collections for TextBox controls that carry particular style classes, plus
 * one Button class used by the file-picking text box. Each Populate method appends Style objects
 * to a caller-supplied Styles collection. Each of these carries setters and nested child styles
 * for pseudo-classes, template parts or property values. Each Build method creates an empty
 * collection, fills it through the matching Populate method and returns it. The icon-file group
 * also installs a resource dictionary and template builders from IconFileTextBoxTemplates. These
 * are passed the service provider given to Populate and run only when first needed.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    public partial class TextBoxStyles
    {
        /// <summary>
        /// Appends one style rather than replacing the collection's contents, so anything already
        /// in styles is kept. The setters make a multi-line box: zero padding, vertical stretch,
        /// wrapping and AcceptsReturn true.
        /// </summary>
        public static void PopulateHeightTextBoxStyles(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Matches only TextBox instances whose Classes contain HeightTextBoxStyle; a plain
            // TextBox is untouched.
            styles.Add(new Style(selector => selector.OfType<TextBox>().Class("HeightTextBoxStyle"))
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(0,0,0,0)},
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=Layoutable.VerticalAlignmentProperty,Value=VerticalAlignment.Stretch},
                    new Setter{Property=TextBox.TextWrappingProperty,Value=TextWrapping.Wrap},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TextBox.AcceptsReturnProperty,Value=true},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
                    {
                        // Nesting() stands for the parent TextBox selector, and Template() reaches
                        // into its control template for the Border named "border". If the applied
                        // template has no Border with that name, this setter and the :focus one
                        // below match nothing and fail silently. The hover brush value equals the
                        // base BorderBrush value, so hovering shows no colour change; only focus
                        // uses a different value.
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
        /// Pairs with PopulateHeightTextBoxStyles and returns a fresh collection holding that
        /// single style.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildHeightTextBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateHeightTextBoxStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Adds two independent styles, one per class, so a box picks one by its class name.
        /// </summary>
        public static void PopulateInputTextBoxStyles(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Besides the hover and focus border rules, a read-only box is drawn at 0.6 opacity;
            // the nested PropertyEquals child re-evaluates whenever IsReadOnly changes.
            styles.Add(new Style(selector => selector.OfType<TextBox>().Class("InputTextBoxStyle"))
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,4,4,4)},
                    new Setter{Property=Layoutable.VerticalAlignmentProperty,Value=VerticalAlignment.Center},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(2,2,2,2)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4294111986)},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
                    {
                        // Same value as the base BorderBrush above, which keeps the border colour
                        // steady under the pointer.
                        Setters =
                        {
                            new Setter{Property=Border.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4294111986)},
                        }
                    },
                    new Style(selector => selector.Nesting().Class(":focus").Template().OfType<Border>().Name("border"))
                    {
                        Setters =
                        {
                            new Setter{Property=Border.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4288136179)},
                        }
                    },
                    new Style(selector => selector.Nesting().PropertyEquals(TextBox.IsReadOnlyProperty, true))
                    {
                        Setters =
                        {
                            new Setter{Property=Visual.OpacityProperty,Value=0.6},
                        }
                    },
                }
            });
            // Same padding and alignment as InputTextBoxStyle but with a 1-unit instead of 2-unit
            // border, a different base brush value, and no opacity change for read-only boxes.
            styles.Add(new Style(selector => selector.OfType<TextBox>().Class("B1InputTextBoxStyle"))
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,4,4,4)},
                    new Setter{Property=Layoutable.VerticalAlignmentProperty,Value=VerticalAlignment.Center},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
                    {
                        // A focused read-only box matches both the plain :focus style and the
                        // read-only :focus style further down. The read-only one comes later in
                        // Children, so for equally matching styles Avalonia applies it last. Its
                        // brush value equals the base value, so a read-only box does not show the
                        // focus colour.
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
                    new Style(selector => selector.Nesting().PropertyEquals(TextBox.IsReadOnlyProperty, true).Class(":focus").Template().OfType<Border>().Name("border"))
                    {
                        Setters =
                        {
                            new Setter{Property=Border.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Returns a new collection holding both InputTextBoxStyle and B1InputTextBoxStyle.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildInputTextBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateInputTextBoxStyles(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Sets up the shared file icon resource first, then a Button style and the
        /// IconFileTextBoxStyle that places that button inside the text box.
        /// </summary>
        public static void PopulateIconFileTextBoxStyles(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // AddDeferred stores a factory instead of an object. BuildFileDrawingImage runs only
            // when "FileDrawingImage" is first looked up, and it receives the serviceProvider
            // passed to this method.
            var resources = new ResourceDictionary();
            resources.AddDeferred("FileDrawingImage", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(IconFileTextBoxTemplates.BuildFileDrawingImage, serviceProvider));
            // Assignment replaces whatever Resources the passed collection already had, so callers
            // must not rely on earlier entries there.
            styles.Resources = resources;
            // Buttons with the SimpleFileBoxButtonTheme class get an arrow cursor and a control
            // template whose content is produced by BuildFileBoxButtonTemplate each time the
            // template is applied.
            styles.Add(new Style(selector => selector.OfType<Button>().Class("SimpleFileBoxButtonTheme"))
            {
                Setters =
                {
                    new Setter{Property=InputElement.CursorProperty,Value=new Cursor(StandardCursorType.Arrow)},
                    new Setter{Property=TemplatedControl.TemplateProperty,Value=new ControlTemplate{TargetType=typeof(ToggleButton),Content=XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(IconFileTextBoxTemplates.BuildFileBoxButtonTemplate, serviceProvider)}},
                }
            });
            // Styles a single-line file text box with white-background-free padding of 4 by 2 and
            // the same hover and focus border pattern as the other boxes.
            styles.Add(new Style(selector => selector.OfType<TextBox>().Class("IconFileTextBoxStyle"))
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,2,4,2)},
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=Layoutable.VerticalAlignmentProperty,Value=VerticalAlignment.Center},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                },
                Children =
                {
                    new Style(selector => selector.Nesting().Class(":pointerover").Template().OfType<Border>().Name("border"))
                    {
                        // Hover value equals the base BorderBrush, so only focus changes the
                        // border.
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
                    new Style(selector => selector.Nesting().PropertyEquals(TextBox.AcceptsReturnProperty, false).PropertyEquals(TextBox.IsReadOnlyProperty, false))
                    {
                        Setters =
                        {
                            new Setter{Property=TextBox.InnerRightContentProperty,Value=new Template{Content=XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(IconFileTextBoxTemplates.BuildFileButton, serviceProvider)}},
                        }
                    },
                }
            });
        }

        /// <summary>
        /// Unlike the other Build methods, this one passes a context built by CreateContext around
        /// the new collection rather than the raw service provider.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildIconFileTextBoxStyles(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            // The deferred builders need a root object, which a root service provider lacks, and
            // the file icon resource is looked up through these styles.
            PopulateIconFileTextBoxStyles(CreateContext(serviceProvider, styles, styles, "avares://Styles.Avalonia/Styles/TextBox/IconFileTextBoxStyle.axaml"), styles);
            // The returned collection owns the FileDrawingImage resource, so the icon resolves
            // only while these styles are part of the lookup chain.
            return styles;
        }
    }
}
