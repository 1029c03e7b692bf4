using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The check box style file's resources; its template looks nothing up.
    /// </summary>
    internal sealed class CheckBoxResources : ResourceDictionary
    {
        public static readonly CheckBoxResources Singleton = new CheckBoxResources();
    }

    /// <summary>
    /// The check box template: a bound box named border holding the check mark, beside the
    /// content inside the check box's padding. The CheckBox style addresses both names.
    /// </summary>
    internal static class CheckBoxTemplateClosure
    {
        public static object Build(IServiceProvider serviceProvider)
        {
            var checkMark = XamlIlContext.Named(serviceProvider, "checkMark", new Path { Data = Geometry.Parse("M 0,5 L 2,3 L 4,5 L 8,1 L 10,3 L 4,9 Z"), Stretch = Stretch.Uniform, Margin = new Thickness(3) });
            var border = XamlIlContext.TemplateBound(XamlIlContext.Named(serviceProvider, "border", new Border { Width = 16, Height = 16, Child = checkMark }), Border.BackgroundProperty, Border.BorderBrushProperty, Border.BorderThicknessProperty, Border.CornerRadiusProperty);
            var content = XamlIlContext.ContentPart(serviceProvider, ContentPresenter.ContentTemplateProperty, ContentPresenter.PaddingProperty, ContentPresenter.HorizontalContentAlignmentProperty, ContentPresenter.VerticalContentAlignmentProperty);
            Grid.SetColumn(content, 1);
            return new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*"), Background = Brushes.Transparent, Children = { border, content } };
        }
    }

    public partial class TextBoxStyles
    {
        public static void PopulateCheckBoxStyleInclude(IServiceProvider serviceProvider, global::Avalonia.Styling.Styles styles)
        {
            // The mark is drawn in the checked border's blue on the light blue checked box.
            styles.Add(new Style(selector => selector.OfType<CheckBox>().Class(":checked").Template().OfType<Path>().Name("checkMark"))
            {
                Setters =
                {
                    new Setter{Property=Shape.FillProperty,Value=new ImmutableSolidColorBrush(4280710591)},
                }
            });
        }

        public static global::Avalonia.Styling.Styles BuildCheckBoxStyleInclude(IServiceProvider serviceProvider)
        {
            var styles = new global::Avalonia.Styling.Styles();
            PopulateCheckBoxStyleInclude(serviceProvider, styles);
            return styles;
        }
    }
}
