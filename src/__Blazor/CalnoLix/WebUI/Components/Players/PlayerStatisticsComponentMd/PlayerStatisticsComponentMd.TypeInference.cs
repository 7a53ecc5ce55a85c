/*
 * Provides static helpers that each add one MudBlazor PropertyColumn to a render tree, with the
 * row type and property type as generic arguments matching the lambda passed in. The data grid in
 * PlayerStatisticsComponentMd calls one helper per column, in display order. Each helper writes
 * only the parameters its column sets, each paired with a sequence number from the caller. Every
 * helper opens the column, adds its parameters and closes it, leaving the builder at the nesting
 * depth it found.
 */
namespace __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsComponentMd
{
    /// <summary>
    /// Internal, so only code in this assembly can call these helpers.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Tournament column helper: sets Property, Title, Filterable, Sortable, cell and header
        /// classes, and a CellTemplate. The caller passes null for syntheticArg and supplies T and
        /// TProperty explicitly.
        /// </summary>
        public static void CreatePropertyColumn_0<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, global::MudBlazor.MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int titleSeq, string title, int filterableSeq, bool? filterable, int sortableSeq, bool? sortable, int cellClassSeq, string cellClass, int headerClassSeq, string headerClass, int cellTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<T>> cellTemplate)
        {
            // Each parameter comes with its own sequence argument, so the renderer can track it
            // across renders. The caller's numbers must be distinct and increasing for this to
            // hold.
            builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(titleSeq, "Title", title);
            builder.AddComponentParameter(filterableSeq, "Filterable", filterable);
            builder.AddComponentParameter(sortableSeq, "Sortable", sortable);
            builder.AddComponentParameter(cellClassSeq, "CellClass", cellClass);
            builder.AddComponentParameter(headerClassSeq, "HeaderClass", headerClass);
            builder.AddComponentParameter(cellTemplateSeq, "CellTemplate", cellTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Date column helper: it takes no Title but adds Format and a HeaderTemplate. Format is
        /// applied to the TProperty value, which the view sets to DateTime.
        /// </summary>
        public static void CreatePropertyColumn_1<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, global::MudBlazor.MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int filterableSeq, bool? filterable, int sortableSeq, bool? sortable, int formatSeq, string format, int cellClassSeq, string cellClass, int headerClassSeq, string headerClass, int headerTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.HeaderContext<T>> headerTemplate)
        {
            builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(filterableSeq, "Filterable", filterable);
            builder.AddComponentParameter(sortableSeq, "Sortable", sortable);
            builder.AddComponentParameter(formatSeq, "Format", format);
            builder.AddComponentParameter(cellClassSeq, "CellClass", cellClass);
            builder.AddComponentParameter(headerClassSeq, "HeaderClass", headerClass);
            builder.AddComponentParameter(headerTemplateSeq, "HeaderTemplate", headerTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Place column helper. It is the only helper here that takes both a HeaderTemplate and a
        /// CellTemplate, and it sets no Title, Format, Filterable or Sortable.
        /// </summary>
        public static void CreatePropertyColumn_2<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, global::MudBlazor.MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int cellClassSeq, string cellClass, int headerClassSeq, string headerClass, int headerTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.HeaderContext<T>> headerTemplate, int cellTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.CellContext<T>> cellTemplate)
        {
            builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(cellClassSeq, "CellClass", cellClass);
            builder.AddComponentParameter(headerClassSeq, "HeaderClass", headerClass);
            builder.AddComponentParameter(headerTemplateSeq, "HeaderTemplate", headerTemplate);
            builder.AddComponentParameter(cellTemplateSeq, "CellTemplate", cellTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Helpers 3, 4 and 5 have identical signatures and bodies: Property, Format, cell and
        /// header classes, and a HeaderTemplate. The view calls this one for AverageBonus with a
        /// double property and F2.
        /// </summary>
        public static void CreatePropertyColumn_3<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, global::MudBlazor.MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int formatSeq, string format, int cellClassSeq, string cellClass, int headerClassSeq, string headerClass, int headerTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.HeaderContext<T>> headerTemplate)
        {
            builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(formatSeq, "Format", format);
            builder.AddComponentParameter(cellClassSeq, "CellClass", cellClass);
            builder.AddComponentParameter(headerClassSeq, "HeaderClass", headerClass);
            builder.AddComponentParameter(headerTemplateSeq, "HeaderTemplate", headerTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Same shape as CreatePropertyColumn_3, called for AverageBonusWon.
        /// </summary>
        public static void CreatePropertyColumn_4<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, global::MudBlazor.MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int formatSeq, string format, int cellClassSeq, string cellClass, int headerClassSeq, string headerClass, int headerTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.HeaderContext<T>> headerTemplate)
        {
            builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(formatSeq, "Format", format);
            builder.AddComponentParameter(cellClassSeq, "CellClass", cellClass);
            builder.AddComponentParameter(headerClassSeq, "HeaderClass", headerClass);
            builder.AddComponentParameter(headerTemplateSeq, "HeaderTemplate", headerTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// Same shape again, called for AverageBonusLost.
        /// </summary>
        public static void CreatePropertyColumn_5<T, TProperty>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, global::MudBlazor.MudDataGrid<T> syntheticArg, int propertySeq, global::System.Linq.Expressions.Expression<global::System.Func<T, TProperty>> property, int formatSeq, string format, int cellClassSeq, string cellClass, int headerClassSeq, string headerClass, int headerTemplateSeq, global::Microsoft.AspNetCore.Components.RenderFragment<global::MudBlazor.HeaderContext<T>> headerTemplate)
        {
            builder.OpenComponent<global::MudBlazor.PropertyColumn<T, TProperty>>(seq);
            builder.AddComponentParameter(propertySeq, "Property", property);
            builder.AddComponentParameter(formatSeq, "Format", format);
            builder.AddComponentParameter(cellClassSeq, "CellClass", cellClass);
            builder.AddComponentParameter(headerClassSeq, "HeaderClass", headerClass);
            builder.AddComponentParameter(headerTemplateSeq, "HeaderTemplate", headerTemplate);
            // CloseComponent ends this column, so the next helper call adds a sibling column
            // rather than a child of this one.
            builder.CloseComponent();
        }
    }
}
