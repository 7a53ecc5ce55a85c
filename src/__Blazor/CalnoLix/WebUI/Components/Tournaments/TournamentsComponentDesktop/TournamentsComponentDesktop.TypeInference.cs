/*
 * Adds the desktop tournament list's generic MudBlazor components to a caller's render tree: a
 * text field, toggle items, numeric fields and data-grid columns. Methods whose components share a
 * parameter set forward to one of three private helpers, and the rest write their frames inline;
 * in both cases a method opens the component, adds its parameters under the sequence numbers
 * handed in and closes it. Every sequence number comes from the caller, so each frame keeps the
 * same number across renders and Blazor's diff can match it. No state is kept between calls.
 */
namespace __Blazor.CalnoLix.WebUI.Components.Tournaments.TournamentsComponentDesktop
{
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.AspNetCore.Components.Rendering;
    using global::MudBlazor;

    /// <summary>
    /// Opens the generic MudBlazor components of the desktop tournaments list with their type
    /// arguments fixed by the caller; argument order matches each call. The MudDataGrid arguments
    /// named syntheticArg are never read; they only fix T.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The name search field; OnKeyUp lets Enter start the search.
        /// </summary>
        public static void CreateMudTextField_0<T>(RenderTreeBuilder builder, int seq, int placeholderSeq, string placeholder, int variantSeq, Variant variant, int classSeq, string cssClass, int onKeyUpSeq, EventCallback<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs> onKeyUp, int valueSeq, T value, int valueChangedSeq, EventCallback<T> valueChanged)
        {
            // Parameters are matched by name, so the order of the calls below only sets the
            // frames' positions, not which property each value reaches.
            builder.OpenComponent<MudTextField<T>>(seq);
            builder.AddComponentParameter(placeholderSeq, "Placeholder", placeholder);
            builder.AddComponentParameter(variantSeq, "Variant", variant);
            builder.AddComponentParameter(classSeq, "Class", cssClass);
            builder.AddComponentParameter(onKeyUpSeq, "OnKeyUp", onKeyUp);
            // Value and ValueChanged together form the two-way binding: the field shows Value and
            // reports every change through ValueChanged, which the caller uses to update its own
            // variable.
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(valueChangedSeq, "ValueChanged", valueChanged);
            // Each method closes its own frame before it returns, so calls can follow one another
            // on the same builder without nesting.
            builder.CloseComponent();
        }

        /// <summary>
        /// _1 to _4: text toggles (video yes/no, past/future); the selected icon is passed as null so
        /// no check mark is drawn.
        /// </summary>
        public static void CreateMudToggleItem_1<T>(RenderTreeBuilder builder, int seq, int valueSeq, T value, int textSeq, string text, int selectedIconSeq, string? selectedIcon)
            => OpenTextToggleItem(builder, seq, valueSeq, value, textSeq, text, selectedIconSeq, selectedIcon);

        /// <summary>
        /// This method is identical to _1 apart from its name. All four toggle wrappers forward to
        /// OpenTextToggleItem, so a change to the toggle parameters belongs there.
        /// </summary>
        public static void CreateMudToggleItem_2<T>(RenderTreeBuilder builder, int seq, int valueSeq, T value, int textSeq, string text, int selectedIconSeq, string? selectedIcon)
            => OpenTextToggleItem(builder, seq, valueSeq, value, textSeq, text, selectedIconSeq, selectedIcon);

        public static void CreateMudToggleItem_3<T>(RenderTreeBuilder builder, int seq, int valueSeq, T value, int textSeq, string text, int selectedIconSeq, string? selectedIcon)
            => OpenTextToggleItem(builder, seq, valueSeq, value, textSeq, text, selectedIconSeq, selectedIcon);

        public static void CreateMudToggleItem_4<T>(RenderTreeBuilder builder, int seq, int valueSeq, T value, int textSeq, string text, int selectedIconSeq, string? selectedIcon)
            => OpenTextToggleItem(builder, seq, valueSeq, value, textSeq, text, selectedIconSeq, selectedIcon);

        /// <summary>
        /// A year toggle drawn as a check box: an empty box when unselected, a ticked one when
        /// selected.
        /// </summary>
        public static void CreateMudToggleItem_5<T>(RenderTreeBuilder builder, int seq, int valueSeq, T value, int unselectedIconSeq, string unselectedIcon, int selectedIconSeq, string selectedIcon)
        {
            // Unlike _1 to _4, this toggle has no Text and sets UnselectedIcon, so its frames are
            // written out here and not sent to OpenTextToggleItem.
            builder.OpenComponent<MudToggleItem<T>>(seq);
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(unselectedIconSeq, "UnselectedIcon", unselectedIcon);
            builder.AddComponentParameter(selectedIconSeq, "SelectedIcon", selectedIcon);
            builder.CloseComponent();
        }

        /// <summary>
        /// _6 and _7: the participant count bounds; clearable so that an emptied field gives null.
        /// </summary>
        public static void CreateMudNumericField_6<T>(RenderTreeBuilder builder, int seq, int labelSeq, string label, int variantSeq, Variant variant, int iconSizeSeq, Size iconSize, int clearableSeq, bool clearable, int valueSeq, T value, int valueChangedSeq, EventCallback<T> valueChanged)
            => OpenNumericField(builder, seq, labelSeq, label, variantSeq, variant, iconSizeSeq, iconSize, clearableSeq, clearable, valueSeq, value, valueChangedSeq, valueChanged);

