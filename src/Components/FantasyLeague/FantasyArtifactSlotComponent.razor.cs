/*
 * Renders one artifact slot as an elevated, clickable paper whose CSS classes reflect the slot's
 * rank and busy state. The paper holds a FantasyArtifactCardComponent for ArtifactInSlot, or a
 * placeholder text when the slot is empty. A click is forwarded to the parent's OnSlotClick with
 * this component instance, so the handler can read which slot was chosen. While IsBusy is true the
 * click is dropped and the slot gets a disabled class.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.FantasyLeague
{
    public class FantasyArtifactSlotComponent : ComponentBase
    {
        [Parameter] public FantasyLeagueArtifactDto? ArtifactInSlot { get; set; }
        /// <summary>
        /// Receives the clicked slot itself rather than the artifact, so an empty slot can still be
        /// identified.
        /// </summary>
        [Parameter] public EventCallback<FantasyArtifactSlotComponent> OnSlotClick { get; set; }
        /// <summary>
        /// Nullable; null counts as not busy wherever it is checked.
        /// </summary>
        [Parameter] public bool? IsBusy { get; set; }
        [Parameter] public FantasyCardRank Rank { get; set; } = FantasyCardRank.Common;

        /// <summary>
        /// Обрабатывает клик по слоту артефакта и делегирует выбор во внешний обработчик.
        /// </summary>
        private async Task HandleSlotClick()
        {
            // A busy slot ignores the click entirely and raises no callback.
            if ((IsBusy ?? false) == true) return;

            // Without a bound handler the click does nothing.
            if (OnSlotClick.HasDelegate)
            {
                await OnSlotClick.InvokeAsync(this);
            }
        }

        private string GetSlotClassByRank()
        {
            var baseClass = "artifact-slot";
            // Unknown rank values fall back to the common class, so the slot always carries
            // exactly one rank class.
            var rankClass = Rank switch
            {
                FantasyCardRank.Legendary => "artifact-slot-legendary",
                FantasyCardRank.Epic => "artifact-slot-epic",
                FantasyCardRank.Rare => "artifact-slot-rare",
                FantasyCardRank.Common => "artifact-slot-common",
                _ => "artifact-slot-common"
            };

            var busyClass = (IsBusy ?? false) == true ? "artifact-slot-disabled" : string.Empty;
            // Example: Rank Epic with IsBusy true gives "artifact-slot artifact-slot-epic
            // artifact-slot-disabled"; with IsBusy null or false the result is "artifact-slot
            // artifact-slot-epic", with no trailing space.
            return string.IsNullOrEmpty(busyClass)
                ? $"{baseClass} {rankClass}"
                : $"{baseClass} {rankClass} {busyClass}";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            builder.OpenComponent<MudStack>(1);
            builder.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(3, "Spacing", 0);
            builder.AddComponentParameter(4, "Justify", (Justify?)Justify.SpaceAround);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildSlot);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildSlot(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Class", GetSlotClassByRank());
            builder.AddComponentParameter(2, "Elevation", 2);
            // The callback is created with this component as receiver, so this component
            // re-renders after HandleSlotClick completes.
            builder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSlotClick));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(0);
                paper.AddComponentParameter(1, "Justify", (Justify?)Justify.Center);
                paper.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
                paper.AddComponentParameter(3, "Class", "artifact-slot-content");
                paper.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildSlotContent);
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildSlotContent(RenderTreeBuilder builder)
        {
            if (ArtifactInSlot != null)
            {
                // Only Artifact is passed, so the card starts with ShowDescription false and
                // decides it by screen breakpoint.
                builder.OpenComponent<FantasyArtifactCardComponent>(0);
                builder.AddComponentParameter(1, "Artifact", ArtifactInSlot);
                builder.CloseComponent();
                return;
            }

            // The empty-state text uses sequence numbers after those of the card branch, so
            // swapping between card and text replaces the frame.
            builder.OpenComponent<MudText>(2);
            builder.AddComponentParameter(3, "Typo", Typo.subtitle2);
            builder.AddComponentParameter(4, "Class", "artifact-empty-text");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "Артефакт не выбран")));
            builder.CloseComponent();
        }
    }
}
