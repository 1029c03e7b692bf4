using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The headered content control style file's resources; its template looks nothing up.
    /// </summary>
    internal sealed class HeaderedContentControlResources : ResourceDictionary
    {
        public static readonly HeaderedContentControlResources Singleton = new HeaderedContentControlResources();
    }

    /// <summary>
    /// The headered content template: the control's bound border around the header, with the
    /// content below it inside the control's padding.
    /// </summary>
    internal static class HeaderedContentTemplateClosure
    {
        public static object Build(IServiceProvider serviceProvider)
        {
            var header = XamlIlContext.Named(serviceProvider, "PART_HeaderPresenter", new ContentPresenter());
            header[!ContentPresenter.ContentProperty] = new TemplateBinding(HeaderedContentControl.HeaderProperty);
            header[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty);
            DockPanel.SetDock(header, Dock.Top);
            var content = XamlIlContext.ContentPart(serviceProvider, ContentPresenter.ContentTemplateProperty, ContentPresenter.PaddingProperty);
            return XamlIlContext.TemplateBound(new Border { Child = new DockPanel { Children = { header, content } } }, Border.BackgroundProperty, Border.BorderBrushProperty, Border.BorderThicknessProperty);
        }
    }
}
