/*
 * A three-step wizard dialog that creates or edits a pairwise comparison poll and submits it as a
 * single upsert command. OnInitialized copies an existing poll into private fields. The inputs of
 * each step write back into those fields through ValueChanged callbacks, and currentStep decides
 * which step RenderStepBody draws. The whole tree is built by hand with RenderTreeBuilder inside a
 * MudDialog, whose content and actions fragments are methods of this class. SaveAsync packs the
 * fields, plus the pool settings held in a PlayerPoolConfig shared with the pool step, into
 * UpsertPairwisePollCommand, and closes the dialog with the returned id.
 */
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.Pairwise;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Pairwise;

/// <summary>
/// Диалог создания/редактирования опроса сравнений. Пул игроков выбирается здесь же.
/// </summary>
public class PairwisePollEditorDialog : BaseViewComponent
{
    /// <summary>
    /// Passed to the text fields as MaxLength, so they limit input in the UI only.
    /// </summary>
    private const int NameMaxLength = 150;
    private const int QuestionMaxLength = 500;
    /// <summary>
    /// Min and Max bounds for the rounds numeric field.
    /// </summary>
    private const int MinRounds = 1;
    private const int MaxRounds = 200;
    private const int DefaultRounds = 10;
    private const int MinComparisons = 0;
    private const int MaxComparisons = 1000;
    private const int DefaultMinComparisons = 5;
    private const int DefaultRankFrom = 1;
    private const int DefaultRankTo = 100;
    /// <summary>
    /// The same bounds go to PlayerPoolStep and to poolConfig.IsValid, so what the pool step allows
    /// and what save accepts stay aligned.
    /// </summary>
    private const int MinCustomPlayers = 2;
    private const int MaxCustomPlayers = 200;

    /// <summary>
    /// Bounds for the top-places field. The default is used when an edited poll has no positive
    /// limit, so the field shows 10 once the switch is turned on.
    /// </summary>
    private const int MinRatingTopLimit = 1;
    private const int MaxRatingTopLimit = 200;
    private const int DefaultRatingTopLimit = 10;

    /// <summary>Атрибут изоляции стилей компонента.</summary>
    private const string CssScope = "b-e3420jofru";

    /// <summary>Подписи шагов визарда. Индекс совпадает с <see cref="currentStep"/>.</summary>
    private static readonly string[] StepTitles =
    [
        "Основное",
        "Голосование",
        "Пул игроков"
    ];

    /// <summary>
    /// Cascaded from the dialog host. Save and Cancel dereference it with !, so the component must
    /// be shown as a dialog.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    /// <summary>Опрос для редактирования; <c>null</c> — создание нового.</summary>
    [Parameter] public PairwisePollDto? Poll { get; set; }

    /// <summary>Email текущего админа, для авторизации на сервере.</summary>
    [Parameter] public string? CurrentUserEmail { get; set; }

    /// <summary>
    /// Runs the upsert and returns the poll id, which SaveAsync passes back as the dialog result.
    /// </summary>
    [Inject] private IBrowserCommandHandler<UpsertPairwisePollCommand, int>
        UpsertPairwisePollCommandHandler { get; set; } = null!;

    /// <summary>Индекс последнего шага (<c>StepTitles.Length - 1</c>).</summary>
    private int LastStep => StepTitles.Length - 1;

    /// <summary>
    /// Editing mode relaxes CanSave: pool validity is checked only when a new poll is created.
    /// </summary>
    private bool IsEditing => Poll is not null;

    /// <summary>Есть голоса — структурные поля (режим, вопрос, пул) зафиксированы.</summary>
    private bool HasVotes => Poll is not null && Poll.VotesCount > 0;

