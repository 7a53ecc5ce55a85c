/*
 * Lets the user pick a start and end date and hands the pair back to the code that opened the
 * dialog. On initialization, InitialRange seeds a private working range. The inline picker writes
 * every change back to that field, and each re-render reads it to enable or disable the apply
 * button. Cancel dismisses the dialog without a result. Submit closes it with an Ok result
 * carrying the range, but only when both ends are set. Both actions depend on the cascading dialog
 * instance being present.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
#pragma warning disable 1591

namespace CalnoLix.WebUI.Dialogs
{
    public class CustomDateRangeDialog : Microsoft.AspNetCore.Components.ComponentBase
    {
      /// <summary>
      /// Range being edited; stays null if no InitialRange was supplied, until the picker reports a
      /// value.
      /// </summary>
      private DateRange selectedRange;

      /// <summary>
      /// Cascaded by the dialog host; rendering this component outside a dialog leaves it null, and
      /// Cancel or Submit would then throw.
      /// </summary>
      [global::Microsoft.AspNetCore.Components.CascadingParameterAttribute] private IMudDialogInstance MudDialog { get; set; }

      [global::Microsoft.AspNetCore.Components.ParameterAttribute] public DateRange InitialRange { set; get; }

      /// <summary>
      /// For example, a range with Start set and End still null disables the button until the
      /// second date is chosen.
      /// </summary>
      private bool IsSubmitDisabled => selectedRange == null || !selectedRange.Start.HasValue || !selectedRange.End.HasValue;

      protected override void OnInitialized()
      {
        // Read only once here, so later changes to the InitialRange parameter do not overwrite the
        // user's selection.
        selectedRange = InitialRange;
        base.OnInitialized();
      }

      private void Cancel()
      {
        MudDialog.Cancel();
      }

      private void Submit()
      {
        // Repeats the IsSubmitDisabled test, so a half-filled range is never returned; when the
        // test fails the dialog simply stays open.
        if (selectedRange != null && selectedRange.Start.HasValue && selectedRange.End.HasValue)
          MudDialog.Close(DialogResult.Ok(selectedRange));
      }

      protected override void BuildRenderTree(RenderTreeBuilder __builder)
      {
        __builder.OpenComponent<MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
      {
          __builder2.OpenComponent<MudDateRangePicker>(2);
          __builder2.AddComponentParameter(3, "Editable", (object) true);
          __builder2.AddComponentParameter(4, "Clearable", (object) false);
          // The picker is editable, so typed dates must follow this year-month-day pattern with a
          // four-digit year.
          __builder2.AddComponentParameter(5, "DateFormat", (object) "yyyy-MM-dd");
          __builder2.AddComponentParameter(6, "HelperText", (object) "Выберите начальную и конечную дату");
          __builder2.AddComponentParameter(7, "PickerVariant", (object) PickerVariant.Inline);
          __builder2.AddComponentParameter(8, "DateRange", (object) selectedRange);
          // Two-way binding: the callback stores the picker's new range in selectedRange. Because
          // it is created against this component, a re-render follows, which recomputes
          // IsSubmitDisabled.
          __builder2.AddComponentParameter(9, "DateRangeChanged", (object) EventCallback.Factory.Create<DateRange>((object) this, RuntimeHelpers.CreateInferredEventCallback((object) this, (Action<DateRange>) (__value => selectedRange = __value), selectedRange)));
          __builder2.CloseComponent();
        }));
        __builder.AddAttribute(10, "DialogActions", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MudButton>(11);
            __builder2.AddComponentParameter(12, "OnClick", (object) EventCallback.Factory.Create<MouseEventArgs>((object) this, new Action(Cancel)));
            __builder2.AddAttribute(13, "ChildContent", (RenderFragment) ((__builder3) => __builder3.AddMarkupContent(14, "Отмена")));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(15, "\n        ");
            __builder2.OpenComponent<MudButton>(16);
            __builder2.AddComponentParameter(17, "Color", (object) Color.Primary);
            __builder2.AddComponentParameter(18, "Variant", (object) Variant.Filled);
            __builder2.AddComponentParameter(19, "OnClick", (object) EventCallback.Factory.Create<MouseEventArgs>((object) this, new Action(Submit)));
            // Recomputed on every render from the current selectedRange.
            __builder2.AddComponentParameter(20, "Disabled", (object) IsSubmitDisabled);
            __builder2.AddAttribute(21, "ChildContent", (RenderFragment) ((__builder3) => __builder3.AddMarkupContent(22, "Применить")));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
      }
    }
}
#pragma warning restore 1591
