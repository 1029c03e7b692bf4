/*
 * Builds Avalonia `Styles` collections for menus, buttons, text boxes, check boxes, grids and
 * other controls. Each public Create method makes an empty `Styles`, passes it to the matching
 * Build method, and returns it once filled. A Build method starts with `CreateContext`, which
 * roots a XamlIl runtime context at that collection and ties it to a per-control resources object
 * and an avares URI. Most Build methods then bracket the nested include builders between
 * `PushParent` and `PopParent`, giving each builder a fresh root service provider from the same
 * context. Every Build method ends by completing the context's name scope. Control templates go
 * through `CreateTemplate`, so their visual content is built lazily from a static builder pointer.
 */
namespace CompiledAvaloniaXaml {
    using System;
    using System.ComponentModel;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Markup.Xaml.XamlIl.Runtime;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;

    [EditorBrowsable (EditorBrowsableState.Never)]
    public partial class TextBoxStyles {

        /// <summary>
        /// Sets both `RootObject` and `IntermediateRoot` to the `Styles` being filled, so anything
        /// built under this context sees that collection as its root. The `resources` object is
        /// passed as the only entry of the context's object array.
        /// </summary>
        private static XamlIlContext.Context<Styles> CreateContext (IServiceProvider serviceProvider, Styles root, object resources, string uri)
        {
            var context = new XamlIlContext.Context<Styles> (serviceProvider, new object[] { resources }, uri);
            context.RootObject = root;
            context.IntermediateRoot = root;
            return context;
        }

        /// <summary>
        /// Casts the unmanaged function pointer to `nint` and hands it, with the context, to
        /// `DeferredTransformationFactoryV3&lt;Control&gt;`. The result becomes the template's
        /// `Content`, so `build` runs when the template is applied, not here. Callers pass the
        /// address of a static method such as `&amp;MenuTemplateClosure.Build`, which is why the
        /// method and its callers are `unsafe`.
        /// </summary>
        private static unsafe ControlTemplate CreateTemplate (delegate*<IServiceProvider, object> build, IServiceProvider context)
        {
            return new ControlTemplate { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control> ((nint)build, context) };
        }