    /// <summary>
    /// Step fields. Name and question are kept non-null, because the change callbacks turn null
    /// into an empty string.
    /// </summary>
    private string name = string.Empty;
    private string questionText = string.Empty;
    /// <summary>
    /// Starts at the same value as DefaultRounds.
    /// </summary>
    private int roundsCount = 10;
    /// <summary>
    /// Left at the enum's default value for a new poll until the user picks a strategy.
    /// </summary>
    private PairwisePairingStrategy pairingStrategy;
    private PairwisePollMode pollMode = PairwisePollMode.KingOfTheHill;
    /// <summary>
    /// Only loaded from an edited poll and sent back unchanged; no input in the dialog edits it.
    /// </summary>
    private int minComparisonsForReliable = 5;
    private bool showStatsDuringVoting = true;
    /// <summary>
    /// When off, ratingTopLimit keeps its value, but the command sends null.
    /// </summary>
    private bool limitRating;
    private int ratingTopLimit = 10;
    /// <summary>
    /// Starts with ranks 1..100, matching DefaultRankFrom and DefaultRankTo. The same instance is
    /// passed to PlayerPoolStep as Config, and the command reads it at save time.
    /// </summary>
    private PlayerPoolConfig poolConfig = new() { PoolRankTo = 100, PoolRankFrom = 1 };
    /// <summary>
    /// While true, Cancel and Save are disabled and the Save button shows a spinner.
    /// </summary>
    private bool isSaving;
    /// <summary>
    /// Ranges from 0 to LastStep and indexes StepTitles.
    /// </summary>
    private int currentStep;

    /// <summary>Подсказка под переключателем режима.</summary>
    private string ModeHelperText
    {
        get
        {
            // The votes lock takes priority, so no mode description is shown once the mode can't
            // change.
            if (HasVotes)
            {
                return "Режим нельзя изменить: по опросу уже есть голоса.";
            }

            // The default branch covers Classic and any other enum value.
            return pollMode switch
            {
                PairwisePollMode.KingOfTheHill =>
                    "«Царь горы»: победитель остаётся против нового соперника.",
                PairwisePollMode.Playoff =>
                    "«Плейофф»: сетка на выбывание, посев по рейтингу, победители пар проходят дальше до финала. "
                    + "Пул автоматически обрезается до степени двойки (16, 32, 64…) по сильнейшим — "
                    + "сетка получается полной, без пропусков.",
                _ => "Классический: каждый раунд — независимая пара из пула."
            };
        }
    }

    /// <summary>
    /// Shown under the question field, which is disabled under the same HasVotes condition.
    /// </summary>
    private string QuestionHelperText =>
        HasVotes ? "Нельзя изменить: по опросу уже есть голоса." : "Например: «Кто сильнее как игрок?»";

    /// <summary>
    /// Whitespace-only input counts as empty, so "   " blocks Next and Save.
    /// </summary>
    private bool BasicsValid => !string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(questionText);

    /// <summary>Первый шаг — только если заполнены название и вопрос.</summary>
    private bool CanGoNext => currentStep != 0 || BasicsValid;

    /// <summary>
    /// Validity is delegated to the pool config, using the dialog's custom-player bounds and rank
    /// start 1.
    /// </summary>
    private bool PoolConfigValid => poolConfig.IsValid(
        MinCustomPlayers, MaxCustomPlayers, DefaultRankFrom);

    /// <summary>
    /// For a new poll, both the basics and the pool config must be valid. For an edit, only the
    /// basics must be valid.
    /// </summary>
    private bool CanSave => BasicsValid && (IsEditing || PoolConfigValid);