        public static void CreateMudNumericField_7<T>(RenderTreeBuilder builder, int seq, int labelSeq, string label, int variantSeq, Variant variant, int iconSizeSeq, Size iconSize, int clearableSeq, bool clearable, int valueSeq, T value, int valueChangedSeq, EventCallback<T> valueChanged)
            => OpenNumericField(builder, seq, labelSeq, label, variantSeq, variant, iconSizeSeq, iconSize, clearableSeq, clearable, valueSeq, value, valueChangedSeq, valueChanged);

        /// <summary>
        /// Property column with a Title.
        /// </summary>
        public static void CreatePropertyColumn_8<T, TProperty>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int titleSeq, string title)
        {
            // TProperty is fixed by the return type of the Property expression, for example string
            // for an expression that returns a name.
            builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(titleSeq, "Title", title);
            builder.CloseComponent();
        }

        /// <summary>
        /// _9 and _10: template columns with only a cell template (no header text).
        /// </summary>
        public static void CreateTemplateColumn_9<T>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int cellTemplateSeq, RenderFragment<CellContext<T>> cellTemplate)
            => OpenTemplateColumn(builder, seq, null, null, cellTemplateSeq, cellTemplate);

        /// <summary>
        /// Passes null for both title arguments, so OpenTemplateColumn adds no Title frame at all.
        /// </summary>
        public static void CreateTemplateColumn_10<T>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int cellTemplateSeq, RenderFragment<CellContext<T>> cellTemplate)
            => OpenTemplateColumn(builder, seq, null, null, cellTemplateSeq, cellTemplate);

        /// <summary>
        /// Property column titled by the property's name.
        /// </summary>
        public static void CreatePropertyColumn_11<T, TProperty>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property)
        {
            builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.CloseComponent();
        }

        /// <summary>
        /// Property column whose Title is given before the Property.
        /// </summary>
        public static void CreatePropertyColumn_12<T, TProperty>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int titleSeq, string title, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property)
        {
            // Adds the same two parameters as _8 in the opposite order, to match a call that sets
            // Title before Property.
            builder.OpenComponent<PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(titleSeq, "Title", title);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.CloseComponent();
        }

        /// <summary>
        /// _13 and _14: titled template columns (the two "cancelled" flags).
        /// </summary>
        public static void CreateTemplateColumn_13<T>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int titleSeq, string title, int cellTemplateSeq, RenderFragment<CellContext<T>> cellTemplate)
            => OpenTemplateColumn(builder, seq, titleSeq, title, cellTemplateSeq, cellTemplate);

        /// <summary>
        /// Unlike _9 and _10, this passes the title through, so OpenTemplateColumn adds the Title
        /// frame.
        /// </summary>
        public static void CreateTemplateColumn_14<T>(RenderTreeBuilder builder, int seq, MudDataGrid<T> syntheticArg, int titleSeq, string title, int cellTemplateSeq, RenderFragment<CellContext<T>> cellTemplate)
            => OpenTemplateColumn(builder, seq, titleSeq, title, cellTemplateSeq, cellTemplate);

        /// <summary>
        /// The null icon from _1 to _4 is added as a real parameter value, not skipped, so the
        /// item's SelectedIcon property is set to null.
        /// </summary>
        private static void OpenTextToggleItem<T>(RenderTreeBuilder builder, int seq, int valueSeq, T value, int textSeq, string text, int selectedIconSeq, string? selectedIcon)
        {
            builder.OpenComponent<MudToggleItem<T>>(seq);
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(textSeq, "Text", text);
            builder.AddComponentParameter(selectedIconSeq, "SelectedIcon", selectedIcon);
            builder.CloseComponent();
        }

        /// <summary>
        /// This is the shared body of _6 and _7; the two call sites differ only in the sequence
        /// numbers and values they pass.
        /// </summary>
        private static void OpenNumericField<T>(RenderTreeBuilder builder, int seq, int labelSeq, string label, int variantSeq, Variant variant, int iconSizeSeq, Size iconSize, int clearableSeq, bool clearable, int valueSeq, T value, int valueChangedSeq, EventCallback<T> valueChanged)
        {
            builder.OpenComponent<MudNumericField<T>>(seq);
            builder.AddComponentParameter(labelSeq, "Label", label);
            builder.AddComponentParameter(variantSeq, "Variant", variant);
            builder.AddComponentParameter(iconSizeSeq, "IconSize", iconSize);
            // ValueChanged is an EventCallback<T>, so a cleared field can report null only when T
            // is nullable, such as int?; with a plain int there is no null to send.
            builder.AddComponentParameter(clearableSeq, "Clearable", clearable);
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(valueChangedSeq, "ValueChanged", valueChanged);
            builder.CloseComponent();
        }

        /// <summary>
        /// A null titleSeq acts as the flag for an untitled column, and in that case title is
        /// ignored.
        /// </summary>
        private static void OpenTemplateColumn<T>(RenderTreeBuilder builder, int seq, int? titleSeq, string? title, int cellTemplateSeq, RenderFragment<CellContext<T>> cellTemplate)
        {
            builder.OpenComponent<TemplateColumn<T>>(seq);
            // The check is on titleSeq and not on title, so a titled call with a null title still
            // adds a Title frame, set to null.
            if (titleSeq is not null)
                builder.AddComponentParameter(titleSeq.Value, "Title", title);
            builder.AddComponentParameter(cellTemplateSeq, "CellTemplate", cellTemplate);
            builder.CloseComponent();
        }
    }
}
