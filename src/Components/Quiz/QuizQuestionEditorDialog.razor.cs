/*
 * Backs a MudBlazor dialog that creates or edits a league quiz question, keeping all form state in
 * private fields and lists that the markup updates through small input handlers. On initialization
 * it either seeds two blank fixed options or copies the incoming question's options and
 * placeholders into new DTOs, then rebuilds the correct-answer state from its payload. Option,
 * placeholder, mode and type handlers keep the ordered-answer list and the correct-answer
 * selections in step with the current options. BuildCorrectAnswer turns that state into a payload
 * for the current question type, which gates both CanSave and SaveAsync. SaveAsync sends an upsert
 * command through the injected handler and closes the dialog with the returned id, while drag and
 * touch handlers reorder the ordered-answer list in place.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Microsoft.JSInterop;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.Quiz;

public partial class QuizQuestionEditorDialog : BaseViewComponent
{
    /// <summary>
    /// Cascaded dialog instance, used to close with the saved question id or to cancel without a
    /// result.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

    [Parameter] public int LeagueId { get; set; }
    /// <summary>
    /// Null means a new question is being created; otherwise its Id is sent with the upsert command
    /// so the existing question is updated.
    /// </summary>
    [Parameter] public QuizQuestionDto? Question { get; set; }
    [Parameter] public string? CurrentUserEmail { get; set; }

    private string questionText = string.Empty;
    /// <summary>
    /// Starts at 1; the input handler never lets it go below zero.
    /// </summary>
    private int rewardCredits = 1;
    private QuizQuestionType questionType = QuizQuestionType.FixedOptions;
    private QuizFixedOptionsMode fixedOptionsMode = QuizFixedOptionsMode.SingleCorrect;
    /// <summary>
    /// Working option list, including blank or unassigned entries; only those passing IsOptionValid
    /// are saved or offered as correct answers.
    /// </summary>
    private readonly List<QuizFixedOptionDto> options = [];
    private readonly List<QuizPlaceholderDto> placeholders = [];
    /// <summary>
    /// Holds the same option objects as options, so text edits show through here, and its order is
    /// the correct order used in CorrectOrder mode.
    /// </summary>
    private readonly List<QuizFixedOptionDto> orderedCorrectOptions = [];
    /// <summary>
    /// Ids compare ignoring case, like every other option id comparison here; ids of options that
    /// later become invalid may stay in the set and are filtered out when the answer is built.
    /// </summary>
    private readonly HashSet<string> multipleCorrectOptionIds = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<QuizPlaceholderAnswerDto> correctPlaceholderAnswers = [];
    private readonly List<string> correctTextValues = [];
    /// <summary>
    /// The editor has four steps, indexed 0 to 3.
    /// </summary>
    private const int LastStepIndex = 3;

    /// <summary>
    /// Recomputed on every enumeration, so it always reflects the options' current values.
    /// </summary>
    private IEnumerable<QuizFixedOptionDto> ValidOptions => options.Where(IsOptionValid);
    private IEnumerable<QuizPlaceholderDto> ValidPlaceholders => placeholders.Where(v => !string.IsNullOrWhiteSpace(v.Label));
    private int activeStepIndex;
    private bool CanGoToPreviousStep => activeStepIndex > 0;
    private bool CanGoToNextStep => activeStepIndex < LastStepIndex;
    private string? singleCorrectOptionId;
    private decimal? correctNumber;
    private decimal? numberTolerance;
    private bool answerOrderMatters;
    private bool pollAllowMultiple;
    private QuizPollAnswerType pollAnswerType = QuizPollAnswerType.Player;
    private bool isAnonymous;
    private QuizCorrectAnswerRevealMode revealMode = QuizCorrectAnswerRevealMode.AfterQuestionEnds;
    private bool allowAnswerChanges;
    private string? explanationText;
    private string? explanationUrl;
    private string? explanationImageUrl;
    private bool isSaving;
    private int? sortDragIndex;
    private ElementReference sortContainerRef;
    private int? touchStartIndex;
    private double touchStartY;
    /// <summary>
    /// When the answer is revealed immediately after answering, allowAnswerChanges is forced off in
    /// OnInitialized and OnRevealModeChanged.
    /// </summary>
    private bool CanAllowAnswerChanges => revealMode != QuizCorrectAnswerRevealMode.ImmediatelyAfterAnswer;
    /// <summary>
    /// Polls need only question text; every other type also needs BuildCorrectAnswer to return a
    /// payload, and that is rebuilt each time this is read.
    /// </summary>
    private bool CanSave => !string.IsNullOrWhiteSpace(questionText) && (questionType == QuizQuestionType.Poll || BuildCorrectAnswer() is not null);

    protected override void OnInitialized()
    {
        // A new question starts with two empty options whose ids are GUIDs in the "N" format, 32
        // hex digits without hyphens.
        if (Question is null)
        {
            options.Add(new QuizFixedOptionDto { Id = Guid.NewGuid().ToString("N"), Text = string.Empty });
            options.Add(new QuizFixedOptionDto { Id = Guid.NewGuid().ToString("N"), Text = string.Empty });
            SyncOrderedOptions();
            return;
        }

        questionText = Question.QuestionText;
        rewardCredits = Question.RewardCredits;
        questionType = Question.QuestionType;
        fixedOptionsMode = Question.FixedOptionsMode;
        // Each option is copied into a new DTO, so edits in the dialog change these copies rather
        // than the objects on the Question parameter.
        options.AddRange(Question.Options.Select(v => new QuizFixedOptionDto
        {
            Id = v.Id,
            Text = v.Text,
            ValueType = v.ValueType,
            PlayerId = v.PlayerId,
            PlayerName = v.PlayerName,
            TournamentId = v.TournamentId,
            TournamentName = v.TournamentName,
            SortOrder = v.SortOrder
        }));
        placeholders.AddRange(Question.Placeholders.Select(v => new QuizPlaceholderDto
        {
            Id = v.Id,
            Label = v.Label,
            PlaceholderType = v.PlaceholderType,
            SortOrder = v.SortOrder
        }));
        answerOrderMatters = Question.AnswerOrderMatters;
        pollAnswerType = Question.PollAnswerType;
        pollAllowMultiple = Question.PollAllowMultiple;
        isAnonymous = Question.IsAnonymous;
        numberTolerance = Question.NumberTolerance;
        revealMode = Question.CorrectAnswerRevealMode;
        allowAnswerChanges = Question.AllowAnswerChanges;
        explanationText = Question.ExplanationText;
        explanationUrl = Question.ExplanationUrl;
        explanationImageUrl = Question.ExplanationImageUrl;
        // Must run after options are filled, because ordered answer ids are resolved against this
        // list; SyncOrderedOptions then appends any valid option missing from the loaded order.
        LoadCorrectAnswer(Question.CorrectAnswer);
        SyncOrderedOptions();

        // A stored question with immediate reveal is loaded with answer changes turned off.
        if (!CanAllowAnswerChanges)
        {
            allowAnswerChanges = false;
        }
    }

    /// <summary>
    /// Fills every kind of correct-answer state from the payload whatever the question type;
    /// BuildCorrectAnswer reads only the part that matches questionType. For example, selected ids
    /// ["a","b"] give singleCorrectOptionId "a" and a multiple set {a, b}.
    /// </summary>
    private void LoadCorrectAnswer(QuizAnswerPayloadDto? correctAnswer)
    {
        if (correctAnswer is null)
        {
            return;
        }

        singleCorrectOptionId = correctAnswer.SelectedOptionIds.FirstOrDefault();
        foreach (var optionId in correctAnswer.SelectedOptionIds)
        {
            multipleCorrectOptionIds.Add(optionId);
        }
        correctPlaceholderAnswers.AddRange(correctAnswer.PlaceholderValues);
        correctTextValues.Clear();
        // A non-empty CorrectTextValues list wins; only without it does the single TextValue
        // become the one accepted text.
        if (correctAnswer.CorrectTextValues is { Count: > 0 })
        {
            correctTextValues.AddRange(correctAnswer.CorrectTextValues);
        }
        else if (!string.IsNullOrWhiteSpace(correctAnswer.TextValue))
        {
            correctTextValues.Add(correctAnswer.TextValue);
        }
        correctNumber = correctAnswer.NumberValue;

        if (correctAnswer.OrderedOptionIds.Count > 0)
        {
            // Option ids must be unique ignoring case here, since ToDictionary throws on a
            // duplicate key; ordered ids with no matching option are skipped.
            var optionsById = options.ToDictionary(v => v.Id, StringComparer.OrdinalIgnoreCase);
            orderedCorrectOptions.Clear();
            foreach (var optionId in correctAnswer.OrderedOptionIds)
            {
                if (optionsById.TryGetValue(optionId, out var option))
                {
                    orderedCorrectOptions.Add(option);
                }
            }
        }
    }

    /// <summary>
    /// Switching type keeps the state of the other types; it only seeds two options or one
    /// placeholder when that list is empty.
    /// </summary>
    private void ChangeQuestionType(QuizQuestionType value)
    {
        questionType = value;
        if (value == QuizQuestionType.FixedOptions && options.Count == 0)
        {
            AddOption();
            AddOption();
        }

        if (value == QuizQuestionType.PlaceholderOneChoice && placeholders.Count == 0)
        {
            AddPlaceholder();
        }
    }

    private void OnQuestionTextInput(ChangeEventArgs args)
    {
        questionText = args.Value?.ToString() ?? string.Empty;
    }

    private void OnRewardCreditsInput(ChangeEventArgs args)
    {
        // Parsed with the invariant culture; text that does not parse leaves the previous value,
        // and negatives clamp to zero, so "-5" becomes 0.
        if (int.TryParse(args.Value?.ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var credits))
        {
            rewardCredits = Math.Max(0, credits);
        }
    }

    private void OnQuestionTypeChanged(ChangeEventArgs args)
    {
        ChangeQuestionType(ParseEnum(args, QuizQuestionType.FixedOptions));
    }

    private void OnFixedOptionsModeChanged(ChangeEventArgs args)
    {
        ChangeFixedOptionsMode(ParseEnum(args, QuizFixedOptionsMode.SingleCorrect));
    }

    private void OnPollAnswerTypeChanged(ChangeEventArgs args)
    {
        pollAnswerType = ParseEnum(args, QuizPollAnswerType.Player);
    }

    /// <summary>
    /// Indexes outside the current list are ignored rather than throwing.
    /// </summary>
    private void SetCorrectTextValue(int index, ChangeEventArgs args)
    {
        if (index >= 0 && index < correctTextValues.Count)
        {
            correctTextValues[index] = args.Value?.ToString() ?? string.Empty;
        }
    }

    private void AddCorrectTextValue()
    {
        correctTextValues.Add(string.Empty);
    }

    private void RemoveCorrectTextValue(int index)
    {
        if (index >= 0 && index < correctTextValues.Count)
        {
            correctTextValues.RemoveAt(index);
        }
    }

    private void OnCorrectNumberInput(ChangeEventArgs args)
    {
        correctNumber = ParseNullableDecimal(args);
    }

    private void OnNumberToleranceInput(ChangeEventArgs args)
    {
        var parsed = ParseNullableDecimal(args);
        // Blank or unparseable input clears the tolerance; a negative value such as -0.5 is stored
        // as 0.
        numberTolerance = parsed is null ? null : Math.Max(0, parsed.Value);
    }

    private void OnRevealModeChanged(ChangeEventArgs args)
    {
        revealMode = ParseEnum(args, QuizCorrectAnswerRevealMode.AfterQuestionEnds);
        if (!CanAllowAnswerChanges)
        {
            allowAnswerChanges = false;
        }
    }

    private void OnExplanationTextInput(ChangeEventArgs args)
    {
        explanationText = args.Value?.ToString();
    }

    private void OnExplanationUrlInput(ChangeEventArgs args)
    {
        explanationUrl = args.Value?.ToString();
    }

    private void OnExplanationImageUrlInput(ChangeEventArgs args)
    {
        explanationImageUrl = args.Value?.ToString();
    }

    /// <summary>
    /// Enum.TryParse accepts member names or numeric strings; on failure, including a null value,
    /// the given fallback is returned.
    /// </summary>
    private static TEnum ParseEnum<TEnum>(ChangeEventArgs args, TEnum fallback)
        where TEnum : struct, Enum
    {
        return Enum.TryParse<TEnum>(args.Value?.ToString(), out var value) ? value : fallback;
    }

    private static decimal? ParseNullableDecimal(ChangeEventArgs args)
    {
        var raw = args.Value?.ToString();
        if (string.IsNullOrWhiteSpace(raw))
        {
            return null;
        }

        // The invariant culture fixes "." as the decimal separator, so "2.5" parses as 2.5
        // whatever the browser locale; text that does not parse yields null.
        return decimal.TryParse(raw, System.Globalization.NumberStyles.Number,
            System.Globalization.CultureInfo.InvariantCulture, out var parsed)
            ? parsed
            : null;
    }

    /// <summary>
    /// Counterpart of ParseNullableDecimal for display, giving an empty string for null.
    /// </summary>
    private static string FormatNullableDecimal(decimal? value)
    {
        return value?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
    }

    private void ChangeFixedOptionsMode(QuizFixedOptionsMode value)
    {
        fixedOptionsMode = value;
        // Entering CorrectOrder mode needs the ordered list to cover all valid options, so it is
        // resynced on each mode change.
        SyncOrderedOptions();
    }

    private void ChangePlaceholderType(QuizPlaceholderDto placeholder, QuizPlaceholderType value)
    {
        placeholder.PlaceholderType = value;
        // Значение, выбранное для типа Игрок, нельзя использовать для турнира и наоборот.
        correctPlaceholderAnswers.RemoveAll(v => v.PlaceholderId == placeholder.Id);
    }

    private void SetOptionText(QuizFixedOptionDto option, ChangeEventArgs args)
    {
        option.Text = args.Value?.ToString() ?? string.Empty;
        // An option that gains text may now be valid, so SyncOrderedOptions appends it to the
        // ordered list; blanking text does not remove it there, as only deleted options are
        // dropped.
        SyncOrderedOptions();
    }

    private void SetPlaceholderLabel(QuizPlaceholderDto placeholder, ChangeEventArgs args)
    {
        placeholder.Label = args.Value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// A new value type clears the text and every linked id and name, so the option stays invalid
    /// until a value of the new type is chosen.
    /// </summary>
    private void ChangeOptionValueType(QuizFixedOptionDto option, QuizOptionValueType value)
    {
        option.ValueType = value;
        option.Text = string.Empty;
        option.PlayerId = null;
        option.PlayerName = null;
        option.TournamentId = null;
        option.TournamentName = null;
        SyncOrderedOptions();
    }

    private void SetOptionPlayer(QuizFixedOptionDto option, MafiaPlayerInfoDto? player)
    {
        option.PlayerId = player?.PlayerId;
        option.PlayerName = player?.Name;
        option.Text = player?.Name ?? string.Empty;
        SyncOrderedOptions();
        // Picker callbacks may arrive outside the normal event flow, so a re-render is queued
        // through InvokeAsync; the returned task is not awaited. A null player clears the option.
        _ = InvokeAsync(StateHasChanged);
    }

    private void SetOptionTournament(QuizFixedOptionDto option, MafiaTournamentDto? tournament)
    {
        option.TournamentId = tournament?.Id;
        option.TournamentName = tournament?.Name;
        option.Text = tournament?.Name ?? string.Empty;
        SyncOrderedOptions();
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Rebuilds the picker's selected value from the stored id, falling back to Text for the name;
    /// returns null when no player is set.
    /// </summary>
    private MafiaPlayerInfoDto? BuildOptionPlayerInfo(QuizFixedOptionDto option)
    {
        return option.PlayerId is not { } playerId
            ? null
            : new MafiaPlayerInfoDto { PlayerId = playerId, Name = option.PlayerName ?? option.Text };
    }

    /// <summary>
    /// Player and tournament options count as valid once an id is set; any other type needs
    /// non-blank text.
    /// </summary>
    private bool IsOptionValid(QuizFixedOptionDto option)
    {
        return option.ValueType switch
        {
            QuizOptionValueType.Player => option.PlayerId is not null,
            QuizOptionValueType.Tournament => option.TournamentId is not null,
            _ => !string.IsNullOrWhiteSpace(option.Text)
        };
    }

    /// <summary>
    /// Picks the first non-null of stored name and text; only when both are null does it fall back
    /// to a "not selected" label or one built from the id.
    /// </summary>
    private string GetOptionLabel(QuizFixedOptionDto option)
    {
        return option.ValueType switch
        {
            QuizOptionValueType.Player => option.PlayerName ?? option.Text ?? (option.PlayerId is null
                ? "Игрок не выбран"
                : $"Игрок #{option.PlayerId}"),
            QuizOptionValueType.Tournament => option.TournamentName ?? option.Text ?? (option.TournamentId is null
                ? "Турнир не выбран"
                : $"Турнир #{option.TournamentId}"),
            _ => option.Text
        };
    }

    private void AddOption()
    {
        // SortOrder is the count before adding, so a third option gets 2.
        options.Add(new QuizFixedOptionDto { Id = Guid.NewGuid().ToString("N"), SortOrder = options.Count });
        SyncOrderedOptions();
    }

    /// <summary>
    /// Removing an option also removes it from both correct-answer selections, and
    /// SyncOrderedOptions drops it from the ordered list.
    /// </summary>
    private void RemoveOption(QuizFixedOptionDto option)
    {
        options.Remove(option);
        multipleCorrectOptionIds.Remove(option.Id);
        if (string.Equals(singleCorrectOptionId, option.Id, StringComparison.OrdinalIgnoreCase))
        {
            singleCorrectOptionId = null;
        }
        SyncOrderedOptions();
    }

    private void AddPlaceholder()
    {
        // New placeholders default to the Player type with an empty label, so they are ignored by
        // ValidPlaceholders until labeled.
        placeholders.Add(new QuizPlaceholderDto
        {
            Id = Guid.NewGuid().ToString("N"),
            Label = string.Empty,
            PlaceholderType = QuizPlaceholderType.Player,
            SortOrder = placeholders.Count
        });
    }

    private void RemovePlaceholder(QuizPlaceholderDto placeholder)
    {
        placeholders.Remove(placeholder);
        // Drops the removed placeholder's correct answer so it cannot be saved.
        correctPlaceholderAnswers.RemoveAll(v => v.PlaceholderId == placeholder.Id);
    }

    private void ToggleCorrectOption(string optionId, bool selected)
    {
        if (selected)
        {
            multipleCorrectOptionIds.Add(optionId);
            return;
        }

        multipleCorrectOptionIds.Remove(optionId);
    }

    /// <summary>
    /// Keeps the existing order, drops entries whose option was deleted, and appends valid options
    /// not yet listed at the end. For example, order [b, a] plus a newly valid c becomes [b, a, c].
    /// </summary>
    private void SyncOrderedOptions()
    {
        var existingIds = orderedCorrectOptions.Select(v => v.Id).ToHashSet(StringComparer.OrdinalIgnoreCase);
        orderedCorrectOptions.RemoveAll(v => options.All(o => !string.Equals(o.Id, v.Id, StringComparison.OrdinalIgnoreCase)));

        orderedCorrectOptions.AddRange(ValidOptions.Where(v => !existingIds.Contains(v.Id)));
    }

    private void OnSortDragStart(DragEventArgs e, int index)
    {
        sortDragIndex = index;
        if (e.DataTransfer != null)
        {
            e.DataTransfer.EffectAllowed = "move";
        }
    }

    private void OnSortDragOver(DragEventArgs e)
    {
        if (e.DataTransfer != null)
        {
            e.DataTransfer.DropEffect = "move";
        }
    }

    /// <summary>
    /// Reorders live while dragging: the dragged item moves into the hovered slot and sortDragIndex
    /// follows it. Dragging index 0 over 2 in [a, b, c] gives [b, c, a] with sortDragIndex 2.
    /// </summary>
    private void OnSortDragEnter(int targetIndex)
    {
        if (sortDragIndex is not { } dragIndex || dragIndex == targetIndex)
        {
            return;
        }

        var item = orderedCorrectOptions[dragIndex];
        orderedCorrectOptions.RemoveAt(dragIndex);
        orderedCorrectOptions.Insert(targetIndex, item);
        sortDragIndex = targetIndex;
    }

    private void OnSortDragLeave(int index)
    {
    }

    private void OnSortDrop(DragEventArgs e)
    {
        // Clearing the index makes later enter events do nothing until a new drag starts.
        sortDragIndex = null;
    }

    private void OnSortDragEnd(DragEventArgs e)
    {
        sortDragIndex = null;
    }

    private void OnSortTouchStart(TouchEventArgs e, int index)
    {
        touchStartIndex = index;
        sortDragIndex = index;
        // Remembers the starting touch and its vertical position, which the move handler measures
        // against.
        touchStartY = e.Touches[0].ClientY;
    }

    private async Task OnSortTouchMove(TouchEventArgs e)
    {
        if (touchStartIndex == null || sortDragIndex == null || e.Touches.Length == 0)
        {
            return;
        }

        var clientY = e.Touches[0].ClientY;
        // Moves of less than 8 in ClientY units are ignored, which also skips the JavaScript call
        // for small jitters.
        if (Math.Abs(clientY - touchStartY) < 8)
        {
            return;
        }

        // A browser helper maps the touch position to an item index inside the sort container; a
        // negative result is treated as no target.
        var targetIndex = await JsRuntime.InvokeAsync<int>("quizSortTouch.getItemIndexAtY", sortContainerRef, clientY);
        if (targetIndex < 0 || sortDragIndex is not { } dragIndex || targetIndex == dragIndex)
        {
            return;
        }

        // The list can change while the interop call is awaited, so both indexes are checked
        // against its current length.
        if (dragIndex >= orderedCorrectOptions.Count || targetIndex >= orderedCorrectOptions.Count)
        {
            return;
        }

        var item = orderedCorrectOptions[dragIndex];
        orderedCorrectOptions.RemoveAt(dragIndex);
        orderedCorrectOptions.Insert(targetIndex, item);
        sortDragIndex = targetIndex;
        // Resetting the start position makes the next threshold relative to this move, not to the
        // original touch.
        touchStartY = clientY;
    }

    private void OnSortTouchEnd(TouchEventArgs e)
    {
        sortDragIndex = null;
        touchStartIndex = null;
    }

    /// <summary>
    /// SortOrder is the placeholder's current position, which BuildCorrectAnswer sorts by; a null
    /// player stores an entry with no ids, which counts as unanswered.
    /// </summary>
    private void SetCorrectPlayer(QuizPlaceholderDto placeholder, MafiaPlayerInfoDto? player)
    {
        SetCorrectPlaceholderValue(new QuizPlaceholderAnswerDto
        {
            PlaceholderId = placeholder.Id,
            PlaceholderType = QuizPlaceholderType.Player,
            PlayerId = player?.PlayerId,
            PlayerName = player?.Name,
            SortOrder = placeholders.IndexOf(placeholder)
        });
    }

    private void SetCorrectTournament(QuizPlaceholderDto placeholder, MafiaTournamentDto? tournament)
    {
        SetCorrectPlaceholderValue(new QuizPlaceholderAnswerDto
        {
            PlaceholderId = placeholder.Id,
            PlaceholderType = QuizPlaceholderType.Tournament,
            TournamentId = tournament?.Id,
            TournamentName = tournament?.Name,
            SortOrder = placeholders.IndexOf(placeholder)
        });
    }

    private void SetCorrectPlaceholderValue(QuizPlaceholderAnswerDto value)
    {
        // Replacing any earlier entry keeps at most one correct answer per placeholder.
        correctPlaceholderAnswers.RemoveAll(v => v.PlaceholderId == value.PlaceholderId);
        correctPlaceholderAnswers.Add(value);
    }

    /// <summary>
    /// Returns null whenever the current type's answer is incomplete, which blocks saving for every
    /// type but polls. Multiple-correct keeps only ids of valid options; CorrectOrder needs the
    /// ordered list to match the valid option count, so three valid options with four listed
    /// entries yield null. Placeholders need an id on every labeled placeholder. Text answers drop
    /// blanks and trim, so ["  Paris ", ""] becomes ["Paris"].
    /// </summary>
    private QuizAnswerPayloadDto? BuildCorrectAnswer()
    {
        var validOptionIds = ValidOptions.Select(option => option.Id).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var validPlaceholderIds = ValidPlaceholders.Select(placeholder => placeholder.Id).ToHashSet(StringComparer.OrdinalIgnoreCase);

        return questionType switch
        {
            QuizQuestionType.FixedOptions
                when fixedOptionsMode == QuizFixedOptionsMode.SingleCorrect && singleCorrectOptionId is not null && validOptionIds.Contains(singleCorrectOptionId)
                => new QuizAnswerPayloadDto { SelectedOptionIds = [singleCorrectOptionId] },
            QuizQuestionType.FixedOptions
                when fixedOptionsMode == QuizFixedOptionsMode.MultipleCorrect && multipleCorrectOptionIds.Any(optionId => validOptionIds.Contains(optionId))
                => new QuizAnswerPayloadDto { SelectedOptionIds = multipleCorrectOptionIds.Where(optionId => validOptionIds.Contains(optionId)).ToList() },
            QuizQuestionType.FixedOptions
                when fixedOptionsMode == QuizFixedOptionsMode.CorrectOrder && validOptionIds.Count > 0 && orderedCorrectOptions.Count == validOptionIds.Count
                => new QuizAnswerPayloadDto { OrderedOptionIds = orderedCorrectOptions.Select(option => option.Id).ToList() },
            QuizQuestionType.PlaceholderOneChoice when validPlaceholderIds.Count > 0 && validPlaceholderIds.All(placeholderId =>
                correctPlaceholderAnswers.Any(value => value.PlaceholderId == placeholderId && (value.PlayerId is not null || value.TournamentId is not null)))
                => new QuizAnswerPayloadDto { PlaceholderValues = correctPlaceholderAnswers.Where(value => validPlaceholderIds.Contains(value.PlaceholderId)).OrderBy(v => v.SortOrder).ToList() },
            QuizQuestionType.TextInput
                when correctTextValues.Any(value => !string.IsNullOrWhiteSpace(value))
                => new QuizAnswerPayloadDto { CorrectTextValues = correctTextValues.Where(value => !string.IsNullOrWhiteSpace(value)).Select(value => value.Trim()).ToList() },
            QuizQuestionType.NumberInput when correctNumber is not null
                => new QuizAnswerPayloadDto { NumberValue = correctNumber },
            QuizQuestionType.Poll => null,
            _ => null
        };
    }

    private async Task SaveAsync()
    {
        // Rebuilt here rather than trusting CanSave, so the saved payload matches the state at
        // click time.
        var correctAnswer = BuildCorrectAnswer();
        if (questionType != QuizQuestionType.Poll && correctAnswer is null)
        {
            Snackbar.Add("Заполните правильный ответ.", Severity.Warning);
            return;
        }

        // isSaving stays true for the whole await and is reset in finally on both success and
        // failure.
        isSaving = true;
        try
        {
            var command = new UpsertQuizQuestionCommand
            {
                Id = Question?.Id,
                LeagueId = LeagueId,
                QuestionText = questionText,
                QuestionType = questionType,
                FixedOptionsMode = fixedOptionsMode,
                Options = ValidOptions.ToList(),
                Placeholders = ValidPlaceholders.ToList(),
                AnswerOrderMatters = answerOrderMatters,
                PollAnswerType = pollAnswerType,
                PollAllowMultiple = pollAllowMultiple,
                IsAnonymous = isAnonymous,
                CorrectAnswer = correctAnswer,
                NumberTolerance = numberTolerance,
                ExplanationText = explanationText,
                ExplanationUrl = explanationUrl,
                ExplanationImageUrl = explanationImageUrl,
                RewardCredits = rewardCredits,
                CorrectAnswerRevealMode = revealMode,
                AllowAnswerChanges = allowAnswerChanges,
                CurrentUserEmail = CurrentUserEmail,
                IsAdmin = IsAdmin
            };

            var questionId = await UpsertQuizQuestionCommandHandler.Handle(command);
            // The dialog closes with the id returned by the handler as its result data.
            MudDialog.Close(DialogResult.Ok(questionId));
        }
        catch (Exception ex)
        {
            // On failure the dialog stays open with its state intact and the exception message is
            // shown.
            Snackbar.Add($"Не удалось сохранить вопрос: {ex.Message}", Severity.Error);
        }
        finally
        {
            isSaving = false;
        }
    }

    [Inject] private IBrowserCommandHandler<UpsertQuizQuestionCommand, int> UpsertQuizQuestionCommandHandler { get; set; } = null!;

    private void PreviousStep()
    {
        // Step changes clamp to the range 0 to LastStepIndex.
        activeStepIndex = Math.Max(0, activeStepIndex - 1);
    }

    private void NextStep()
    {
        activeStepIndex = Math.Min(LastStepIndex, activeStepIndex + 1);
    }

    /// <summary>
    /// Closes the dialog as cancelled, discarding all edits.
    /// </summary>
    private void Cancel() => MudDialog.Cancel();
}