    /// <summary>
    /// Sequence numbers are fixed per call site, so the renderer can diff frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "Class", "pairwise-poll-editor-dialog");
        builder.AddComponentParameter(2, "ContentClass", "pairwise-poll-editor-dialog__content");
        builder.AddComponentParameter(3, "ActionsClass", "pairwise-poll-editor-dialog__actions");
        builder.AddComponentParameter(4, "DialogContent", (RenderFragment)RenderDialogContent);
        builder.AddComponentParameter(5, "DialogActions", (RenderFragment)RenderDialogActions);
        builder.CloseComponent();
    }

    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pairwise-poll-editor-dialog__root");
        // Adds the name-only CSS isolation attribute, so scoped styles apply to these hand-built
        // elements.
        builder.AddAttribute(2, CssScope);

        // The region gives the header its own sequence-number space, so its loop numbers don't
        // clash with the body.
        builder.OpenRegion(3);
        RenderStepperHeader(builder);
        builder.CloseRegion();

        builder.OpenComponent<MudStack>(4);
        builder.AddComponentParameter(5, "Spacing", 3);
        builder.AddComponentParameter(6, "Class", "pw-stepper__body");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderStepBody);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>Шапка степпера: пройденные шаги кликабельны.</summary>
    private void RenderStepperHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pw-stepper__header");
        builder.AddAttribute(2, CssScope);

        for (var step = 0; step < StepTitles.Length; step++)
        {
            // The loop variable is copied so each click lambda captures its own step. Without the
            // copy, every lambda would see the final loop value.
            var index = step;
            var state = index < currentStep ? "done" : index == currentStep ? "active" : "todo";

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "pw-stepper__step pw-stepper__step--" + state);
            // Every step is clickable, but GoToStep ignores forward jumps, so only completed steps
            // and the current one respond.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToStep(index)));
            builder.AddAttribute(6, CssScope);

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "pw-stepper__badge");
            builder.AddAttribute(9, CssScope);
            // Completed steps show a check icon. The others show their 1-based number, e.g. index
            // 2 shows "3".
            if (index < currentStep)
            {
                builder.OpenComponent<MudIcon>(10);
                builder.AddComponentParameter(11, "Icon", Icons.Material.Filled.Check);
                builder.AddComponentParameter(12, "Size", Size.Small);
                builder.CloseComponent();
            }
            else
            {
                builder.AddContent(13, index + 1);
            }
            builder.CloseElement();

            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "pw-stepper__label");
            builder.AddAttribute(16, CssScope);
            builder.AddContent(17, StepTitles[index]);
            builder.CloseElement();

            builder.CloseElement();

            // A connector goes between steps only, so none follows the last. It counts as done
            // once the step on its left is completed.
            if (index < LastStep)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "pw-stepper__connector pw-stepper__connector--" + (index < currentStep ? "done" : "todo"));
                builder.AddAttribute(20, CssScope);
                builder.CloseElement();
            }
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each step renders in its own region, so each step's sequence numbers can restart at 0. The
    /// else branch covers step 2 and any higher value.
    /// </summary>
    private void RenderStepBody(RenderTreeBuilder builder)
    {
        if (currentStep == 0)
        {
            builder.OpenRegion(0);
            RenderBasicsStep(builder);
            builder.CloseRegion();
        }
        else if (currentStep == 1)
        {
            builder.OpenRegion(1);
            RenderVotingStep(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(2);
            RenderPoolStep(builder);
            builder.CloseRegion();
        }
    }

    private void RenderBasicsStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", "Название");
        builder.AddComponentParameter(2, "Value", name);
        // Null from the field is stored as an empty string, which keeps BasicsValid and the
        // command free of null.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, v => name = v ?? string.Empty));
        // Updates on every keystroke, so the Next button enables while the user types instead of
        // after the field loses focus.
        builder.AddComponentParameter(4, "Immediate", true);
        builder.AddComponentParameter(5, "Required", true);
        builder.AddComponentParameter(6, "MaxLength", NameMaxLength);
        builder.CloseComponent();

        builder.OpenComponent<MudTextField<string>>(7);
        builder.AddComponentParameter(8, "Label", "Вопрос сравнения");
        builder.AddComponentParameter(9, "Value", questionText);
        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, v => questionText = v ?? string.Empty));
        builder.AddComponentParameter(11, "Immediate", true);
        builder.AddComponentParameter(12, "Lines", 2);
        builder.AddComponentParameter(13, "MaxLength", QuestionMaxLength);
        // Only the question is locked after votes; the name stays editable.
        builder.AddComponentParameter(14, "Disabled", HasVotes);
        builder.AddComponentParameter(15, "HelperText", QuestionHelperText);
        builder.CloseComponent();
    }

    private void RenderVotingStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<PairwisePollMode>>(0);
        builder.AddComponentParameter(1, "Label", "Режим опроса");
        builder.AddComponentParameter(2, "Value", pollMode);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<PairwisePollMode>(this, v => pollMode = v));
        builder.AddComponentParameter(4, "Disabled", HasVotes);
        builder.AddComponentParameter(5, "HelperText", ModeHelperText);
        // Options are built with SelectItem, which pairs each enum value with its label.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(items =>
        {
            items.AddContent(0, SelectItem(PairwisePollMode.Classic, "Классический (независимые пары)"));
            items.AddContent(1, SelectItem(PairwisePollMode.KingOfTheHill, "«Царь горы» (победитель остаётся)"));
            items.AddContent(2, SelectItem(PairwisePollMode.Playoff, "«Плейофф» (сетка на выбывание)"));
        }));
        builder.CloseComponent();

        // Playoff hides rounds and pairing strategy. Their last values stay in the fields and are
        // still sent in the command.
        if (pollMode != PairwisePollMode.Playoff)
        {
            builder.OpenComponent<MudNumericField<int>>(7);
            builder.AddComponentParameter(8, "Label", "Раундов на пользователя");
            builder.AddComponentParameter(9, "Value", roundsCount);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<int>(this, v => roundsCount = v));
            builder.AddComponentParameter(11, "Min", MinRounds);
            builder.AddComponentParameter(12, "Max", MaxRounds);
            builder.CloseComponent();

            builder.OpenComponent<MudSelect<PairwisePairingStrategy>>(13);
            builder.AddComponentParameter(14, "Label", "Стратегия подбора пар");
            builder.AddComponentParameter(15, "Value", pairingStrategy);
            builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<PairwisePairingStrategy>(this, v => pairingStrategy = v));
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(items =>
            {
                items.AddContent(0, SelectItem(PairwisePairingStrategy.Adaptive, "Адаптивно (рекомендовано)"));
                items.AddContent(1, SelectItem(PairwisePairingStrategy.UniformCoverage, "Равномерный охват"));
                items.AddContent(2, SelectItem(PairwisePairingStrategy.Random, "Случайно"));
            }));
            builder.CloseComponent();
        }

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "pairwise-poll-editor-dialog__field");
        builder.AddAttribute(20, CssScope);
        builder.OpenComponent<MudSwitch<bool>>(21);
        builder.AddComponentParameter(22, "Value", showStatsDuringVoting);
        builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => showStatsDuringVoting = v));
        builder.AddComponentParameter(24, "Color", Color.Primary);
        builder.AddComponentParameter(25, "Label", "Показывать статистику при голосовании");
        builder.CloseComponent();
        // The markup carries the scope attribute literally, because raw markup can't use the
        // CssScope constant.
        builder.AddMarkupContent(26, "<div class=\"pairwise-poll-editor-dialog__hint\" b-e3420jofru>Показывает Ело, позицию и награды игроков на карточках. Выключите, чтобы сравнивали «вслепую», без подсказок рейтинга.</div>");
        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "pairwise-poll-editor-dialog__field");
        builder.AddAttribute(29, CssScope);
        builder.OpenComponent<MudSwitch<bool>>(30);
        builder.AddComponentParameter(31, "Value", limitRating);
        builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => limitRating = v));
        builder.AddComponentParameter(33, "Color", Color.Primary);
        builder.AddComponentParameter(34, "Label", "Показывать в рейтинге только первые места");
        builder.CloseComponent();
        builder.AddMarkupContent(35, "<div class=\"pairwise-poll-editor-dialog__hint\" b-e3420jofru>Ограничивает лидерборд первыми N местами. Игроки ниже не показываются — чтобы не расстраивать тех, кто оказался внизу. По умолчанию показываются все места.</div>");
        // The count input appears only while the switch is on. The switch alone decides whether
        // the command sends the count or null.
        if (limitRating)
        {
            builder.OpenComponent<MudNumericField<int>>(36);
            builder.AddComponentParameter(37, "Label", "Сколько мест показывать");
            builder.AddComponentParameter(38, "Value", ratingTopLimit);
            builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<int>(this, v => ratingTopLimit = v));
            builder.AddComponentParameter(40, "Min", MinRatingTopLimit);
            builder.AddComponentParameter(41, "Max", MaxRatingTopLimit);
            builder.AddComponentParameter(42, "Immediate", true);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void RenderPoolStep(RenderTreeBuilder builder)
    {
        // Pool settings are edited by a child component working on the shared poolConfig instance.
        builder.OpenComponent<PlayerPoolStep>(0);
        builder.AddComponentParameter(1, "Config", poolConfig);
        builder.AddComponentParameter(2, "IsEditing", IsEditing);
        builder.AddComponentParameter(3, "MinCustomPlayers", MinCustomPlayers);
        builder.AddComponentParameter(4, "MaxCustomPlayers", MaxCustomPlayers);
        builder.AddComponentParameter(5, "IntroHint", "Параметры пула фиксируются при создании опроса.");
        builder.AddComponentParameter(6, "RankToHelperText", "Например, места 101–200");
        // When the pool step reports a change, this dialog re-renders, so CanSave and the Save
        // button pick up the new pool state.
        builder.AddComponentParameter(7, "OnChanged", EventCallback.Factory.Create(this, StateHasChanged));
        builder.CloseComponent();
    }

    private void RenderDialogActions(RenderTreeBuilder builder)
    {
        // Cancel is disabled during a save, so the dialog can't be dismissed while the command
        // runs.
        AddButton(builder, 0, Variant.Text, Color.Default, isSaving,
            EventCallback.Factory.Create<MouseEventArgs>(this, Cancel),
            content => content.AddContent(0, "Отмена"),
            startIcon: Icons.Material.Filled.Close);

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "pw-stepper__nav");
        builder.AddAttribute(3, CssScope);

        // Back appears after the first step only.
        if (currentStep > 0)
        {
            AddButton(builder, 4, Variant.Outlined, Color.Default, isSaving,
                EventCallback.Factory.Create<MouseEventArgs>(this, PrevStep),
                content => content.AddContent(0, "Назад"),
                startIcon: Icons.Material.Filled.ArrowBack);
        }

        // Non-last steps get Next, which is disabled on step 0 until name and question are filled.
        // The last step gets Save instead.
        if (currentStep < LastStep)
        {
            AddButton(builder, 5, Variant.Filled, Color.Primary, !CanGoNext,
                EventCallback.Factory.Create<MouseEventArgs>(this, NextStep),
                content => content.AddContent(0, "Далее"),
                endIcon: Icons.Material.Filled.ArrowForward);
        }
        else
        {
            // Disabled while invalid or already saving, so a second click can't start another save
            // during the await.
            AddButton(builder, 6, Variant.Filled, Color.Primary, !CanSave || isSaving,
                EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync),
                content =>
                {
                    if (isSaving)
                    {
                        content.OpenComponent<MudProgressCircular>(0);
                        content.AddComponentParameter(1, "Class", "me-2");
                        content.AddComponentParameter(2, "Color", Color.Inherit);
                        content.AddComponentParameter(3, "Size", Size.Small);
                        content.AddComponentParameter(4, "Indeterminate", true);
                        content.CloseComponent();
                    }

                    content.AddContent(5, isSaving ? "Сохраняем…" : "Сохранить");
                },
                startIcon: isSaving ? null : Icons.Material.Filled.Save);
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Each button is wrapped in a region keyed by the caller's sequence, so the fixed inner
    /// numbers 0..7 are reused safely. Icon parameters are added only when given.
    /// </summary>
    private static void AddButton(
        RenderTreeBuilder builder,
        int sequence,
        Variant variant,
        Color color,
        bool disabled,
        EventCallback<MouseEventArgs> onClick,
        RenderFragment content,
        string? startIcon = null,
        string? endIcon = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", variant);
        builder.AddComponentParameter(2, "Color", color);
        if (startIcon is not null)
        {
            builder.AddComponentParameter(3, "StartIcon", startIcon);
        }
        if (endIcon is not null)
        {
            builder.AddComponentParameter(4, "EndIcon", endIcon);
        }
        builder.AddComponentParameter(5, "Disabled", disabled);
        builder.AddComponentParameter(6, "OnClick", onClick);
        builder.AddComponentParameter(7, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment that captures the value and label, for use as one option in a MudSelect.
    /// </summary>
    private static RenderFragment SelectItem<T>(T value, string text) => builder =>
    {
        builder.OpenComponent<MudSelectItem<T>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    };

    private void NextStep()
    {
        // The guard is repeated here, so calling NextStep can't skip an invalid first step or go
        // past the last step.
        if (currentStep < LastStep && CanGoNext)
        {
            currentStep++;
        }
    }

    private void PrevStep()
    {
        // Stops at step 0, so currentStep never goes negative.
        if (currentStep > 0)
        {
            currentStep--;
        }
    }

    /// <summary>Переход по клику на пройденный шаг степпера.</summary>
    private void GoToStep(int index)
    {
        // Only moves back or stays, e.g. from step 2 a click on step 0 works, but from step 0 a
        // click on step 2 is ignored.
        if (index <= currentStep)
        {
            currentStep = index;
        }
    }

    protected override void OnInitialized()
    {
        // A new poll keeps the field defaults.
        if (Poll is null)
        {
            return;
        }

        name = Poll.Name;
        questionText = Poll.QuestionText;
        roundsCount = Poll.RoundsCount;
        pairingStrategy = Poll.PairingStrategy;
        pollMode = Poll.PollMode;
        minComparisonsForReliable = Poll.MinComparisonsForReliable;
        showStatsDuringVoting = Poll.ShowStatsDuringVoting;
        // A null or non-positive limit means no limit. Example: a limit of 25 turns the switch on
        // with 25; null turns it off and leaves the field at 10.
        limitRating = Poll.RatingTopLimit is > 0;
        ratingTopLimit = Poll.RatingTopLimit is > 0 ? Poll.RatingTopLimit.Value : DefaultRatingTopLimit;

        // A tournament name means a tournament pool. Otherwise, a missing rank start means a
        // custom pool. Otherwise, the Elo type picks the choice through FromEloType.
        poolConfig.PoolTypeChoice = Poll.PoolTournamentName is not null
            ? PlayerPoolTypeChoice.Tournament
            : Poll.PoolRankFrom is null
                ? PlayerPoolTypeChoice.Custom
                : PlayerPoolConfig.FromEloType(Poll.PoolEloType);
        // A missing rank end falls back to the pool size. Example: PoolRankFrom null and PoolSize
        // 40 give ranks 1..40.
        poolConfig.PoolRankFrom = Poll.PoolRankFrom ?? DefaultRankFrom;
        poolConfig.PoolRankTo = Poll.PoolRankTo ?? Poll.PoolSize;
        var regions = Poll.PoolRegionsList;
        // An empty region list means global. Selected regions are copied with ToList, so editing
        // them doesn't change the DTO's list.
        poolConfig.IsGlobalRegion = regions.Count == 0;
        if (regions.Count > 0)
        {
            poolConfig.SelectedRegions = regions.ToList();
        }
    }

    private async Task SaveAsync()
    {
        // Guards a direct call; the button is already disabled when CanSave is false.
        if (!CanSave)
        {
            return;
        }

        // The explicit re-render shows the spinner and disabled buttons before the awaited command
        // starts.
        isSaving = true;
        StateHasChanged();
        try
        {
            // Id is null for a new poll, which tells the handler to create one. TournamentId is
            // sent only for a tournament pool, and RatingTopLimit only while the switch is on.
            var command = new UpsertPairwisePollCommand
            {
                Id = Poll?.Id,
                Name = name,
                QuestionText = questionText,
                RoundsCount = roundsCount,
                PoolType = poolConfig.PoolType,
                PoolEloType = poolConfig.EloType,
                PoolRegions = poolConfig.RegionsForCommand,
                TournamentId = poolConfig.IsTournamentPool ? poolConfig.TournamentId : null,
                PoolRankFrom = poolConfig.PoolRankFrom,
                PoolRankTo = poolConfig.PoolRankTo,
                CustomPlayerIds = poolConfig.CustomPlayerIds,
                ExcludedPlayerIds = poolConfig.ExcludedPlayerIds,
                ShowInactivePlayers = poolConfig.ShowInactivePlayers,
                ShowStatsDuringVoting = showStatsDuringVoting,
                RatingTopLimit = limitRating ? ratingTopLimit : null,
                PairingStrategy = pairingStrategy,
                PollMode = pollMode,
                MinComparisonsForReliable = minComparisonsForReliable,
                CurrentUserEmail = CurrentUserEmail,
                IsAdmin = IsAdmin
            };

            // The dialog closes only after the handler returns, and its result carries the saved
            // id.
            var id = await UpsertPairwisePollCommandHandler.Handle(command);
            MudDialog!.Close(DialogResult.Ok(id));
        }
        catch (Exception ex)
        {
            // On failure the dialog stays open with the entered values, so the user can retry. The
            // error text is shown in a snackbar.
            Snackbar.Add($"Не удалось сохранить опрос: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Runs on both paths, so a failed save re-enables the buttons.
            isSaving = false;
        }
    }

    /// <summary>
    /// Dismisses the dialog with a cancel result and saves nothing.
    /// </summary>
    private void Cancel() => MudDialog!.Cancel();
}
