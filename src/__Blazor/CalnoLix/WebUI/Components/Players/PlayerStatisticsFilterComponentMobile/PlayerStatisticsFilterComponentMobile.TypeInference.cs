namespace __Blazor.CalnoLix.WebUI.Components.Players.PlayerStatisticsFilterComponentMobile
{
    /// <summary>
    /// Opens the generic MudTextField of the mobile player statistics filter with its T fixed by
    /// the caller; argument order matches the call.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The "games threshold" field with a text adornment in front; Immediate writes each
        /// keystroke to the filter.
        /// </summary>
        public static void CreateMudTextField_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int seq, int classSeq, string cssClass, int immediateSeq, bool immediate, int adornmentColorSeq, global::MudBlazor.Color adornmentColor, int adornmentTextSeq, string adornmentText, int adornmentSeq, global::MudBlazor.Adornment adornment, int variantSeq, global::MudBlazor.Variant variant, int labelSeq, string label, int valueSeq, T value, int valueChangedSeq, global::Microsoft.AspNetCore.Components.EventCallback<T> valueChanged)
        {
            builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
            builder.AddComponentParameter(classSeq, "Class", cssClass);
            builder.AddComponentParameter(immediateSeq, "Immediate", immediate);
            builder.AddComponentParameter(adornmentColorSeq, "AdornmentColor", adornmentColor);
            builder.AddComponentParameter(adornmentTextSeq, "AdornmentText", adornmentText);
            builder.AddComponentParameter(adornmentSeq, "Adornment", adornment);
            builder.AddComponentParameter(variantSeq, "Variant", variant);
            builder.AddComponentParameter(labelSeq, "Label", label);
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(valueChangedSeq, "ValueChanged", valueChanged);
            builder.CloseComponent();
        }
    }
}
