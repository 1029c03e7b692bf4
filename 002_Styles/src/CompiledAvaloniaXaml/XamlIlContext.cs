using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The runtime context that the compiled style files are built under, in place of the one the
    /// XAML compiler generates into each assembly, and the helpers their template builders share.
    /// </summary>
    internal static class XamlIlContext
    {
        /// <summary>
        /// Serves what the runtime helpers ask of a style file: the parent stack, the root object,
        /// the name scope and the base uri. Anything else comes from the parent provider, which
        /// may be null.
        /// </summary>
        public sealed class Context<TTarget> : IServiceProvider, IAvaloniaXamlIlParentStackProvider, IRootObjectProvider, IUriContext
        {
            private readonly IServiceProvider? _parent;
            private readonly object[] _resources;
            private readonly List<object> _parents = new List<object>();

            public Context(IServiceProvider? parent, object[] resources, string uri)
            {
                _parent = parent;
                _resources = resources;
                BaseUri = new Uri(uri);
            }

            public TTarget? RootObject { get; set; }

            public object? IntermediateRoot { get; set; }

            public NameScope AvaloniaNameScope { get; } = new NameScope();

            public Uri BaseUri { get; set; }

            /// <summary>
            /// The pushed parents, innermost first, then the resources objects that lookups fall
            /// back to.
            /// </summary>
            public IEnumerable<object> Parents => Enumerable.Reverse(_parents).Concat(_resources);

            object IRootObjectProvider.RootObject => RootObject!;

            object IRootObjectProvider.IntermediateRootObject => IntermediateRoot!;

            public void PushParent(object parent) => _parents.Add(parent);

            public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

            public object? GetService(Type serviceType)
            {
                if (serviceType == typeof(IAvaloniaXamlIlParentStackProvider) || serviceType == typeof(IRootObjectProvider) || serviceType == typeof(IUriContext))
                {
                    return this;
                }
                if (serviceType == typeof(INameScope))
                {
                    return AvaloniaNameScope;
                }
                return _parent?.GetService(serviceType);
            }
        }

        /// <summary>
        /// Names a template part and registers it in the name scope the template is built in.
        /// </summary>
        public static T Named<T>(IServiceProvider serviceProvider, string name, T control) where T : Control
        {
            control.Name = name;
            ((INameScope)serviceProvider.GetService(typeof(INameScope))!).Register(name, control);
            return control;
        }

        /// <summary>
        /// The content presenter of a content control's template, showing the control's content
        /// with the given properties of the control bound as well.
        /// </summary>
        public static ContentPresenter ContentPart(IServiceProvider serviceProvider, params AvaloniaProperty[] properties)
        {
            var content = TemplateBound(Named(serviceProvider, "PART_ContentPresenter", new ContentPresenter()), properties);
            content[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            return content;
        }

        /// <summary>
        /// Binds each given property of a template part to the same property of the templated
        /// control.
        /// </summary>
        public static T TemplateBound<T>(T control, params AvaloniaProperty[] properties) where T : Control
        {
            foreach (var property in properties)
            {
                control.Bind(property, new TemplateBinding(property));
            }
            return control;
        }
    }
}
