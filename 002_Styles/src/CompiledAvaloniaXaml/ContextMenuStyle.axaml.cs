using System;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The context menu style file's resources; its template looks nothing up.
    /// </summary>
    internal sealed class ContextMenuResources : ResourceDictionary
    {
        public static readonly ContextMenuResources Singleton = new ContextMenuResources();
    }

    /// <summary>
    /// The context menu template: the menu's bound border around a scroll viewer that holds the
    /// items.
    /// </summary>
    internal static class ContextMenuTemplateClosure
    {
        public static object Build(IServiceProvider serviceProvider)
        {
            var items = XamlIlContext.TemplateBound(XamlIlContext.Named(serviceProvider, "PART_ItemsPresenter", new ItemsPresenter()), ItemsPresenter.ItemsPanelProperty);
            return XamlIlContext.TemplateBound(new Border { Child = new ScrollViewer { Content = items } }, Border.BackgroundProperty, Border.BorderBrushProperty, Border.BorderThicknessProperty, Border.PaddingProperty);
        }
    }
}
