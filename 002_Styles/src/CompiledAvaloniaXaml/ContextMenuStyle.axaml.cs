using System;
using Avalonia.Controls;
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
            return MenuTemplateClosure.BoundBorder(new ScrollViewer { Content = MenuTemplateClosure.Items(serviceProvider) });
        }
    }
}
