using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Styles.Avalonia.Controls;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The deferred builders of the file box and icon box styles.
    /// </summary>
    internal static class IconFileTextBoxTemplates
    {
        /// <summary>
        /// The FileDrawingImage resource: a page with a folded corner.
        /// </summary>
        public static object BuildFileDrawingImage(IServiceProvider serviceProvider)
        {
            return new DrawingImage { Drawing = new GeometryDrawing { Brush = new ImmutableSolidColorBrush(4280710591), Geometry = Geometry.Parse("M 0,0 L 9,0 L 14,5 L 14,18 L 0,18 Z M 2,2 L 2,16 L 12,16 L 12,7 L 7,7 L 7,2 Z") } };
        }

        /// <summary>
        /// The SimpleFileBoxButtonTheme template: the FileDrawingImage resource on a flat face.
        /// </summary>
        public static object BuildFileBoxButtonTemplate(IServiceProvider serviceProvider)
        {
            var icon = new Image { Width = 14, Height = 14, Source = (IImage?)new StaticResourceExtension("FileDrawingImage").ProvideValue(serviceProvider) };
            return new Border { Background = Brushes.Transparent, Padding = new Thickness(4, 0, 4, 0), Child = icon };
        }

        /// <summary>
        /// The inner right content of a file box: its file button.
        /// </summary>
        public static object BuildFileButton(IServiceProvider serviceProvider)
        {
            var button = CommandButton();
            button.Classes.Add("SimpleFileBoxButtonTheme");
            return button;
        }

        /// <summary>
        /// The inner right content of an icon box: a flat button showing its icon.
        /// </summary>
        public static Control BuildIconButton()
        {
            var icon = new Image { Width = 16, Height = 16 };
            icon.Bind(Image.SourceProperty, TextBoxBinding(IconAttached.IconProperty));
            var button = CommandButton();
            button.Content = icon;
            button.Background = Brushes.Transparent;
            button.BorderThickness = new Thickness(0);
            button.Padding = new Thickness(2, 0, 2, 0);
            return button;
        }

        /// <summary>
        /// A button that runs the command slot of the text box it sits in.
        /// </summary>
        private static Button CommandButton()
        {
            var button = new Button();
            button.Bind(Button.CommandProperty, TextBoxBinding(IconAttached.CommandProperty));
            button.Bind(Button.CommandParameterProperty, TextBoxBinding(IconAttached.CommandParameterProperty));
            return button;
        }

        private static IBinding TextBoxBinding(AvaloniaProperty property)
        {
            return new CompiledBindingExtension(new CompiledBindingPathBuilder().Ancestor(typeof(TextBox), 0).Property(property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
        }
    }
}