        /// <summary>
        /// Adds the two nested includes first and the `Menu` type style last, giving a collection
        /// of three entries. The order matters, because in an Avalonia `Styles` collection, entries
        /// added later win when their setters conflict with earlier ones.
        /// </summary>
        public static unsafe void BuildMenuStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, MenuResources.Singleton, "avares://Styles.Avalonia/Styles/Menu/MenuStyle.axaml");
            // The collection is the current parent while the includes are built. `PopParent` must
            // mirror this call before the name scope is completed.
            context.PushParent (styles);
            // Each include gets its own root service provider, but all of them wrap the same
            // context, so they share its root object and resources.
            styles.Add (BuildMenuStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildMenuStyleInclude2 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            // The `null` first argument means the type selector has no preceding selector, so it
            // matches `Menu` controls directly.
            var menuStyle = new Style { Selector = Selectors.OfType (null, typeof (Menu)) };
            // The template is stored unbuilt; `MenuTemplateClosure.Build` runs once per templated
            // `Menu`, using the context captured here.
            menuStyle.Setters.Add (new Setter (TemplatedControl.TemplateProperty, CreateTemplate (&MenuTemplateClosure.Build, context)));
            styles.Add (menuStyle);
            context.PopParent ();
            // Runs after every item has been added, so no names are registered into the scope
            // after it is closed.
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Convenience wrapper for callers without an existing `Styles` instance. The same pattern
        /// repeats for every control below.
        /// </summary>
        public static Styles CreateMenuStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildMenuStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Builds the `ContextMenu` style directly rather than through includes. No parent is
        /// pushed here, and the context is used only by the template and the final name-scope
        /// completion.
        /// </summary>
        public static unsafe void BuildContextMenuStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, ContextMenuResources.Singleton, "avares://Styles.Avalonia/Styles/ContextMenu/ContextMenuStyle.axaml");
            var contextMenuStyle = new Style { Selector = Selectors.OfType (null, typeof (ContextMenu)) };
            // Brushes are built from fixed packed colour values and shared by every `ContextMenu`
            // this style applies to, since immutable brushes hold no per-control state.
            contextMenuStyle.Setters.Add (new Setter (TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush (4294967295U)));
            contextMenuStyle.Setters.Add (new Setter (TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush (4292072403U)));
            // A uniform border of 1 on each edge and, on the next line, padding of 2 on each edge.
            contextMenuStyle.Setters.Add (new Setter (TemplatedControl.BorderThicknessProperty, new Thickness (1D, 1D, 1D, 1D)));
            contextMenuStyle.Setters.Add (new Setter (TemplatedControl.PaddingProperty, new Thickness (2D, 2D, 2D, 2D)));
            // `DefaultFontFamily` is read once, when the setter is created during this Build call,
            // not each time the style is applied.
            contextMenuStyle.Setters.Add (new Setter (TextBlock.FontFamilyProperty, global::Styles.Avalonia.StaticValue.DefaultFontFamily));
            contextMenuStyle.Setters.Add (new Setter (TemplatedControl.TemplateProperty, CreateTemplate (&ContextMenuTemplateClosure.Build, context)));
            styles.Add (contextMenuStyle);
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns a new collection holding the single `ContextMenu` style.
        /// </summary>
        public static Styles CreateContextMenuStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildContextMenuStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Consists only of two includes, added in this order, with no directly declared style.
        /// </summary>
        public static void BuildTreeViewStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, TreeViewResources.Singleton, "avares://Styles.Avalonia/Styles/TreeView/TreeViewStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildTreeViewStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildTreeViewStyleInclude2 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns the two tree-view includes in a new collection.
        /// </summary>
        public static Styles CreateTreeViewStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildTreeViewStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Four include builders are added in a fixed sequence, so an entry added later can
        /// override setters from an earlier one.
        /// </summary>
        public static void BuildButtonStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, ButtonResources.Singleton, "avares://Styles.Avalonia/Styles/Button/ButtonStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildButtonStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildButtonStyleInclude2 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildButtonStyleInclude3 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildButtonStyleInclude4 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns a collection with the four button includes.
        /// </summary>
        public static Styles CreateButtonStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildButtonStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Like the `ContextMenu` builder, declares one type style directly and pushes no parent.
        /// </summary>
        public static unsafe void BuildHeaderedContentControlStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, HeaderedContentControlResources.Singleton, "avares://Styles.Avalonia/Styles/HeaderedContentControl/HeaderedContentControlStyle.axaml");
            var headeredStyle = new Style { Selector = Selectors.OfType (null, typeof (HeaderedContentControl)) };
            headeredStyle.Setters.Add (new Setter (TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush (4290822336U)));
            headeredStyle.Setters.Add (new Setter (TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush (4294506744U)));
            headeredStyle.Setters.Add (new Setter (TemplatedControl.BorderThicknessProperty, new Thickness (1D, 1D, 1D, 1D)));
            // Padding of 15 on each side, noticeably larger than the 2 used for the context menu.
            headeredStyle.Setters.Add (new Setter (TemplatedControl.PaddingProperty, new Thickness (15D, 15D, 15D, 15D)));
            headeredStyle.Setters.Add (new Setter (TemplatedControl.TemplateProperty, CreateTemplate (&HeaderedContentTemplateClosure.Build, context)));
            styles.Add (headeredStyle);
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns a collection holding the single `HeaderedContentControl` style.
        /// </summary>
        public static Styles CreateHeaderedContentControlStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildHeaderedContentControlStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Two includes in a fixed order under the pushed parent.
        /// </summary>
        public static void BuildComboBoxStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, ComboBoxResources.Singleton, "avares://Styles.Avalonia/Styles/ComboBox/ComboBoxStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildComboBoxStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildComboBoxStyleInclude2 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns the two combo-box includes.
        /// </summary>
        public static Styles CreateComboBoxStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildComboBoxStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Five entries in a fixed order, mixing numbered include builders with ones named for
        /// height, input and icon-file variants. Later entries can override earlier ones.
        /// </summary>
        public static void BuildTextBoxStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, TextBoxResources.Singleton, "avares://Styles.Avalonia/Styles/TextBox/TextBoxStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildTextBoxStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildHeightTextBoxStyles (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildInputTextBoxStyles (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildIconFileTextBoxStyles (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildTextBoxStyleInclude5 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns the five text-box entries in one collection.
        /// </summary>
        public static Styles CreateTextBoxStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildTextBoxStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// The only builder that both declares a type style with nested child styles and adds an
        /// include. The type style is added before the include, the reverse of the menu builder.
        /// </summary>
        public static unsafe void BuildCheckBoxStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, CheckBoxResources.Singleton, "avares://Styles.Avalonia/Styles/CheckBox/CheckBoxStyle.axaml");
            context.PushParent (styles);
            var checkBoxStyle = new Style { Selector = Selectors.OfType (null, typeof (CheckBox)) };
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush (4278190080U)));
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush (4294967295U)));
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush (4292401368U)));
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.BorderThicknessProperty, new Thickness (1D, 1D, 1D, 1D)));
            // A `Thickness` of (4, 0, 0, 0) puts 4 units of padding on the left only, spacing the
            // content from the box.
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.PaddingProperty, new Thickness (4D, 0D, 0D, 0D)));
            checkBoxStyle.Setters.Add (new Setter (ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
            checkBoxStyle.Setters.Add (new Setter (ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.CornerRadiusProperty, new CornerRadius (2D, 2D, 2D, 2D)));
            checkBoxStyle.Setters.Add (new Setter (TemplatedControl.TemplateProperty, CreateTemplate (&CheckBoxTemplateClosure.Build, context)));

            // Reads as `^:pointerover /template/ Border#border`. `Nesting(null)` stands for the
            // enclosing `CheckBox` selector, because this style is added to
            // `checkBoxStyle.Children`. It therefore targets the `Border` named "border" inside
            // the check box's template while the pointer is over it.
            var pointerOverBorder = new Style { Selector = Selectors.Name (Selectors.OfType (Selectors.Template (Selectors.Class (Selectors.Nesting (null), ":pointerover")), typeof (Border)), "border") };
            pointerOverBorder.Setters.Add (new Setter (Border.BorderBrushProperty, new ImmutableSolidColorBrush (4280710591U)));
            checkBoxStyle.Children.Add (pointerOverBorder);

            // Same shape as the pointer-over selector, but keyed on the `:checked` class. It sets
            // both background and border brush of the template's "border".
            var checkedBorder = new Style { Selector = Selectors.Name (Selectors.OfType (Selectors.Template (Selectors.Class (Selectors.Nesting (null), ":checked")), typeof (Border)), "border") };
            checkedBorder.Setters.Add (new Setter (Border.BackgroundProperty, new ImmutableSolidColorBrush (4286955007U)));
            checkedBorder.Setters.Add (new Setter (Border.BorderBrushProperty, new ImmutableSolidColorBrush (4280710591U)));
            checkBoxStyle.Children.Add (checkedBorder);

            // Has no pseudo-class, so it always hides the template `Path` named "checkMark". The
            // `:checked` variant below is added later and sets it back to visible while checked.
            var checkMark = new Style { Selector = Selectors.Name (Selectors.OfType (Selectors.Template (Selectors.Nesting (null)), typeof (global::Avalonia.Controls.Shapes.Path)), "checkMark") };
            checkMark.Setters.Add (new Setter (Visual.IsVisibleProperty, false));
            checkBoxStyle.Children.Add (checkMark);

            // Both this style and the previous one set `IsVisible` on the same `Path`. This one
            // applies only while checked and is added after it.
            var checkedCheckMark = new Style { Selector = Selectors.Name (Selectors.OfType (Selectors.Template (Selectors.Class (Selectors.Nesting (null), ":checked")), typeof (global::Avalonia.Controls.Shapes.Path)), "checkMark") };
            checkedCheckMark.Setters.Add (new Setter (Visual.IsVisibleProperty, true));
            checkBoxStyle.Children.Add (checkedCheckMark);

            // At 0.6 opacity the border stays visible but dimmed while the check box is disabled.
            // Only the "border" element is affected, not the whole control.
            var disabledBorder = new Style { Selector = Selectors.Name (Selectors.OfType (Selectors.Template (Selectors.Class (Selectors.Nesting (null), ":disabled")), typeof (Border)), "border") };
            disabledBorder.Setters.Add (new Setter (Visual.OpacityProperty, 0.6D));
            checkBoxStyle.Children.Add (disabledBorder);

            // Added before the include, so setters in the include can override those of this
            // style.
            styles.Add (checkBoxStyle);
            styles.Add (BuildCheckBoxStyleInclude (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns the `CheckBox` style and its include in one collection.
        /// </summary>
        public static Styles CreateCheckBoxStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildCheckBoxStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Two includes in a fixed order under the pushed parent.
        /// </summary>
        public static void BuildTabControlStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, TabControlResources.Singleton, "avares://Styles.Avalonia/Styles/TabControl/TabControlStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildTabControlStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildTabControlStyleInclude2 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns the two tab-control includes.
        /// </summary>
        public static Styles CreateTabControlStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildTabControlStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// Three includes in a fixed order, where later entries can override earlier ones.
        /// </summary>
        public static void BuildDataGridStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, DataGridResources.Singleton, "avares://Styles.Avalonia/Styles/DataGrid/DataGridStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildDataGridStyleInclude1 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildDataGridStyleInclude2 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            styles.Add (BuildDataGridStyleInclude3 (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns the three data-grid includes.
        /// </summary>
        public static Styles CreateDataGridStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildDataGridStyle (serviceProvider, styles);
            return styles;
        }

        /// <summary>
        /// A single include, still bracketed by `PushParent`/`PopParent` like the other
        /// include-based builders.
        /// </summary>
        public static void BuildListBoxStyle (IServiceProvider serviceProvider, Styles styles)
        {
            var context = CreateContext (serviceProvider, styles, ListBoxResources.Singleton, "avares://Styles.Avalonia/Styles/ListBox/ListBoxStyle.axaml");
            context.PushParent (styles);
            styles.Add (BuildListBoxStyleInclude (XamlIlRuntimeHelpers.CreateRootServiceProviderV3 (context)));
            context.PopParent ();
            context.AvaloniaNameScope.Complete ();
        }

        /// <summary>
        /// Returns a collection holding just the list-box include.
        /// </summary>
        public static Styles CreateListBoxStyle (IServiceProvider serviceProvider)
        {
            var styles = new Styles ();
            BuildListBoxStyle (serviceProvider, styles);
            return styles;
        }
    }
}
