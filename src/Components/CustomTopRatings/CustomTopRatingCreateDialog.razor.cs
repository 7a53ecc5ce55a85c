/*
 * Builds, by hand through RenderTreeBuilder, a four-step MudBlazor dialog wizard that collects the
 * settings of a custom top rating and returns them as a normalized CustomTopRatingQuery. Private
 * fields hold the user's choices. Click and change handlers mutate those fields, and each
 * re-render reads them back to draw the current step, the progress strip and the action buttons.
 * Template choices go through ApplyTemplateDefaults, which resets the games threshold and filter
 * lists to fit the chosen template. Moving forward runs ValidateCurrentStep. Submit closes the
 * cascaded dialog instance with the query from BuildQuery, and Cancel closes it without a result.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.CustomTopRatings;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries.CustomTopRatings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.CustomTopRatings;

/// <summary>
/// Overrides BuildRenderTree directly, so all markup comes from the Render methods below. The
/// component reaches its host only through the cascaded dialog instance and its two parameters.
/// </summary>
public class CustomTopRatingCreateDialog : ComponentBase
{
    private const string DefaultDialogTitle = "Создать";

    /// <summary>
    /// Cascaded by the hosting MudBlazor dialog. Submit and Cancel call it, so it must be set
    /// before either runs. The null-forgiving initializer only silences the nullable warning.
    /// </summary>
    [CascadingParameter]
    private IMudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Optional starting query. OnInitialized copies its normalized values into the fields when it
    /// is set, and applies template defaults instead when it is null. It is read only at
    /// initialization, so later parameter changes do not reach the form.
    /// </summary>
    [Parameter]
    public CustomTopRatingQuery? InitialQuery { get; set; }

    [Parameter]
    public string? DialogTitle { get; set; }

    /// <summary>
    /// Titles of the four wizard steps. currentStep indexes this array, and its length decides when
    /// the Next button gives way to the final submit button.
    /// </summary>
    private readonly string[] steps = ["Шаблон", "Параметры", "Фильтры", "Проверка"];
    /// <summary>
    /// Snapshot of every CustomTopRatingCategory value, taken once per instance in the order
    /// Enum.GetValues returns them. The template step draws one category button per entry.
    /// </summary>
    private readonly CustomTopRatingCategory[] categories = Enum
        .GetValues<CustomTopRatingCategory>()
        .ToArray();

    /// <summary>
    /// Zero-based wizard position. Only GoNext and GoBack change it, and the buttons that call them
    /// are rendered only where the result stays inside the steps array.
    /// </summary>
    private int currentStep;
    /// <summary>
    /// Without InitialQuery these two starting values stay as written, and ApplyTemplateDefaults
    /// runs for the template. The template cards on step 0 are filtered by selectedCategory, so the
    /// selected template is highlighted only if it belongs to that category.
    /// </summary>
    private CustomTopRatingCategory selectedCategory = CustomTopRatingCategory.Mmr;
    private CustomTopRatingTemplate selectedTemplate = CustomTopRatingTemplate.HostMmrGained;
    /// <summary>
    /// The default period is the twelve months ending today, at midnight, since DateTime.Today
    /// carries no time of day.
    /// </summary>
    private DateTime dateFrom = DateTime.Today.AddMonths(-12);
    private DateTime dateTo = DateTime.Today;
    /// <summary>
    /// topN is replaced only by InitialQuery. minGames is replaced either by InitialQuery or by
    /// ApplyTemplateDefaults, so its starting 20 is never shown as written.
    /// </summary>
    private int topN = 20;
    private int minGames = 20;
    /// <summary>
    /// Every supported organization and status starts selected, so every chip in those groups on
    /// the filters step starts highlighted.
    /// </summary>
    private List<MafiaOrganizations> selectedOrganizations = CustomTopRatingCatalog
        .SelectSupportedOrganizations()
        .ToList();
    private List<GamesStatus> selectedStatuses = CustomTopRatingCatalog
        .SelectSupportedStatuses()
        .ToList();
    /// <summary>
    /// Stays empty until ApplyTemplateDefaults fills it with the template's supported roles. That
    /// happens only when the template supports the role filter.
    /// </summary>
    private List<MafiaRolesEnum> selectedTournamentRoles = [];
    /// <summary>
    /// Pair mode. It is cleared when switching to a category that does not support it. BuildQuery
    /// passes it on only when the selected template supports it.
    /// </summary>
    private bool byPairs;
    /// <summary>
    /// Message shown under the active panel. ValidateCurrentStep sets it on a failed check and
    /// clears it at the start of every validation, and GoNext and GoBack clear it as well.
    /// </summary>
    private string? validationError;
    /// <summary>
    /// Three-state format filter: null means online and offline, true means online only, and false
    /// means offline only, matching SelectOnlineOptions and GetOnlineSummary.
    /// </summary>
    private bool? online;
    /// <summary>
    /// Null unless the template supports the card-result filter; in that case ApplyTemplateDefaults
    /// sets it to WinsOnSelectedCards.
    /// </summary>
    private CustomTopRatingTournamentCardResultFilter? selectedTournamentCardResultFilter;

    /// <summary>
    /// Small value records. One pairs a chip title with the value the chip sets, and ReviewItem
    /// pairs a label with its value for the review grid.
    /// </summary>
    private readonly record struct OnlineOptionItem(string Title, bool? Value);
    private readonly record struct TournamentCardResultOptionItem(
        string Title,
        CustomTopRatingTournamentCardResultFilter Value);
    private readonly record struct ReviewItem(string Label, string Value);

    /// <summary>
    /// A null, empty or whitespace-only DialogTitle falls back to the default title.
    /// </summary>
    private string EffectiveDialogTitle =>
        !string.IsNullOrWhiteSpace(DialogTitle)
            ? DialogTitle
            : DefaultDialogTitle;

    /// <summary>
    /// Recomputed from the full catalog on every access. The template step lists these definitions,
    /// and OnCategoryChanged takes the first one as the new template.
    /// </summary>
    private IEnumerable<CustomTopRatingTemplateDefinition> TemplateDefinitionsForCurrentCategory =>
        CustomTopRatingCatalog.SelectDefinitions().Where(v => v.Category == selectedCategory);

    /// <summary>
    /// Looks up the catalog definition of the current template on each access, so its flags always
    /// follow selectedTemplate. Render and validation code read it several times per pass.
    /// </summary>
    private CustomTopRatingTemplateDefinition SelectedDefinition =>
        CustomTopRatingCatalog.SelectDefinition(selectedTemplate);

    /// <summary>
    /// Root of the tree: one MudDialog whose three slots receive the render delegates below.
    /// Blazor's diff matches frames between renders by sequence number, so each call site keeps a
    /// fixed literal. The fragments use separate ranges: 6 to 10, 12 to 194 and 196 to 215.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "Class", "custom-top-rating-create-dialog");
        builder.AddComponentParameter(2, "TitleClass", "custom-top-rating-create-dialog__title-shell");
        builder.AddComponentParameter(3, "ContentClass", "custom-top-rating-create-dialog__content-shell");
        builder.AddComponentParameter(4, "ActionsClass", "custom-top-rating-create-dialog__actions-shell");
        builder.AddAttribute(5, "TitleContent", (RenderFragment)RenderTitle);
        builder.AddAttribute(11, "DialogContent", (RenderFragment)RenderContent);
        builder.AddAttribute(195, "DialogActions", (RenderFragment)RenderActions);
        builder.CloseComponent();
    }

    /// <summary>
    /// Title slot: a block holding a heading with EffectiveDialogTitle.
    /// </summary>
    private void RenderTitle(RenderTreeBuilder builder)
    {
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "custom-top-rating-create-dialog__title-block");
        builder.OpenElement(8, "h2");
        builder.AddAttribute(9, "class", "custom-top-rating-create-dialog__title");
        builder.AddContent(10, EffectiveDialogTitle);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Content slot, in order: the progress strip; a panel with the current step's heading and
    /// description; that step's body; and the validation alert if one is set. Step 3, and any other
    /// index, falls to the review step through the default branch.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "custom-top-rating-create-dialog__layout");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "custom-top-rating-create-dialog__main");

        RenderProgress(builder);

        builder.AddMarkupContent(27, "\n");
        builder.OpenElement(28, "section");
        builder.AddAttribute(29, "class", "custom-top-rating-create-dialog__panel");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "custom-top-rating-create-dialog__panel-header");
        builder.OpenElement(32, "h3");
        builder.AddAttribute(33, "class", "custom-top-rating-create-dialog__panel-title");
        builder.AddContent(34, GetCurrentStepTitle());
        builder.CloseElement();
        builder.AddMarkupContent(35, "\n");
        builder.OpenElement(36, "p");
        builder.AddAttribute(37, "class", "custom-top-rating-create-dialog__panel-description");
        builder.AddContent(38, GetCurrentStepDescription());
        builder.CloseElement();
        builder.CloseElement();

        switch (currentStep)
        {
            case 0:
                RenderTemplateStep(builder);
                break;
            case 1:
                RenderParametersStep(builder);
                break;
            case 2:
                RenderFiltersStep(builder);
                break;
            default:
                RenderReviewStep(builder);
                break;
        }

        // Closes the panel section, so the alert below sits inside the main column but outside the
        // panel.
        builder.CloseElement();

        // The alert appears only after a failed Next or Submit has set validationError. Any
        // successful step change clears it again.
        if (!string.IsNullOrWhiteSpace(validationError))
        {
            builder.OpenElement(192, "div");
            builder.AddAttribute(193, "class", "custom-top-rating-create-dialog__alert custom-top-rating-create-dialog__alert--error");
            builder.AddContent(194, validationError);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws one card per step, showing its 1-based number and its title. GetStepCardClass styles
    /// steps before, at and after currentStep differently. The loop body reuses sequence numbers 18
    /// to 26 for every card.
    /// </summary>
    private void RenderProgress(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "section");
        builder.AddAttribute(17, "class", "custom-top-rating-create-dialog__progress-strip");
        for (var stepIndex = 0; stepIndex < steps.Length; stepIndex++)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", GetStepCardClass(stepIndex));
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", "custom-top-rating-create-dialog__step-index");
            builder.AddContent(22, stepIndex + 1);
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n");
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "custom-top-rating-create-dialog__step-title");
            builder.AddContent(26, steps[stepIndex]);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Step 0 body: category buttons, then the pair-mode checkbox when the selected category
    /// supports it, then the template cards of the selected category.
    /// </summary>
    private void RenderTemplateStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "custom-top-rating-create-dialog__category-grid");
        foreach (var category in categories)
        {
            builder.OpenElement(41, "button");
            builder.AddAttribute(42, "type", "button");
            builder.AddAttribute(43, "class", GetCategoryOptionClass(category));
            // The lambda captures this iteration's category variable, so each button reports its
            // own category.
            builder.AddAttribute(44, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCategoryChanged(category)));
            builder.AddMarkupContent(45, "<span class=\"custom-top-rating-create-dialog__field-title\">Категория</span>\n");
            builder.OpenElement(46, "span");
            builder.AddAttribute(47, "class", "custom-top-rating-create-dialog__category-title");
            builder.AddContent(48, GetCategoryTitle(category));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        // Hidden for categories without pair support. OnCategoryChanged also clears byPairs for
        // those categories, so a hidden checkbox never leaves pair mode on.
        if (CustomTopRatingCatalog.SupportsByPairs(selectedCategory))
        {
            builder.OpenElement(49, "label");
            builder.AddAttribute(50, "class", "custom-top-rating-create-dialog__pairs-toggle");
            builder.OpenElement(51, "input");
            builder.AddAttribute(52, "type", "checkbox");
            builder.AddAttribute(53, "class", "custom-top-rating-create-dialog__pairs-checkbox");
            builder.AddAttribute(54, "checked", byPairs);
            builder.AddAttribute(55, "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this, OnByPairsChanged));
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n");
            builder.AddMarkupContent(57, "<span class=\"custom-top-rating-create-dialog__pairs-copy\"><span class=\"custom-top-rating-create-dialog__pairs-title\">Строить топ по паре игроков (их совместным играм).</span></span>");
            builder.CloseElement();
        }

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "custom-top-rating-create-dialog__template-group");
        // Each card's tag shows the template's DefaultMinGames from its definition, not the
        // pair-mode value that ToggleByPairs may pick.
        foreach (var definition in TemplateDefinitionsForCurrentCategory)
        {
            builder.OpenElement(60, "button");
            builder.AddAttribute(61, "type", "button");
            builder.AddAttribute(62, "class", GetTemplateCardClass(definition.Template));
            builder.AddAttribute(63, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => OnTemplateChanged(definition.Template)));
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "custom-top-rating-create-dialog__template-card-copy");
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "custom-top-rating-create-dialog__template-card-header");
            builder.OpenElement(68, "h4");
            builder.AddAttribute(69, "class", "custom-top-rating-create-dialog__template-card-title");
            builder.AddContent(70, definition.Title);
            builder.CloseElement();
            builder.AddMarkupContent(71, "\n");
            builder.OpenElement(72, "span");
            builder.AddAttribute(73, "class", "custom-top-rating-create-dialog__template-card-tag");
            builder.AddContent(74, CustomTopRatingCatalog.GetGamesLimitTagLabel(definition.Template));
            builder.AddContent(75, ": ");
            builder.AddContent(76, definition.DefaultMinGames);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Step 1 body: start and end dates, top size and the games threshold. Each input shows its
    /// field's current value, and its onchange handler parses the new text back into that field.
    /// </summary>
    private void RenderParametersStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "custom-top-rating-create-dialog__field-grid");

        builder.OpenElement(79, "label");
        builder.AddAttribute(80, "class", "custom-top-rating-create-dialog__field-card");
        builder.AddMarkupContent(81, "<span class=\"custom-top-rating-create-dialog__field-title\">Дата начала</span>\n");
        builder.OpenElement(82, "input");
        builder.AddAttribute(83, "type", "date");
        builder.AddAttribute(84, "class", "custom-top-rating-create-dialog__field-input");
        // HTML date inputs expect and send the yyyy-MM-dd form, so the field is formatted that way
        // here and parsed back in OnDateFromChanged.
        builder.AddAttribute(85, "value", dateFrom.ToString("yyyy-MM-dd"));
        builder.AddAttribute(86, "onchange",
            EventCallback.Factory.Create<ChangeEventArgs>(this, OnDateFromChanged));
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(87, "\n");
        builder.OpenElement(88, "label");
        builder.AddAttribute(89, "class", "custom-top-rating-create-dialog__field-card");
        builder.AddMarkupContent(90, "<span class=\"custom-top-rating-create-dialog__field-title\">Дата конца</span>\n");
        builder.OpenElement(91, "input");
        builder.AddAttribute(92, "type", "date");
        builder.AddAttribute(93, "class", "custom-top-rating-create-dialog__field-input");
        builder.AddAttribute(94, "value", dateTo.ToString("yyyy-MM-dd"));
        builder.AddAttribute(95, "onchange",
            EventCallback.Factory.Create<ChangeEventArgs>(this, OnDateToChanged));
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(96, "\n");
        builder.OpenElement(97, "label");
        builder.AddAttribute(98, "class", "custom-top-rating-create-dialog__field-card");
        builder.AddMarkupContent(99, "<span class=\"custom-top-rating-create-dialog__field-title\">Размер топа</span>\n");
        // Options come from the catalog's allowed top counts. The value set on the select
        // preselects the current topN.
        builder.OpenElement(100, "select");
        builder.AddAttribute(101, "class", "custom-top-rating-create-dialog__field-input");
        builder.AddAttribute(102, "value", topN);
        builder.AddAttribute(103, "onchange",
            EventCallback.Factory.Create<ChangeEventArgs>(this, OnTopNChanged));
        foreach (var count in CustomTopRatingCatalog.SelectAllowedTopCounts())
        {
            builder.OpenElement(104, "option");
            builder.AddAttribute(105, "value", count);
            builder.AddMarkupContent(106, "Топ-");
            builder.AddContent(107, count);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(108, "\n");
        builder.OpenElement(109, "label");
        // The label switches to its error style as soon as minGames drops below the minimum for
        // the current template and pair mode, before any validation runs.
        builder.AddAttribute(110, "class", GetGamesLimitFieldCardClass());
        builder.OpenElement(111, "span");
        builder.AddAttribute(112, "class", "custom-top-rating-create-dialog__field-title");
        builder.AddContent(113, GetGamesLimitFieldLabel());
        builder.CloseElement();
        builder.AddMarkupContent(114, "\n");
        builder.OpenElement(115, "input");
        builder.AddAttribute(116, "type", "number");
        // The browser min attribute only guides the input. Typed values below it still reach
        // OnMinGamesChanged, and ValidateCurrentStep checks the same limit.
        builder.AddAttribute(117, "min", MinAllowedGamesForCurrentMode);
        builder.AddAttribute(118, "class", "custom-top-rating-create-dialog__field-input");
        builder.AddAttribute(119, "value", minGames);
        builder.AddAttribute(120, "onchange",
            EventCallback.Factory.Create<ChangeEventArgs>(this, OnMinGamesChanged));
        builder.CloseElement();
        // The catalog's message for the current threshold decides whether a field error shows; a
        // null or blank message hides it. The method is called twice, once for this check and once
        // for the text.
        if (!string.IsNullOrWhiteSpace(GetGamesLimitValidationMessage()))
        {
            builder.OpenElement(121, "span");
            builder.AddAttribute(122, "class", "custom-top-rating-create-dialog__field-error");
            builder.AddContent(123, GetGamesLimitValidationMessage());
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Step 2 body: chip groups for organizations, format and statuses. Role and card-result groups
    /// appear only when the selected template's definition supports them. Each chip's selected
    /// state is recomputed from the fields on every render.
    /// </summary>
    private void RenderFiltersStep(RenderTreeBuilder builder)
    {
        builder.OpenElement(124, "div");
        builder.AddAttribute(125, "class", "custom-top-rating-create-dialog__filter-groups");

        builder.OpenElement(126, "section");
        builder.AddAttribute(127, "class", "custom-top-rating-create-dialog__filter-group");
        builder.AddMarkupContent(128, "<h4 class=\"custom-top-rating-create-dialog__filter-group-title\">Организации</h4>\n");
        builder.OpenElement(129, "div");
        builder.AddAttribute(130, "class", "custom-top-rating-create-dialog__chip-set");
        foreach (var organization in CustomTopRatingCatalog.SelectSupportedOrganizations())
        {
            var isSelected = selectedOrganizations.Contains(organization);
            builder.OpenElement(131, "button");
            builder.AddAttribute(132, "type", "button");
            builder.AddAttribute(133, "class", GetFilterChipClass(isSelected));
            builder.AddAttribute(134, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleOrganization(organization)));
            // Adds the enum value itself as content, so the chip text is its member name.
            builder.AddContent(135, organization);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(136, "\n");
        builder.OpenElement(137, "section");
        builder.AddAttribute(138, "class", "custom-top-rating-create-dialog__filter-group");
        builder.AddMarkupContent(139, "<h4 class=\"custom-top-rating-create-dialog__filter-group-title\">Формат</h4>\n");
        builder.OpenElement(140, "div");
        builder.AddAttribute(141, "class", "custom-top-rating-create-dialog__chip-set");
        foreach (var option in SelectOnlineOptions())
        {
            var isSelected = online == option.Value;
            builder.OpenElement(142, "button");
            builder.AddAttribute(143, "type", "button");
            builder.AddAttribute(144, "class", GetFilterChipClass(isSelected));
            builder.AddAttribute(145, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => online = option.Value));
            builder.AddContent(146, option.Title);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(147, "\n");
        builder.OpenElement(148, "section");
        builder.AddAttribute(149, "class", "custom-top-rating-create-dialog__filter-group");
        builder.AddMarkupContent(150, "<h4 class=\"custom-top-rating-create-dialog__filter-group-title\">Тип турниров</h4>\n");
        builder.OpenElement(151, "div");
        builder.AddAttribute(152, "class", "custom-top-rating-create-dialog__chip-set");
        foreach (var status in CustomTopRatingCatalog.SelectSupportedStatuses())
        {
            var isSelected = selectedStatuses.Contains(status);
            builder.OpenElement(153, "button");
            builder.AddAttribute(154, "type", "button");
            builder.AddAttribute(155, "class", GetFilterChipClass(isSelected));
            builder.AddAttribute(156, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleStatus(status)));
            builder.AddContent(157, status.GetTitle());
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Shown only for templates whose definition supports the role filter. The choices are the
        // roles the catalog supports for the selected template.
        if (SelectedDefinition.SupportsTournamentRoleFilter)
        {
            builder.OpenElement(158, "section");
            builder.AddAttribute(159, "class", "custom-top-rating-create-dialog__filter-group");
            builder.AddMarkupContent(160, "<h4 class=\"custom-top-rating-create-dialog__filter-group-title\">Роли игрока</h4>\n");
            builder.OpenElement(161, "div");
            builder.AddAttribute(162, "class", "custom-top-rating-create-dialog__chip-set");
            foreach (var role in CustomTopRatingCatalog.SelectSupportedTournamentRoles(selectedTemplate))
            {
                var isSelected = selectedTournamentRoles.Contains(role);
                builder.OpenElement(163, "button");
                builder.AddAttribute(164, "type", "button");
                builder.AddAttribute(165, "class", GetFilterChipClass(isSelected));
                builder.AddAttribute(166, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleTournamentRole(role)));
                builder.AddContent(167, CustomTopRatingCatalog.GetTournamentRoleLabel(role));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // Single-choice group: each chip sets the filter to its own value, and a chip is selected
        // when that value equals the nullable field.
        if (SelectedDefinition.SupportsTournamentCardResultFilter)
        {
            builder.OpenElement(168, "section");
            builder.AddAttribute(169, "class", "custom-top-rating-create-dialog__filter-group");
            builder.AddMarkupContent(170, "<h4 class=\"custom-top-rating-create-dialog__filter-group-title\">Результат на выбранных картах</h4>\n");
            builder.OpenElement(171, "div");
            builder.AddAttribute(172, "class", "custom-top-rating-create-dialog__chip-set");
            foreach (var option in SelectTournamentCardResultOptions())
            {
                var isSelected = selectedTournamentCardResultFilter == option.Value;
                builder.OpenElement(173, "button");
                builder.AddAttribute(174, "type", "button");
                builder.AddAttribute(175, "class", GetFilterChipClass(isSelected));
                builder.AddAttribute(176, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => selectedTournamentCardResultFilter = option.Value));
                builder.AddContent(177, option.Title);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Step 3 body: builds a normalized preview query and lists the key settings. Only the template
    /// title and the games-limit label come from that preview; the other rows read the dialog
    /// fields directly.
    /// </summary>
    private void RenderReviewStep(RenderTreeBuilder builder)
    {
        var previewQuery = BuildQuery();
        builder.OpenElement(178, "div");
        builder.AddAttribute(179, "class", "custom-top-rating-create-dialog__review-stack");
        builder.OpenElement(180, "div");
        builder.AddAttribute(181, "class", "custom-top-rating-create-dialog__review-grid");
        foreach (var item in SelectReviewItems(previewQuery))
        {
            builder.OpenElement(182, "div");
            builder.AddAttribute(183, "class", "custom-top-rating-create-dialog__review-item");
            builder.OpenElement(184, "span");
            builder.AddAttribute(185, "class", "custom-top-rating-create-dialog__review-item-label");
            builder.AddContent(186, item.Label);
            builder.CloseElement();
            builder.AddMarkupContent(187, "\n");
            builder.OpenElement(188, "span");
            builder.AddAttribute(189, "class", "custom-top-rating-create-dialog__review-item-value");
            builder.AddContent(190, item.Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        // Informational note for single-organization templates. ApplyTemplateDefaults and
        // ToggleOrganization keep just one organization for them on their own paths.
        if (SelectedDefinition.RequiresSingleOrganization)
        {
            builder.AddMarkupContent(191, "<div class=\"custom-top-rating-create-dialog__alert\">Этот шаблон работает только внутри одной организации. Текущее ограничение уже применено.</div>");
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Cancel is always shown, and Back appears from step 1 on. Next appears until the last step;
    /// on the last step the early return is skipped and Submit is drawn instead.
    /// </summary>
    private void RenderActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(196, "button");
        builder.AddAttribute(197, "type", "button");
        builder.AddAttribute(198, "class", "custom-top-rating-create-dialog__action custom-top-rating-create-dialog__action--cancel");
        builder.AddAttribute(199, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
        builder.AddMarkupContent(200, "Отмена");
        builder.CloseElement();

        if (currentStep > 0)
        {
            builder.OpenElement(201, "button");
            builder.AddAttribute(202, "type", "button");
            builder.AddAttribute(203, "class", "custom-top-rating-create-dialog__action custom-top-rating-create-dialog__action--secondary");
            builder.AddAttribute(204, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
            builder.AddMarkupContent(205, "Назад");
            builder.CloseElement();
        }

        if (currentStep < steps.Length - 1)
        {
            builder.OpenElement(206, "button");
            builder.AddAttribute(207, "type", "button");
            builder.AddAttribute(208, "class", "custom-top-rating-create-dialog__action custom-top-rating-create-dialog__action--primary");
            builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoNext));
            builder.AddMarkupContent(210, "Далее");
            builder.CloseElement();
            // Returning here keeps Next and Submit from both appearing.
            return;
        }

        builder.OpenElement(211, "button");
        builder.AddAttribute(212, "type", "button");
        builder.AddAttribute(213, "class", "custom-top-rating-create-dialog__action custom-top-rating-create-dialog__action--primary");
        builder.AddAttribute(214, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
        builder.AddMarkupContent(215, "Открыть рейтинг");
        builder.CloseElement();
    }

    /// <summary>
    /// Normalizes InitialQuery before copying, so the form starts from the same canonical form that
    /// BuildQuery produces. The category is taken from the template's definition so the template
    /// cards match the selected template. ToList makes new lists, so toggles never modify the
    /// query's own collections.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();

        var normalized = InitialQuery?.Normalize();
        if (normalized is null)
        {
            // With no starting query, the default template's threshold, organization rule, roles
            // and card filter are applied, and organizations reset to the full supported set.
            ApplyTemplateDefaults(selectedTemplate, resetOrganizations: true);
            return;
        }

        selectedTemplate = normalized.Template;
        selectedCategory = CustomTopRatingCatalog.SelectDefinition(normalized.Template).Category;
        byPairs = normalized.ByPairs;
        dateFrom = normalized.DateFrom;
        dateTo = normalized.DateTo;
        topN = normalized.TopN;
        minGames = normalized.MinGames;
        online = normalized.Online;
        selectedOrganizations = normalized.Organizations.ToList();
        selectedStatuses = normalized.GamesStatuses.ToList();
        selectedTournamentRoles = normalized.TournamentRoles.ToList();
        selectedTournamentCardResultFilter = normalized.TournamentCardResultFilter;
    }

    /// <summary>
    /// Clears pair mode if the new category lacks it, then selects the category's first template
    /// and resets organizations. First() throws InvalidOperationException if the catalog lists no
    /// template for the category.
    /// </summary>
    private void OnCategoryChanged(CustomTopRatingCategory category)
    {
        selectedCategory = category;
        if (!CustomTopRatingCatalog.SupportsByPairs(category))
        {
            byPairs = false;
        }

        var firstTemplate = TemplateDefinitionsForCurrentCategory.First().Template;
        ApplyTemplateDefaults(firstTemplate, resetOrganizations: true);
    }

    /// <summary>
    /// Only a boxed true counts as checked; any other value, null included, turns pair mode off.
    /// </summary>
    private void OnByPairsChanged(ChangeEventArgs args)
    {
        ToggleByPairs(args.Value is true);
    }

    /// <summary>
    /// Resets minGames to the larger of the template default and the minimum allowed for the new
    /// mode, discarding any value the user typed. Example: default 20 and minimum 5 give 20, while
    /// default 3 and minimum 5 give 5.
    /// </summary>
    private void ToggleByPairs(bool value)
    {
        byPairs = value;
        var definition = SelectedDefinition;
        minGames = Math.Max(
            CustomTopRatingCatalog.GetDefaultMinGames(definition, byPairs),
            CustomTopRatingCatalog.GetGamesLimitMinAllowed(definition, byPairs));
    }

    /// <summary>
    /// Picking another template keeps the current organizations, unless the new template requires a
    /// single organization.
    /// </summary>
    private void OnTemplateChanged(CustomTopRatingTemplate template)
    {
        ApplyTemplateDefaults(template, resetOrganizations: false);
    }

    /// <summary>
    /// Unparsable or empty input leaves dateFrom unchanged, so clearing the field keeps the
    /// previous date.
    /// </summary>
    private void OnDateFromChanged(ChangeEventArgs args)
    {
        if (DateTime.TryParse(args.Value?.ToString(), out var value))
        {
            dateFrom = value;
        }
    }

    /// <summary>
    /// Same rule as the start date: input that does not parse leaves dateTo as it was.
    /// </summary>
    private void OnDateToChanged(ChangeEventArgs args)
    {
        if (DateTime.TryParse(args.Value?.ToString(), out var value))
        {
            dateTo = value;
        }
    }

    /// <summary>
    /// A value that does not parse as an int is ignored, and the old topN stays.
    /// </summary>
    private void OnTopNChanged(ChangeEventArgs args)
    {
        if (int.TryParse(args.Value?.ToString(), out var value))
        {
            topN = value;
        }
    }

    /// <summary>
    /// Stores any integer, including zero or negatives. The minimum is enforced later, by the
    /// field's error style and by ValidateCurrentStep on step 1.
    /// </summary>
    private void OnMinGamesChanged(ChangeEventArgs args)
    {
        if (int.TryParse(args.Value?.ToString(), out var value))
        {
            minGames = value;
        }
    }

    /// <summary>
    /// Central reset when a template is chosen. It sets the template, resets minGames to the larger
    /// of the template default and the mode minimum, fixes up organizations, and refills roles and
    /// the card filter. resetOrganizations is true at start and on category change, and false for a
    /// template change.
    /// </summary>
    private void ApplyTemplateDefaults(CustomTopRatingTemplate template, bool resetOrganizations)
    {
        selectedTemplate = template;
        var definition = CustomTopRatingCatalog.SelectDefinition(template);
        minGames = Math.Max(
            CustomTopRatingCatalog.GetDefaultMinGames(definition, byPairs),
            CustomTopRatingCatalog.GetGamesLimitMinAllowed(definition, byPairs));

        if (definition.RequiresSingleOrganization)
        {
            // Keeps the first currently selected organization. FirstOrDefault yields the enum
            // default on an empty list, and in that case, or when the first entry equals that
            // default, the first supported organization is used.
            var organization = selectedOrganizations.FirstOrDefault();
            if (organization == default)
            {
                organization = CustomTopRatingCatalog.SelectSupportedOrganizations().First();
            }

            // Replaces the list with a new one holding only that organization, which satisfies the
            // single-organization check on step 2.
            selectedOrganizations = [organization];
        }
        else if (resetOrganizations)
        {
            selectedOrganizations = CustomTopRatingCatalog
                .SelectSupportedOrganizations()
                .ToList();
        }

        // Roles reset to every supported role of the new template, so earlier role choices never
        // carry over. Templates without the filter get an empty list, which BuildQuery then sends.
        selectedTournamentRoles = definition.SupportsTournamentRoleFilter
            ? CustomTopRatingCatalog.SelectSupportedTournamentRoles(template).ToList()
            : new List<MafiaRolesEnum>();
        selectedTournamentCardResultFilter = definition.SupportsTournamentCardResultFilter
            ? CustomTopRatingTournamentCardResultFilter.WinsOnSelectedCards
            : null;
    }

    /// <summary>
    /// For single-organization templates, a click replaces the selection instead of toggling it.
    /// Otherwise the click toggles, but the last remaining organization cannot be removed, so this
    /// method never empties the list.
    /// </summary>
    private void ToggleOrganization(MafiaOrganizations organization)
    {
        if (SelectedDefinition.RequiresSingleOrganization)
        {
            selectedOrganizations = [organization];
            return;
        }

        if (selectedOrganizations.Contains(organization))
        {
            if (selectedOrganizations.Count > 1)
            {
                selectedOrganizations.Remove(organization);
            }
            return;
        }

        selectedOrganizations.Add(organization);
    }

    /// <summary>
    /// Same toggle rule as organizations: the last selected status cannot be removed, so the count
    /// stays at least one.
    /// </summary>
    private void ToggleStatus(GamesStatus status)
    {
        if (selectedStatuses.Contains(status))
        {
            if (selectedStatuses.Count > 1)
            {
                selectedStatuses.Remove(status);
            }
            return;
        }

        selectedStatuses.Add(status);
    }

    /// <summary>
    /// Same rule for roles: the last selected role stays, so the list never empties through a
    /// click.
    /// </summary>
    private void ToggleTournamentRole(MafiaRolesEnum role)
    {
        if (selectedTournamentRoles.Contains(role))
        {
            if (selectedTournamentRoles.Count > 1)
            {
                selectedTournamentRoles.Remove(role);
            }
            return;
        }

        selectedTournamentRoles.Add(role);
    }

    /// <summary>
    /// Going back runs no validation; it only clears the current error.
    /// </summary>
    private void GoBack()
    {
        validationError = null;
        currentStep--;
    }

    /// <summary>
    /// Advances only when the current step passes validation. On failure validationError stays set
    /// and shows under the panel.
    /// </summary>
    private void GoNext()
    {
        if (!ValidateCurrentStep())
        {
            return;
        }

        validationError = null;
        currentStep++;
    }

    /// <summary>
    /// Rendered only on the last step, where ValidateCurrentStep has no checks. It closes the
    /// dialog with a freshly built normalized query as the Ok result.
    /// </summary>
    private void Submit()
    {
        if (!ValidateCurrentStep())
        {
            return;
        }

        MudDialog.Close(DialogResult.Ok(BuildQuery()));
    }

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    /// <summary>
    /// Checks only the current step: step 1 checks date order and the threshold, step 2 checks the
    /// filter lists, and steps 0 and 3 always pass. The first failing check sets validationError
    /// and returns false. Example: a start date one day after the end date fails before the
    /// threshold is read.
    /// </summary>
    private bool ValidateCurrentStep()
    {
        validationError = null;

        if (currentStep == 1 && dateFrom > dateTo)
        {
            validationError = "Дата начала не может быть позже даты конца.";
            return false;
        }

        // Uses the same minimum as the field's min attribute and its error style, so all three
        // agree.
        if (currentStep == 1 && minGames < MinAllowedGamesForCurrentMode)
        {
            validationError = GetGamesLimitValidationMessage();
            return false;
        }

        if (currentStep == 2)
        {
            if (selectedOrganizations.Count == 0)
            {
                validationError = "Выберите хотя бы одну организацию.";
                return false;
            }

            if (selectedStatuses.Count == 0)
            {
                validationError = "Выберите хотя бы один тип игр.";
                return false;
            }

            if (SelectedDefinition.SupportsTournamentRoleFilter && selectedTournamentRoles.Count == 0)
            {
                validationError = "Выберите хотя бы одну роль игрока на турнире.";
                return false;
            }

            if (SelectedDefinition.SupportsTournamentCardResultFilter &&
                !selectedTournamentCardResultFilter.HasValue)
            {
                validationError = "Выберите победы или поражения на выбранных картах.";
                return false;
            }

            // Catches a single-organization template with more than one organization, for example
            // when they came from InitialQuery, which OnInitialized copies without applying
            // template defaults.
            if (SelectedDefinition.RequiresSingleOrganization && selectedOrganizations.Count != 1)
            {
                validationError = "Для этого шаблона нужна ровно одна организация.";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Used for both the review preview and the submitted result. ToArray copies each list, so
    /// later toggles do not change a built query. ByPairs is true only when the checkbox is on and
    /// the selected template supports pairs.
    /// </summary>
    private CustomTopRatingQuery BuildQuery()
    {
        return new CustomTopRatingQuery
        {
            Template = selectedTemplate,
            DateFrom = dateFrom,
            DateTo = dateTo,
            TopN = topN,
            MinGames = minGames,
            Organizations = selectedOrganizations.ToArray(),
            Online = online,
            GamesStatuses = selectedStatuses.ToArray(),
            TournamentRoles = selectedTournamentRoles.ToArray(),
            TournamentCardResultFilter = selectedTournamentCardResultFilter,
            ByPairs = byPairs &&
                CustomTopRatingCatalog.SupportsByPairs(selectedTemplate)
        }.Normalize();
    }

    private string GetCategoryTitle(CustomTopRatingCategory category)
    {
        return CustomTopRatingCatalog.GetCategoryLabel(category);
    }

    private string GetCurrentStepTitle()
    {
        // Indexes steps directly; currentStep stays from 0 to 3 because of where the navigation
        // buttons are rendered.
        return steps[currentStep];
    }

    private string GetCurrentStepDescription()
    {
        // Index 3 falls to the default arm, which describes the review step.
        return currentStep switch
        {
            0 => "Выберите направление и шаблон, от которого зависит логика итогового рейтинга.",
            1 => "Определите период и минимальные пороги, чтобы рейтинг был релевантным.",
            2 => "Сузьте выборку по организациям, формату и типу игр.",
            _ => "Проверьте итоговые параметры перед созданием ТОП-рейтинга."
        };
    }

    /// <summary>
    /// Example with currentStep 2: cards 0 and 1 get the complete modifier, card 2 gets current,
    /// and card 3 gets only the base class.
    /// </summary>
    private string GetStepCardClass(int stepIndex)
    {
        if (stepIndex == currentStep)
        {
            return "custom-top-rating-create-dialog__step-card custom-top-rating-create-dialog__step-card--current";
        }

        if (stepIndex < currentStep)
        {
            return "custom-top-rating-create-dialog__step-card custom-top-rating-create-dialog__step-card--complete";
        }

        return "custom-top-rating-create-dialog__step-card";
    }

    private string GetTemplateCardClass(CustomTopRatingTemplate template)
    {
        return selectedTemplate == template
            ? "custom-top-rating-create-dialog__template-card custom-top-rating-create-dialog__template-card--selected"
            : "custom-top-rating-create-dialog__template-card";
    }

    private string GetCategoryOptionClass(CustomTopRatingCategory category)
    {
        return selectedCategory == category
            ? "custom-top-rating-create-dialog__category-option custom-top-rating-create-dialog__category-option--selected"
            : "custom-top-rating-create-dialog__category-option";
    }

    private string GetFilterChipClass(bool isSelected)
    {
        return isSelected
            ? "custom-top-rating-create-dialog__chip custom-top-rating-create-dialog__chip--selected"
            : "custom-top-rating-create-dialog__chip";
    }

    /// <summary>
    /// Lowest threshold accepted for the current template and pair mode. The field's min attribute,
    /// its error style and step 1 validation all share it.
    /// </summary>
    private int MinAllowedGamesForCurrentMode =>
        CustomTopRatingCatalog.GetGamesLimitMinAllowed(SelectedDefinition, byPairs);

    /// <summary>
    /// Pair mode uses a fixed joint-games label; otherwise the catalog supplies a label for the
    /// selected template.
    /// </summary>
    private string GetGamesLimitFieldLabel()
    {
        return byPairs
            ? "Минимум совместных игр"
            : CustomTopRatingCatalog.GetGamesLimitFieldLabel(selectedTemplate);
    }

    private string GetGamesLimitFieldCardClass()
    {
        return minGames >= MinAllowedGamesForCurrentMode
            ? "custom-top-rating-create-dialog__field-card"
            : "custom-top-rating-create-dialog__field-card custom-top-rating-create-dialog__field-card--error";
    }

    private string GetGamesLimitValidationMessage()
    {
        return CustomTopRatingCatalog.GetGamesLimitValidationMessage(
            SelectedDefinition,
            minGames,
            byPairs);
    }

    /// <summary>
    /// Formats both dates as day.month.year for the review grid.
    /// </summary>
    private string GetDateRangeTitle()
    {
        return $"{dateFrom:dd.MM.yyyy} - {dateTo:dd.MM.yyyy}";
    }

    private string GetOnlineSummary()
    {
        return online switch
        {
            true => "Только онлайн",
            false => "Только оффлайн",
            _ => "Онлайн и оффлайн"
        };
    }

    /// <summary>
    /// Joins enum member names with commas, and shows placeholder text when the list is empty.
    /// </summary>
    private string GetOrganizationsSummary()
    {
        return selectedOrganizations.Count == 0
            ? "Не выбраны"
            : string.Join(", ", selectedOrganizations);
    }

    /// <summary>
    /// The order here is the order of the chips: both formats first, then online only, then offline
    /// only.
    /// </summary>
    private IReadOnlyList<OnlineOptionItem> SelectOnlineOptions()
    {
        return
        [
            new OnlineOptionItem("Онлайн и оффлайн", null),
            new OnlineOptionItem("Онлайн", true),
            new OnlineOptionItem("Оффлайн", false)
        ];
    }

    /// <summary>
    /// Offers two choices, wins or losses on the selected cards, each labelled by the catalog.
    /// </summary>
    private IReadOnlyList<TournamentCardResultOptionItem> SelectTournamentCardResultOptions()
    {
        return
        [
            new TournamentCardResultOptionItem(
                CustomTopRatingCatalog.GetTournamentCardResultFilterLabel(
                    CustomTopRatingTournamentCardResultFilter.WinsOnSelectedCards),
                CustomTopRatingTournamentCardResultFilter.WinsOnSelectedCards),
            new TournamentCardResultOptionItem(
                CustomTopRatingCatalog.GetTournamentCardResultFilterLabel(
                    CustomTopRatingTournamentCardResultFilter.LossesOnSelectedCards),
                CustomTopRatingTournamentCardResultFilter.LossesOnSelectedCards)
        ];
    }

    /// <summary>
    /// Fixed rows come first. Pair mode inserts a mode row at index 1, right after the template
    /// row, and role and card-result rows are appended only for templates supporting those filters.
    /// The threshold row uses a joint-games label in pair mode, or the catalog's label for the
    /// preview template.
    /// </summary>
    private IReadOnlyList<ReviewItem> SelectReviewItems(CustomTopRatingQuery previewQuery)
    {
        var items = new List<ReviewItem>
        {
            new("Шаблон", CustomTopRatingCatalog.BuildTemplateTitle(previewQuery)),
            new("Период", GetDateRangeTitle()),
            new("Размер", $"Топ-{topN}"),
            new(byPairs
                    ? "Мин. совместных игр"
                    : CustomTopRatingCatalog.GetGamesLimitSummaryLabel(previewQuery.Template),
                minGames.ToString()),
            new("Организации", GetOrganizationsSummary()),
            new("Формат", GetOnlineSummary()),
            new("Тип турниров", GetStatusesSummary())
        };

        if (byPairs)
        {
            items.Insert(1, new ReviewItem("Режим", "По парам"));
        }

        if (SelectedDefinition.SupportsTournamentRoleFilter)
        {
            items.Add(new ReviewItem("Роли игрока", GetTournamentRolesSummary()));
        }

        if (SelectedDefinition.SupportsTournamentCardResultFilter)
        {
            items.Add(new ReviewItem("Результат на картах", GetTournamentCardResultSummary()));
        }

        return items;
    }

    /// <summary>
    /// Lists status titles in list order: the starting set first, then statuses in the order they
    /// were toggled back on.
    /// </summary>
    private string GetStatusesSummary()
    {
        return selectedStatuses.Count == 0
            ? "Не выбраны"
            : string.Join(", ", selectedStatuses.Select(status => status.GetTitle()));
    }

    /// <summary>
    /// Maps each selected role through the catalog's role label, and shows a placeholder when none
    /// are selected.
    /// </summary>
    private string GetTournamentRolesSummary()
    {
        return selectedTournamentRoles.Count == 0
            ? "Не выбраны"
            : string.Join(", ", selectedTournamentRoles.Select(CustomTopRatingCatalog.GetTournamentRoleLabel));
    }

    /// <summary>
    /// Hands the filter to the catalog only when it has a value; otherwise it shows the
    /// placeholder.
    /// </summary>
    private string GetTournamentCardResultSummary()
    {
        return selectedTournamentCardResultFilter.HasValue
            ? CustomTopRatingCatalog.GetTournamentCardResultFilterLabel(
                selectedTournamentCardResultFilter)
            : "Не выбраны";
    }
}
