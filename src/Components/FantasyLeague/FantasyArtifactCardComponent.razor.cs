/*
 * Renders one fantasy-league artifact as a card: an outer div that stays empty when Artifact is
 * null, otherwise a chain of nested MudPaper and MudStack render fragments ending in a name bar,
 * an optional tournament badge, an image or placeholder icon, and a description panel. Each
 * builder method hands the next one to its parent component as ChildContent. So the inner methods
 * run only inside the non-null branch of BuildRenderTree, and they can use Artifact with the
 * null-forgiving operator. ShowDescription is settled once on initialization, while IsCyprus is
 * recomputed on every render to pick extra CSS classes and the badge.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.FantasyLeague
{
    public class FantasyArtifactCardComponent : BaseViewControl
    {
        /// <summary>
        /// Tooltip text attached to the badge, which appears only when IsCyprus is true.
        /// </summary>
        private const string CyprusTooltipText =
            "Этот артефакт создан специально для турнира «Four Seasons. Cyprus Open: Summer» и может быть удалён в будущих фентези-лигах.";

        /// <summary>
        /// SVG path markup passed to MudIcon as the placeholder image when the artifact has no
        /// image URL.
        /// </summary>
        private const string PlaceholderIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 9l1.25-2.75L23 5l-2.75-1.25L19 1l-1.25 2.75L15 5l2.75 1.25L19 9zm-7.5.5L9 4 6.5 9.5 1 12l5.5 2.5L9 20l2.5-5.5L17 12l-5.5-2.5zM19 15l-1.25 2.75L15 19l2.75 1.25L19 23l1.25-2.75L23 19l-2.75-1.25L19 15z\"/>";

        /// <summary>
        /// Инициализирует компонент карточки артефакта.
        /// </summary>
        public FantasyArtifactCardComponent()
        {
        }

        /// <summary>
        /// Artifact to display; a null value yields only an empty div.
        /// </summary>
        [Parameter]
        public FantasyLeagueArtifactDto? Artifact { get; set; }

        /// <summary>
        /// When true, the front face gets the artifact-card-force-description class; a false value
        /// from the parent may be overridden on initialization.
        /// </summary>
        [Parameter]
        public bool ShowDescription { get; set; }

        /// <summary>
        /// Переворот карточки артефакта выключен: рендерится фиксированный контент без вращения сторон.
        /// </summary>
        private bool isBackVisible;

        /// <summary>
        /// False whenever Artifact is null, so the helper is only asked about the type of a real
        /// artifact.
        /// </summary>
        private bool IsCyprus => Artifact != null && CyprusFantasyHelper.IsCyprusArtifact(Artifact.ArtifactType);

        protected override async Task OnInitializedAsync()
        {
            // The base initialization runs before CurrentBreakpoint is read below.
            await base.OnInitializedAsync();

            // Only a false value is replaced: a parent that passes true keeps it, while false
            // becomes true on screens below the Md breakpoint, for example a phone-width screen.
            // This check runs only at initialization.
            if (!ShowDescription)
            {
                ShowDescription = CurrentBreakpoint < Breakpoint.Md;
            }
        }

        /// <summary>
        /// Собирает HTML описания артефакта из Points и ArtifactDescription.
        /// </summary>
        private MarkupString GetArtifactDescriptionMarkup()
        {
            // A null artifact yields empty markup rather than a null-reference exception.
            if (Artifact == null)
            {
                return new MarkupString(string.Empty);
            }

            // Points and ArtifactDescription are first combined into one text, then that text is
            // turned into markup; the result is rendered as raw HTML, not as escaped text.
            return FantasyCardDescriptionFormatter.BuildDescriptionMarkup(
                FantasyCardDescriptionFormatter.BuildDescriptionText(Artifact.Points, Artifact.ArtifactDescription));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");

            // Without an artifact the div is kept but left empty, so the component still occupies
            // one element in the parent layout.
            if (Artifact != null)
            {
                builder.OpenComponent<MudPaper>(1);
                builder.AddComponentParameter(2, "Elevation", 0);
                // With IsCyprus the class becomes "artifact-card artifact-card-cyprus", which
                // gives the whole card its own styling.
                builder.AddComponentParameter(3, "Class", "artifact-card " + (IsCyprus ? "artifact-card-cyprus" : string.Empty));
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildViewport);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void BuildViewport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 0);
            // isBackVisible adds is-flipped to the viewport's classes; the front face is the only
            // content built inside it.
            builder.AddComponentParameter(2, "Class", "artifact-card-viewport " + (isBackVisible ? "is-flipped" : string.Empty));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildFrontFace);
            builder.CloseComponent();
        }

        private void BuildFrontFace(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            // ShowDescription becomes a CSS class here, so the stylesheet decides whether the
            // description shows; the description elements are built either way.
            builder.AddComponentParameter(2, "Class",
                "artifact-card-inner artifact-card-face artifact-card-front " + (ShowDescription ? "artifact-card-force-description" : string.Empty));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildFrontContent);
            builder.CloseComponent();
        }

        private void BuildFrontContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 0);
            builder.AddComponentParameter(2, "Class", "artifact-name-bar");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(nameBar =>
            {
                nameBar.OpenComponent<MudText>(0);
                nameBar.AddComponentParameter(1, "Typo", Typo.h6);
                nameBar.AddComponentParameter(2, "Align", Align.Center);
                nameBar.AddComponentParameter(3, "Class", "artifact-name");
                // Artifact is non-null here because this fragment is reached only through the card
                // built in the non-null branch of BuildRenderTree.
                nameBar.AddComponentParameter(4, "ChildContent", (RenderFragment)(name => name.AddContent(0, Artifact!.ArtifactName)));
                nameBar.CloseComponent();
            }));
            builder.CloseComponent();

            if (IsCyprus)
            {
                // The optional badge uses sequence numbers 4 to 7, which nothing else in this
                // method reuses. When IsCyprus changes between renders, the diff can then tell the
                // badge apart from the image stack at 8.
                builder.OpenComponent<MudTooltip>(4);
                builder.AddComponentParameter(5, "Text", CyprusTooltipText);
                builder.AddComponentParameter(6, "Placement", Placement.Bottom);
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<MudChip<string>>(0);
                    tooltip.AddComponentParameter(1, "Class", "artifact-cyprus-badge");
                    tooltip.AddComponentParameter(2, "Size", (Size?)Size.Small);
                    tooltip.AddComponentParameter(3, "ChildContent", (RenderFragment)(chip =>
                    {
                        chip.AddMarkupContent(0, "<span class=\"cyprus-badge-icon\">🏝\uFE0F</span>");
                        chip.AddMarkupContent(1, "<span class=\"cyprus-badge-label\">Cyprus Open Exclusive</span>");
                    }));
                    tooltip.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudStack>(8);
            builder.AddComponentParameter(9, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(10, "Justify", (Justify?)Justify.Center);
            builder.AddComponentParameter(11, "Class", "artifact-image-area");
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)BuildImageArea);
            builder.CloseComponent();

            // aria-hidden keeps the trigger label out of the accessibility tree; the description
            // panel below is still rendered.
            builder.AddMarkupContent(13,
                "<div class=\"artifact-desc-hover-zone\" aria-hidden=\"true\"><span class=\"artifact-desc-trigger\">Описание</span></div>");

            builder.OpenComponent<MudPaper>(14);
            builder.AddComponentParameter(15, "Elevation", 0);
            builder.AddComponentParameter(16, "Class", "artifact-desc-area");
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)BuildDescriptionArea);
            builder.CloseComponent();
        }

        private void BuildImageArea(RenderTreeBuilder builder)
        {
            // An image URL that is null, empty or only whitespace falls through to the placeholder
            // avatar.
            if (!string.IsNullOrWhiteSpace(Artifact!.ArtifactImage))
            {
                builder.OpenComponent<MudImage>(0);
                builder.AddComponentParameter(1, "Src", Artifact.ArtifactImage);
                builder.AddComponentParameter(2, "Alt", Artifact.ArtifactName);
                builder.AddComponentParameter(3, "ObjectFit", ObjectFit.Cover);
                builder.AddComponentParameter(4, "Class", "artifact-image");
                builder.CloseComponent();
                return;
            }

            // The placeholder starts at sequence 5, so switching between image and placeholder
            // replaces the frame instead of patching one into the other.
            builder.OpenComponent<MudAvatar>(5);
            builder.AddComponentParameter(6, "Size", Size.Large);
            builder.AddComponentParameter(7, "Class", "artifact-image-placeholder");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudIcon>(0);
                avatar.AddComponentParameter(1, "Icon", PlaceholderIcon);
                avatar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDescriptionArea(RenderTreeBuilder builder)
        {
            // Points alone never produce a panel body: with a blank description the area stays
            // empty, even if Points has a value.
            if (string.IsNullOrWhiteSpace(Artifact!.ArtifactDescription))
            {
                return;
            }

            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.caption);
            builder.AddComponentParameter(2, "Align", Align.Center);
            builder.AddComponentParameter(3, "Class", "artifact-desc");
            // GetArtifactDescriptionMarkup is called on each render of this text, so the markup is
            // rebuilt from the current Artifact every time.
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(desc => desc.AddContent(0, GetArtifactDescriptionMarkup())));
            builder.CloseComponent();
        }
    }
}
