/*
 * Blazor component, built directly through RenderTreeBuilder, that shows a game's aggregated
 * rating and lets a signed-in user set their own score out of 10, tags and a comment. Each
 * parameter set posts the game id and user email to /api/get_game_review and copies the returned
 * DTO's current-user fields into private state. The render methods read that state, and the
 * MudBlazor inputs write back into it. Changing the stars or clicking the score opens a popover:
 * its save button posts the edited review to /api/add_game_review and replaces Rating with the
 * server's answer, while cancel restores only the score. Without a user email nothing is fetched
 * and only a placeholder text is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Net.Http.Json;
using CalnoLix.Models.DTOs.GameRating;
using CalnoLix.WebUI.Helpers;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Uses the HttpClient and Snackbar members for server calls and messages, and keeps all editable
/// review state in private properties between renders.
/// </summary>
public class RatingComponent : BaseViewComponent
{
    /// <summary>
    /// Game whose review is fetched; when saving, Rating.GameId from the server response is sent
    /// instead.
    /// </summary>
    [Parameter]
    public int GameId { get; set; }
    /// <summary>
    /// Email of the signed-in user; null or empty disables fetching and hides the editing controls.
    /// </summary>
    [Parameter]
    public string? CurrentUserEmail { get; set; }
    [Parameter]
    public Size Size { get; set; }

    /// <summary>
    /// Aggregated rating returned by the server. It is null when no email is set or the fetch
    /// returned a JSON null, and null switches rendering to the placeholder.
    /// </summary>
    public MafiaGameAggregatedRatingDto? Rating { get; set; }

    /// <summary>
    /// Score last known to be stored on the server; cancel restores RatingValue from it, and a
    /// successful save advances it.
    /// </summary>
    private int OldRatingValue { get; set; }
    /// <summary>
    /// Score currently shown and edited; 0 means the user has not rated, which shows plain text
    /// instead of a link and blocks saving.
    /// </summary>
    private int RatingValue { get; set; }
    /// <summary>
    /// Tag flags and comment edited in the popover, seeded from the DTO's current-user fields on
    /// each parameter set and compared against them before saving.
    /// </summary>
    private bool StrongGameRed { get; set; }
    private bool StrongGameBlack { get; set; }
    private bool Zamut { get; set; }
    private bool Funny { get; set; }
    private bool Absurd { get; set; }
    private bool Legendary { get; set; }
    private string? Comment { get; set;}

    /// <summary>
    /// Maps the Size parameter to the text style of the summary and score labels; any unlisted
    /// value falls back to caption.
    /// </summary>
    private Typo TextType => Size switch
    {
        Size.Small => Typo.caption, 
        Size.Medium => Typo.body2, 
        Size.Large => Typo.h6, 
        _ => Typo.caption
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a fetched rating, only a centered "Unknown" text is rendered and the rest of the
        // tree is skipped.
        if (Rating is null)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle2);
            builder.AddComponentParameter(2, "Align", Align.Center);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(4, "Неизвестно")));
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudStack>(5);
        builder.AddComponentParameter(6, "Spacing", 0);
        builder.AddComponentParameter(7, "Justify", (Justify?)Justify.FlexStart);
        builder.AddComponentParameter(8, "AlignItems", (AlignItems?)AlignItems.Start);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
        {
            RenderSummary(content);
            // The user's own score row and the popover need an email, because saving sends it as
            // the review author.
            if (!string.IsNullOrEmpty(CurrentUserEmail))
            {
                RenderUserRating(content);
                RenderTagsPopover(content);
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one row: a label, the average formatted with one decimal (8 prints as 8.0), a star
    /// icon, and the vote count in parentheses with the noun form chosen by GetVotesText.
    /// </summary>
    private void RenderSummary(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(10);
        builder.AddComponentParameter(11, "Row", true);
        builder.AddComponentParameter(12, "Spacing", 0);
        builder.AddComponentParameter(13, "Justify", (Justify?)Justify.FlexStart);
        builder.AddComponentParameter(14, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<MudText>(16);
            row.AddComponentParameter(17, "Typo", TextType);
            row.AddComponentParameter(18, "Style", "font-weight: bold;");
            row.AddComponentParameter(19, "Class", "mr-3");
            row.AddComponentParameter(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, "Рейтинг:")));
            row.CloseComponent();

            row.OpenComponent<MudText>(22);
            row.AddComponentParameter(23, "Typo", TextType);
            row.AddComponentParameter(24, "Style", "font-weight: bold;");
            row.AddComponentParameter(25, "ChildContent", (RenderFragment)(text => text.AddContent(26, Rating!.Rating.ToString("F1"))));
            row.CloseComponent();

            row.OpenComponent<MudIcon>(27);
            row.AddComponentParameter(28, "Icon", Icons.Material.Filled.Star);
            row.AddComponentParameter(29, "Size", Size.Small);
            row.AddComponentParameter(30, "Color", Color.Warning);
            row.CloseComponent();

            row.OpenComponent<MudText>(31);
            row.AddComponentParameter(32, "Typo", TextType);
            row.AddComponentParameter(33, "Style", "font-weight: bold;");
            row.AddComponentParameter(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, $"({GetVotesText()})")));
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Two grid cells that are full width on small screens and split 4/8 on xl: the left shows the
    /// user's score, the right a 10-star MudRating whose changes go through OnRatingChanged.
    /// </summary>
    private void RenderUserRating(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(40);
        builder.AddComponentParameter(41, "Spacing", 0);
        builder.AddComponentParameter(42, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(43);
            grid.AddComponentParameter(44, "xs", 12);
            grid.AddComponentParameter(45, "xl", 4);
            grid.AddComponentParameter(46, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(47);
                item.AddComponentParameter(48, "Row", true);
                item.AddComponentParameter(49, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudText>(50);
                    row.AddComponentParameter(51, "Typo", TextType);
                    row.AddComponentParameter(52, "Style", "font-weight: bold;");
                    row.AddComponentParameter(53, "ChildContent", (RenderFragment)(text => text.AddContent(54, "Моя оценка:")));
                    row.CloseComponent();

                    // A nonzero score is a link that reopens the popover, so tags and comment can
                    // be edited without touching the stars; zero is shown as plain text.
                    if (RatingValue != 0)
                    {
                        row.OpenComponent<MudLink>(55);
                        row.AddComponentParameter(56, "Typo", TextType);
                        row.AddComponentParameter(57, "Style", "font-weight: bold;");
                        // Clicking the link only opens the popover; the score itself changes only
                        // through the stars.
                        row.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { TagsPopoverOpen = true; }));
                        row.AddComponentParameter(59, "Class", "mr-n1");
                        row.AddComponentParameter(60, "ChildContent", (RenderFragment)(text => text.AddContent(61, RatingValue)));
                        row.CloseComponent();
                    }
                    else
                    {
                        row.OpenComponent<MudText>(62);
                        row.AddComponentParameter(63, "Typo", TextType);
                        row.AddComponentParameter(64, "Style", "font-weight: bold;");
                        row.AddComponentParameter(65, "Class", "mr-n1");
                        row.AddComponentParameter(66, "ChildContent", (RenderFragment)(text => text.AddContent(67, RatingValue)));
                        row.CloseComponent();
                    }
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(68);
            grid.AddComponentParameter(69, "xs", 12);
            grid.AddComponentParameter(70, "xl", 8);
            grid.AddComponentParameter(71, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudRating>(72);
                item.AddComponentParameter(73, "SelectedValue", RatingValue);
                item.AddComponentParameter(74, "MaxValue", 10);
                // The selection is not bound two-way: OnRatingChanged decides whether RatingValue
                // changes, and the next render passes that value back in.
                item.AddComponentParameter(75, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnRatingChanged));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Popover visibility follows TagsPopoverOpen. The popover holds six tag checkboxes in two
    /// columns, the comment field, and save and cancel buttons.
    /// </summary>
    private void RenderTagsPopover(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPopover>(80);
        builder.AddComponentParameter(81, "OverflowBehavior", OverflowBehavior.FlipAlways);
        builder.AddComponentParameter(82, "Open", TagsPopoverOpen);
        builder.AddComponentParameter(83, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(84, "TransformOrigin", Origin.TopCenter);
        builder.AddComponentParameter(85, "Paper", true);
        builder.AddComponentParameter(86, "Fixed", true);
        builder.AddComponentParameter(87, "ChildContent", (RenderFragment)(popover =>
        {
            popover.OpenComponent<MudStack>(88);
            popover.AddComponentParameter(89, "Spacing", 1);
            popover.AddComponentParameter(90, "Justify", (Justify?)Justify.SpaceAround);
            popover.AddComponentParameter(91, "Class", "p-2");
            popover.AddComponentParameter(92, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(93);
                stack.AddComponentParameter(94, "Typo", Typo.subtitle1);
                stack.AddComponentParameter(95, "Style", "font-weight: bold;");
                stack.AddComponentParameter(96, "Align", Align.Center);
                stack.AddComponentParameter(97, "ChildContent", (RenderFragment)(text => text.AddContent(98, "Выберите подходящие теги:")));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(99);
                stack.AddComponentParameter(100, "Row", true);
                stack.AddComponentParameter(101, "Spacing", 1);
                stack.AddComponentParameter(102, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudStack>(103);
                    row.AddComponentParameter(104, "Spacing", 0);
                    row.AddComponentParameter(105, "ChildContent", (RenderFragment)(column =>
                    {
                        // Each checkbox consumes four sequence numbers (see RenderTagCheckBox), so
                        // start values are spaced by four: 106, 110, 114, and 121, 125, 129 in the
                        // second column.
                        RenderTagCheckBox(column, 106, "Сильная игра красных", StrongGameRed, value => StrongGameRed = value);
                        RenderTagCheckBox(column, 110, "Сильная игра чёрных", StrongGameBlack, value => StrongGameBlack = value);
                        RenderTagCheckBox(column, 114, "Замут", Zamut, value => Zamut = value);
                    }));
                    row.CloseComponent();

                    row.OpenComponent<MudStack>(118);
                    row.AddComponentParameter(119, "Spacing", 0);
                    row.AddComponentParameter(120, "ChildContent", (RenderFragment)(column =>
                    {
                        RenderTagCheckBox(column, 121, "Весёлая", Funny, value => Funny = value);
                        RenderTagCheckBox(column, 125, "Абсурдная", Absurd, value => Absurd = value);
                        RenderTagCheckBox(column, 129, "Легендарная", Legendary, value => Legendary = value);
                    }));
                    row.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(133);
                stack.AddComponentParameter(134, "AlignItems", (AlignItems?)AlignItems.Center);
                stack.AddComponentParameter(135, "ChildContent", (RenderFragment)(commentStack =>
                {
                    commentStack.OpenComponent<MudTextField<string>>(136);
                    commentStack.AddComponentParameter(137, "Label", "Комментарий");
                    commentStack.AddComponentParameter(138, "Immediate", true);
                    commentStack.AddComponentParameter(139, "AutoGrow", true);
                    // Immediate makes ValueChanged fire as the user types, so Comment is current
                    // when save is clicked; input is capped at 250 characters.
                    commentStack.AddComponentParameter(140, "MaxLength", 250);
                    commentStack.AddComponentParameter(141, "Lines", 3);
                    commentStack.AddComponentParameter(142, "Variant", Variant.Outlined);
                    commentStack.AddComponentParameter(143, "Counter", (int?)0);
                    commentStack.AddComponentParameter(144, "FullWidth", true);
                    commentStack.AddComponentParameter(145, "Value", Comment);
                    commentStack.AddComponentParameter(146, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Comment = value; }));
                    commentStack.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(147);
                stack.AddComponentParameter(148, "Row", true);
                stack.AddComponentParameter(149, "Justify", (Justify?)Justify.Center);
                stack.AddComponentParameter(150, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<MudButton>(151);
                    buttons.AddComponentParameter(152, "Variant", Variant.Filled);
                    buttons.AddComponentParameter(153, "StartIcon", Icons.Material.Filled.Save);
                    buttons.AddComponentParameter(154, "Color", Color.Info);
                    buttons.AddComponentParameter(155, "Size", Size.Small);
                    // Save closes the popover and posts only when something actually differs from
                    // the loaded rating.
                    buttons.AddComponentParameter(156, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateGameRating));
                    buttons.AddComponentParameter(157, "ChildContent", (RenderFragment)(text => text.AddContent(158, "Сохранить оценку")));
                    buttons.CloseComponent();

                    buttons.OpenComponent<MudButton>(159);
                    buttons.AddComponentParameter(160, "Variant", Variant.Filled);
                    buttons.AddComponentParameter(161, "StartIcon", Icons.Material.Filled.Close);
                    buttons.AddComponentParameter(162, "Color", Color.Error);
                    buttons.AddComponentParameter(163, "Size", Size.Small);
                    // Cancel restores only the score; ticked tags and the typed comment stay as
                    // edited until the next parameter set reloads them.
                    buttons.AddComponentParameter(164, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetGameRating));
                    buttons.AddComponentParameter(165, "ChildContent", (RenderFragment)(text => text.AddContent(166, "Отмена")));
                    buttons.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            popover.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one bound checkbox using sequence through sequence + 3. The setter only updates the
    /// field, and because the EventCallback is created with this as receiver, the component
    /// re-renders after it runs.
    /// </summary>
    private void RenderTagCheckBox(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<MudCheckBox<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", label);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs on every parameter set: fetch when an email is given, otherwise clear Rating, then
    /// reload all editable state from Rating with 0, false or empty defaults. Any unsaved edits are
    /// discarded each time.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (!string.IsNullOrEmpty(CurrentUserEmail))
        {
            await GetGameReview();
        }
        else
        {
            Rating = null;
        }
        RatingValue = Rating?.CurrentUserRating ?? 0;
        StrongGameRed = Rating?.CurrentUserStrongGameRed ?? false;
        StrongGameBlack = Rating?.CurrentUserStrongGameBlack ?? false;
        Zamut = Rating?.CurrentUserBlackZamut ?? false;
        Funny = Rating?.CurrentUserFunny ?? false;
        Absurd = Rating?.CurrentUserAbsurd ?? false;
        Legendary = Rating?.CurrentUserLegendary ?? false;
        Comment = Rating?.CurrentUserComment ?? string.Empty;

        // Pauses 250 ms before fixing the cancel baseline and closing the popover.
        await Task.Delay(250);

        OldRatingValue = RatingValue;
        TagsPopoverOpen = false;

        // Requests a render so the values set after the delay are shown.
        StateHasChanged();
    }

    /// <summary>
    /// Posts the game id and user email. Only a 200 response replaces Rating, so on any other
    /// status the previous value stays; a 200 with a JSON null body sets Rating to null.
    /// </summary>
    protected async Task GetGameReview()
    {
        var httpResponse = await HttpClient.PostAsJsonAsync("/api/get_game_review",  new GetGameReviewFilter
        {
            GameId = GameId,
            CurrentUserEmail = CurrentUserEmail
        });
        if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var game = await httpResponse.Content.ReadFromJsonAsync<MafiaGameAggregatedRatingDto>();
            Rating = game;
        }
    }

    private bool TagsPopoverOpen { get; set; }

    /// <summary>
    /// Single-slot semaphore that keeps overlapping save clicks from posting at the same time.
    /// </summary>
    private readonly SemaphoreSlim saveLock = new(1, 1);

    /// <summary>
    /// Opens the popover on any star change. A value of 0 keeps the previous score, so the score
    /// can never be set back to zero from here.
    /// </summary>
    private void OnRatingChanged(int value)
    {
        TagsPopoverOpen = true;
        
        if (value != 0)
        {
            RatingValue = value;
        }
    }

    /// <summary>
    /// Restores the last saved score, then waits 250 ms before closing the popover.
    /// </summary>
    private async Task ResetGameRating()
    {
        RatingValue = OldRatingValue;

        await Task.Delay(250);

        TagsPopoverOpen = false;
    }

    /// <summary>
    /// Closes the popover first, then captures the score before trying to take the lock.
    /// </summary>
    private async Task UpdateGameRating()
    {
        TagsPopoverOpen = false;

        var currentReview = RatingValue;
        // Wait(0) does not block: if a save is already running, this click returns at once and its
        // edits are not sent.
        if (!saveLock.Wait(0))
        {
            return;
        }

        try
        {
            // Nothing is posted without a loaded rating or with a score of 0.
            if (Rating is not null && currentReview != 0)
            {
                // Posts only if some field differs from what the server last returned. For
                // example, a stored null comment differs from the empty string Comment was
                // defaulted to, so it counts as a change.
                if (Rating.CurrentUserRating != currentReview 
                    || Rating.CurrentUserStrongGameRed != StrongGameRed 
                    || Rating.CurrentUserStrongGameBlack != StrongGameBlack 
                    || Rating.CurrentUserBlackZamut != Zamut
                    || Rating.CurrentUserFunny != Funny
                    || Rating.CurrentUserAbsurd != Absurd
                    || Rating.CurrentUserLegendary != Legendary
                    || Rating.CurrentUserComment != Comment)
                {
                    var response = await HttpClient.PostAsJsonAsync("/api/add_game_review",  new MafiaGameReviewDto
                    {
                        GameId = Rating.GameId,
                        Rating = currentReview,
                        ReviewAuthor = CurrentUserEmail,
                        StrongGameRed = StrongGameRed,
                        StrongGameBlack = StrongGameBlack,
                        BlackZamut = Zamut,
                        Funny = Funny,
                        Absurd = Absurd,
                        Legendary = Legendary,
                        Comment = Comment
                    });
                    // On a non-200 status the reason phrase is shown, plus the body text for 10
                    // seconds when it is non-empty; the edited values and OldRatingValue are kept.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        var errorMessage = await response.Content.ReadAsStringAsync();
                        Snackbar.Add("Ошибка при загрузке данных:" + response.ReasonPhrase, Severity.Error);
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            Snackbar.Add(errorMessage, Severity.Error, options => { options.VisibleStateDuration = 10000; });
                        }
                    }
                    else
                    {
                        // On success the server's aggregated DTO replaces Rating, so later
                        // comparisons use the saved values, and the current score becomes the
                        // cancel baseline. A null body changes nothing and shows no message.
                        var game = await response.Content.ReadFromJsonAsync<MafiaGameAggregatedRatingDto>();
                        if (game is not null)
                        {
                            Rating = game;
                            OldRatingValue = RatingValue;
                            Snackbar.Add("Оценка успешно сохранена.", Severity.Success);
                        }
                    }
                }
            }
        }
        finally
        {
            // Released in finally so that a thrown HTTP or JSON error does not leave saving
            // locked.
            saveLock.Release();
        }
    }

    /// <summary>
    /// Chooses the Russian noun form for the vote count. A last digit of 1, except 11, takes оценка
    /// (1, 21, 101). A last digit of 2–4, except 12–14, takes оценки (2, 23, 104). Every other
    /// count takes оценок (0, 5, 11, 12, 111).
    /// </summary>
    private string GetVotesText()
    {
        if (Rating?.VotesCount == 1)
        {
            return $"{Rating?.VotesCount} оценка";
        }

        if (Rating?.VotesCount % 10 == 1 && Rating?.VotesCount % 100 != 11)
        {
            return $"{Rating?.VotesCount} оценка";
        }

        // Excludes 12–14, 112 and similar counts by requiring the remainder mod 100 to lie outside
        // 10–19.
        if (Rating?.VotesCount % 10 >= 2 && Rating?.VotesCount % 10 <= 4 && (Rating?.VotesCount % 100 < 10 || Rating?.VotesCount % 100 >= 20))
        {
            return $"{Rating?.VotesCount} оценки";
        }

        // Also reached when Rating is null, because lifted comparisons against null are false; the
        // number part is then empty.
        return $"{Rating?.VotesCount} оценок";
    }
}
