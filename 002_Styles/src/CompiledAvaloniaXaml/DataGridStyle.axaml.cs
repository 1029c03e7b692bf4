/*
 * Builds three independent style sets: one for the data grid itself, one for its column headers,
 * and one for text boxes that carry the DataGridTextBoxStyle class. Each set has a Populate method
 * that appends one Style to a Styles collection the caller owns, and a Build method that creates a
 * fresh collection and fills it through that Populate method. A caller can therefore merge a set
 * into existing styles or get a standalone collection. None of the three Populate methods reads
 * the service provider; it is only passed through. No set depends on another having been added
 * first.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The data grid style file's resources; it has no template that looks anything up.
    /// </summary>
    internal sealed class DataGridResources : ResourceDictionary
    {
        /// <summary>
        /// A shared instance that is created once, when the type is first used. No entries are
        /// added to it, so it stays an empty dictionary.
        /// </summary>
        public static readonly DataGridResources Singleton = new DataGridResources();
    }

    public partial class TextBoxStyles
    {
        /// <summary>
        /// Appends rather than replaces, so calling it twice on the same collection adds a second
        /// identical Style.
        /// </summary>
        public static void PopulateDataGridStyleInclude1(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // A white grid in the light grey border, with grey lines between rows and columns.
            styles.Add(new Style(selector => selector.OfType<DataGrid>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=TemplatedControl.BorderBrushProperty,Value=new ImmutableSolidColorBrush(4292401368)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(1,1,1,1)},
                    new Setter{Property=DataGrid.GridLinesVisibilityProperty,Value=DataGridGridLinesVisibility.All},
                    new Setter{Property=DataGrid.HorizontalGridLinesBrushProperty,Value=new ImmutableSolidColorBrush(4292072403)},
                    new Setter{Property=DataGrid.VerticalGridLinesBrushProperty,Value=new ImmutableSolidColorBrush(4292072403)},
                }
            });
        }

        /// <summary>
        /// Returns a new collection on every call, so two callers never share the same Style
        /// objects.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildDataGridStyleInclude1(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            // The collection must exist before it is populated; this method is the only place that
            // pairs the two steps.
            PopulateDataGridStyleInclude1(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The header's horizontal padding of 4 is the same as the one the DataGridTextBoxStyle
        /// editor uses in the third set.
        /// </summary>
        public static void PopulateDataGridStyleInclude2(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // Column headers sit on light grey with centred black text.
            styles.Add(new Style(selector => selector.OfType<DataGridColumnHeader>())
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294111986)},
                    new Setter{Property=TemplatedControl.ForegroundProperty,Value=new ImmutableSolidColorBrush(4278190080)},
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,0,4,0)},
                    new Setter{Property=ContentControl.HorizontalContentAlignmentProperty,Value=HorizontalAlignment.Center},
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildDataGridStyleInclude2(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            // Fills the new collection with the single header Style before handing it back.
            PopulateDataGridStyleInclude2(serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The selector matches only text boxes with the exact DataGridTextBoxStyle class. Plain
        /// text boxes elsewhere in the window keep their own padding, border and background.
        /// </summary>
        public static void PopulateDataGridStyleInclude3(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // The cell editor that SimpleDataGridTextColumn marks fills the cell with no border of
            // its own, its text at the 4-pixel margin of the display cells.
            styles.Add(new Style(selector => selector.OfType<TextBox>().Class("DataGridTextBoxStyle"))
            {
                Setters =
                {
                    new Setter{Property=TemplatedControl.PaddingProperty,Value=new Thickness(4,0,4,0)},
                    new Setter{Property=TemplatedControl.BorderThicknessProperty,Value=new Thickness(0,0,0,0)},
                    new Setter{Property=TemplatedControl.BackgroundProperty,Value=new ImmutableSolidColorBrush(4294967295)},
                    new Setter{Property=TextBox.VerticalContentAlignmentProperty,Value=VerticalAlignment.Center},
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildDataGridStyleInclude3(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            // Fills the new collection with the single editor Style before handing it back.
            PopulateDataGridStyleInclude3(serviceProvider, styles);
            return styles;
        }
    }
}
