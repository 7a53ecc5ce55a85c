/*
 * Each helper adds one MudBlazor component to the render tree: it opens the component with its
 * generic argument, sets each parameter under the sequence number passed in for it, and closes it.
 * The caller's sequence numbers decide how the renderer matches frames between renders. The three
 * select-item helpers forward to OpenSelectItem, which does the building.
 */
namespace __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentDesktop
{
    /// <summary>
    /// Opens the generic MudBlazor components of the desktop player statistics filter with their T
    /// fixed by the caller; argument order matches the calls.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The "games threshold" field: spin buttons from 1 in steps of 1, clearable so that an
        /// emptied field gives null.
        /// </summary>
        public static void CreateMudNumericField_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, int labelSeq, string label, int variantSeq, global::MudBlazor.Variant variant, int minSeq, T min, int stepSeq, T step, int hideSpinButtonsSeq, bool hideSpinButtons, int clearableSeq, bool clearable, int valueSeq, T value, int valueChangedSeq, global::Microsoft.AspNetCore.Components.EventCallback<T> valueChanged)
        {
            // The component type is fixed by T, so Min, Step, Value and the ValueChanged callback
            // must all be of that one type.
            builder.OpenComponent<global::MudBlazor.MudNumericField<T>>(seq);
            // Each sequence number comes from the caller and must stay the same across renders so
            // the diff pairs each parameter with its earlier value.
            builder.AddComponentParameter(labelSeq, "Label", label);
            builder.AddComponentParameter(variantSeq, "Variant", variant);
            builder.AddComponentParameter(minSeq, "Min", min);
            builder.AddComponentParameter(stepSeq, "Step", step);
            builder.AddComponentParameter(hideSpinButtonsSeq, "HideSpinButtons", hideSpinButtons);
            builder.AddComponentParameter(clearableSeq, "Clearable", clearable);
            // Value and ValueChanged are set together, the pair that two-way binding on the field
            // needs; the callback receives the new T.
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(valueChangedSeq, "ValueChanged", valueChanged);
            // Every OpenComponent needs its matching CloseComponent for the render tree to stay
            // balanced.
            builder.CloseComponent();
        }

        /// <summary>
        /// _1, _2 and _3 are the same select item; each belongs to one of the three choices.
        /// </summary>
        public static void CreateMudSelectItem_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, int valueSeq, T value, int childContentSeq, global::Microsoft.AspNetCore.Components.RenderFragment childContent)
            => OpenSelectItem(builder, seq, valueSeq, value, childContentSeq, childContent);

        public static void CreateMudSelectItem_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, int valueSeq, T value, int childContentSeq, global::Microsoft.AspNetCore.Components.RenderFragment childContent)
            => OpenSelectItem(builder, seq, valueSeq, value, childContentSeq, childContent);

        public static void CreateMudSelectItem_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, int valueSeq, T value, int childContentSeq, global::Microsoft.AspNetCore.Components.RenderFragment childContent)
            => OpenSelectItem(builder, seq, valueSeq, value, childContentSeq, childContent);

        /// <summary>
        /// Shared body of the three select-item helpers; Value is what the enclosing select reports
        /// when this item is chosen, and ChildContent is what is shown for it.
        /// </summary>
        private static void OpenSelectItem<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, int valueSeq, T value, int childContentSeq, global::Microsoft.AspNetCore.Components.RenderFragment childContent)
        {
            builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(childContentSeq, "ChildContent", childContent);
            builder.CloseComponent();
        }
    }
}
