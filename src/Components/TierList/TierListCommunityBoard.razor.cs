/*
 * Renders a community tier-list leaderboard as a Blazor component built by hand with
 * RenderTreeBuilder. OnParametersSet does the arithmetic once per parameter change and stores the
 * results in private fields. It sorts the tiers, maps tier positions to 0–100 offsets and computes
 * a vote-weighted pool mean. It then smooths each rated entry's score toward that mean, picks each
 * entry's most-voted tier, ranks the entries and may cut the list at TopLimit. BuildRenderTree
 * only reads those fields, so it relies on the framework running OnParametersSet before each
 * render. When TotalRaters is zero an empty-state message replaces the board, but the footer
 * button depends only on whether OnEditMine has a handler.
 */
using CalnoLix.Models.DTOs.TierList;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TierList;

/// <summary>
/// Общий борд «как играет сообщество»:
/// строки по местам, широкая карта распределения (заливка по доле оценок),
/// полоска балла с отметкой «средний балл пула», плашка
/// с консенсусом справа, первые три места выделены, при лимите —
/// строка-плашка.
/// </summary>
public class TierListCommunityBoard : BaseViewComponent
{
    /// <summary>
    /// Вес априора взвешенного скоринга: средний балл пула
    /// весом 4 оценки — мало оценивших тянется к среднему пула, много —
    /// к собственному профилю голосов.
    /// </summary>
    private const double PriorWeight = 4;

    /// <summary>
    /// This and the following icon constants are inline SVG markup handed straight to MudIcon's
    /// Icon parameter or MudButton's StartIcon, not icon names.
    /// </summary>
    private const string EmptyStateIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18 13h-.68l-2 2h1.91L19 17H5l1.78-2h2.05l-2-2H6l-3 3v4c0 1.1.89 2 1.99 2H19c1.1 0 2-.89 2-2v-4l-3-3zm-1-5.05l-4.95 4.95-3.54-3.54 4.95-4.95L17 7.95zm-4.24-5.66L6.39 8.66c-.39.39-.39 1.02 0 1.41l4.95 4.95c.39.39 1.02.39 1.41 0l6.36-6.36c.39-.39.39-1.02 0-1.41L14.16 2.3c-.38-.4-1.01-.4-1.4-.01z\"/>";

    private const string RatersIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.930.21-2.78,0.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.53-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>";

    private const string LimitIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M7.5,21H2V9h5.5V21z M14.75,3h-5.5v18h5.5V3z M22,11h-5.5v10H22V11z\"/></g>";

    private const string UnratedIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11 18h2v-2h-2v2zm1-16C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm0-14c-2.21 0-4 1.79-4 4h2c0-1.1.9-2 2-2s2 .9 2 2c0 2-3 1.75-3 5h2c0-2.25 3-2.5 3-5 0-2.21-1.79-4-4-4z\"/>";

    private const string EditMineIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 18c0 1.1-.9 2-2 2s-2-.9-2-2 .9-2 2-2 2 .9 2 2zm-2-8c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0-6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm6 4c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    /// <summary>
    /// Fallback tier colors, indexed by the absolute TierOrder modulo the eight entries, so
    /// TierOrder 9 gets index 1, "#ffb27f"; TierColor and TierColorByOrder share this table.
    /// </summary>
    private static readonly string[] DefaultPalette =
    [
        "#ff7f7f", "#ffb27f", "#ffd97f", "#ffff7f", "#bfff7f", "#7fe08a", "#7fd4ff", "#b39dff"
    ];

    /// <summary>
    /// Largest TierOrder after sorting, or 0 when there are no tiers; its color is the left end of
    /// every score bar's gradient.
    /// </summary>
    private int maxTierOrder;
    /// <summary>
    /// True only when TopLimit actually removed rows; it shows the limit note, and the unrated tray
    /// is emptied in the same step.
    /// </summary>
    private bool isLimited;

    /// <summary>
    /// Zero switches the whole board to the empty-state message; otherwise the value is only
    /// printed in the meta line and plays no part in scoring.
    /// </summary>
    [Parameter]
    public int TotalRaters { get; set; }

    /// <summary>
    /// Order in this list does not affect layout because OnParametersSet sorts a copy, but
    /// TierColorByOrder and TierLabelByOrder scan this list as given and take the first match.
    /// </summary>
    [Parameter]
    public List<TierListTierDto> Tiers { get; set; } = [];

    /// <summary>
    /// OnParametersSet splits these into ranked rows (consensus set and at least one rater) and the
    /// unrated tray (no consensus); an entry with a consensus but zero raters appears in neither.
    /// </summary>
    [Parameter]
    public List<TierListRatingEntryDto> Entries { get; set; } = [];

    /// <summary>
    /// Only chooses the caption of the footer button.
    /// </summary>
    [Parameter]
    public bool HasMyPlacement { get; set; }

    /// <summary>Кнопка в подвале борда: своя расстановка или участие.</summary>
    [Parameter]
    public EventCallback OnEditMine { get; set; }

    /// <summary>Паттерн «лимитированный обзор»: рейтинг целиком, строки режутся до N мест.</summary>
    [Parameter]
    public int? TopLimit { get; set; }

    /// <summary>
    /// Sorted copy of Tiers that fixes the column order of the header and of every distribution
    /// map.
    /// </summary>
    private List<TierListTierDto> orderedTiers = [];
    /// <summary>
    /// Rows in display order after scoring, sorting and any TopLimit cut; the list index plus one
    /// is the shown place.
    /// </summary>
    private List<ScoredEntry> rankedEntries = [];
    private List<TierListRatingEntryDto> unratedEntries = [];
    /// <summary>
    /// Starts at 50, the same value OnParametersSet falls back to when no votes exist.
    /// </summary>
    private double poolMean = 50;

    /// <summary>
    /// Взвешенная строка: байесовски-сглаженный балл и мода распределения
    /// по блокам; ранг — по баллу, ничья — по числу оценок.
    /// </summary>
    private sealed record ScoredEntry(
        TierListRatingEntryDto Entry,
        double Score,
        int ModeTierOrder);

    /// <summary>
    /// Math.Max keeps at least one column because CSS repeat() needs a positive count, so with no
    /// tiers the style is repeat(1,1fr).
    /// </summary>
    private string MapColumnsStyle => $"grid-template-columns:repeat({Math.Max(1, orderedTiers.Count)},1fr)";

    /// <summary>
    /// The integer first arguments are Blazor sequence numbers tied to each code position; diffing
    /// depends on them, so they stay constant, repeat on each loop iteration, and any new element
    /// needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tlr");

        if (TotalRaters == 0)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "tierlist-state");
            builder.OpenComponent<MudIcon>(4);
            builder.AddComponentParameter(5, "Icon", EmptyStateIcon);
            builder.AddComponentParameter(6, "Size", Size.Large);
            builder.AddComponentParameter(7, "Color", Color.Default);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n            ");
            builder.OpenComponent<MudText>(9);
            builder.AddComponentParameter(10, "Typo", Typo.subtitle1);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(12, "Пока никто не составил свой тирлист. Будьте первым!")));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "tlr__meta");
            builder.OpenComponent<MudIcon>(15);
            builder.AddComponentParameter(16, "Icon", RatersIcon);
            builder.AddComponentParameter(17, "Size", Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(18, "\n            ");
            builder.OpenElement(19, "span");
            builder.AddMarkupContent(20, "Оценили: ");
            builder.AddContent(21, TotalRaters);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "tlr__head");
            builder.AddMarkupContent(24, "<div>Игрок</div>\n            ");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "tlr__head-map");
            builder.AddAttribute(27, "style", MapColumnsStyle);

            foreach (var tier in orderedTiers)
            {
                builder.OpenElement(28, "span");
                builder.AddAttribute(29, "style", "color:" + TierColor(tier));
                builder.AddContent(30, tier.Label);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(31, "\n            ");
            builder.AddMarkupContent(32, "<div class=\"tlr__head-end\">Балл</div>");
            builder.CloseElement();

            for (var index = 0; index < rankedEntries.Count; index++)
            {
                var scored = rankedEntries[index];
                var place = index + 1;
                var entry = scored.Entry;
                // The rated filter in OnParametersSet guarantees a consensus value for every
                // ranked row, which the ! relies on; the same value is read again for the badge
                // label.
                var consensusColor = TierColorByOrder(entry.ConsensusTierOrder!.Value);
                var lowestColor = TierColorByOrder(maxTierOrder);

                builder.OpenElement(33, "div");
                // Places 1 to 3 get the extra top modifier class; other rows get a trailing space
                // and no modifier.
                builder.AddAttribute(34, "class", "tlr__row " + (place <= 3 ? "tlr__row--top" : string.Empty));

                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "tlr__id");
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "tlr__rank");
                builder.AddContent(39, place);
                builder.CloseElement();
                builder.AddMarkupContent(40, "\n                    ");
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "tlr__avatar");

                // A blank AvatarUrl falls back to a span holding the name's first letter, or "?"
                // when the name is blank too.
                if (!string.IsNullOrWhiteSpace(entry.Player.AvatarUrl))
                {
                    builder.OpenElement(43, "img");
                    builder.AddAttribute(44, "src", entry.Player.AvatarUrl);
                    builder.AddAttribute(45, "alt", entry.Player.Name);
                    builder.AddAttribute(46, "loading", "lazy");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(47, "span");
                    builder.AddAttribute(48, "class", "tlr__initial");
                    builder.AddContent(49, Initial(entry.Player.Name));
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(50, "\n                    ");
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "tlr__who");
                builder.OpenElement(53, "div");
                builder.AddAttribute(54, "class", "tlr__name");
                builder.AddContent(55, string.IsNullOrWhiteSpace(entry.Player.Name) ? "—" : entry.Player.Name);
                builder.CloseElement();
                builder.AddMarkupContent(56, "\n                        ");
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "tlr__sub");
                builder.AddContent(59, entry.RatersCount);
                builder.AddContent(60, " ");
                // The noun after the count follows Russian plural rules, e.g. 21 gives the
                // singular form and 12 the genitive plural.
                builder.AddContent(61, Plural(entry.RatersCount, "оценка", "оценки", "оценок"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(62, "\n\n                ");

                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "tlr__mid");
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "tlr__map");
                builder.AddAttribute(67, "style", MapColumnsStyle);

                foreach (var tier in orderedTiers)
                {
                    // Each cell's count comes from the entry's matching bucket, or 0 when the tier
                    // has no bucket.
                    var count = CountFor(entry, tier.TierOrder);
                    // Share is relative to the entry's own RatersCount, e.g. 3 of 20 raters gives
                    // share 0.15 and percent 15, and the cell is tinted with 15% of the tier color
                    // mixed with transparent.
                    var share = entry.RatersCount > 0 ? (double)count / entry.RatersCount : 0D;
                    var percent = (int)Math.Round(share * 100);
                    // The count check keeps an empty cell from being marked as the mode, which can
                    // happen when the mode fell back to the consensus tier.
                    var isMode = tier.TierOrder == scored.ModeTierOrder && count > 0;

                    builder.OpenElement(68, "div");
                    builder.AddAttribute(69, "class", "tlr__cell " + (isMode ? "tlr__cell--mode" : string.Empty));
                    builder.AddAttribute(70, "style", "background:color-mix(in srgb, " + TierColor(tier) + " " + percent + "%, transparent)");
                    builder.AddAttribute(71, "title", tier.Label + ": " + count);
                    // Numbers below a 12% share are hidden to keep small cells readable: 3 of 20
                    // shows "15", while 2 of 20 (0.10) shows nothing, although the tint and
                    // tooltip still apply.
                    builder.AddContent(72, share >= 0.12 ? percent.ToString() : string.Empty);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(73, "\n                    ");
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "tlr__bar");
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "tlr__track");
                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "class", "tlr__fill");
                // The fill width is the smoothed score clamped to 0–100%, shaded from the lowest
                // tier's color to the consensus tier's color.
                builder.AddAttribute(80, "style", "width:" + Pct(scored.Score) + ";background:linear-gradient(90deg, " + lowestColor + ", " + consensusColor + ")");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(81, "\n                        ");
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "tlr__pool");
                // The pool-mean marker sits at the same position on every row, so a bar ending
                // left of it marks a below-average entry.
                builder.AddAttribute(84, "style", "left:" + Pct(poolMean));
                builder.AddAttribute(85, "title", "Средний балл пула");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(86, "\n\n                ");

                builder.OpenElement(87, "div");
                builder.AddAttribute(88, "class", "tlr__end");
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "tlr__cbadge");
                builder.AddMarkupContent(91, "<span>консенсус</span>\n                        ");
                builder.OpenElement(92, "b");
                builder.AddAttribute(93, "style", "background:linear-gradient(135deg, " + consensusColor + ", color-mix(in srgb, " + consensusColor + " 62%, #000))");
                builder.AddContent(94, TierLabelByOrder(entry.ConsensusTierOrder.Value));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(95, "\n                    ");
                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "tlr__score");
                // Scores under the pool mean are drawn in a muted color; ToString("0") rounds, so
                // 73.3 shows as 73.
                builder.AddAttribute(98, "style", scored.Score >= poolMean ? string.Empty : "color:#98a0c4");
                builder.AddContent(99, scored.Score.ToString("0"));
                builder.AddMarkupContent(100, "<small> /100</small>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            if (isLimited)
            {
                builder.OpenElement(101, "div");
                builder.AddAttribute(102, "class", "tlr__limit-note");
                builder.OpenComponent<MudIcon>(103);
                builder.AddComponentParameter(104, "Icon", LimitIcon);
                builder.AddComponentParameter(105, "Size", Size.Small);
                builder.CloseComponent();
                builder.AddMarkupContent(106, "\n                ");
                builder.OpenElement(107, "span");
                builder.AddMarkupContent(108, "Показаны только первые ");
                // TopLimit is printed as given; isLimited already guarantees it is positive and
                // smaller than the number of ranked entries.
                builder.AddContent(109, TopLimit);
                builder.AddMarkupContent(110, " мест рейтинга.");
                builder.CloseElement();
                builder.CloseElement();
            }

            // The tray stays hidden whenever the list was limited, because OnParametersSet clears
            // unratedEntries in that case.
            if (unratedEntries.Count > 0)
            {
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "tlr__tray");
                builder.OpenElement(113, "span");
                builder.AddAttribute(114, "class", "tlr__tray-title");
                builder.OpenComponent<MudIcon>(115);
                builder.AddComponentParameter(116, "Icon", UnratedIcon);
                builder.AddComponentParameter(117, "Size", Size.Small);
                builder.CloseComponent();
                builder.AddMarkupContent(118, "\n                    Ещё не оценены\n                ");
                builder.CloseElement();

                foreach (var unrated in unratedEntries)
                {
                    builder.OpenElement(119, "span");
                    builder.AddAttribute(120, "class", "tlr__tray-name");
                    builder.AddContent(121, string.IsNullOrWhiteSpace(unrated.Player.Name) ? "—" : unrated.Player.Name);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
        }

        // The footer is rendered in both the empty state and the full board, as long as a handler
        // is bound.
        if (OnEditMine.HasDelegate)
        {
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "tlr__footer");
            builder.OpenComponent<MudButton>(124);
            builder.AddComponentParameter(125, "Variant", Variant.Filled);
            builder.AddComponentParameter(126, "Color", Color.Primary);
            builder.AddComponentParameter(127, "StartIcon", EditMineIcon);
            // The lambda adapts MudButton's MouseEventArgs callback to the parameterless
            // OnEditMine and ignores the click arguments.
            builder.AddComponentParameter(128, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditMine.InvokeAsync()));
            builder.AddAttribute(129, "ChildContent", (RenderFragment)(content =>
                content.AddContent(130, HasMyPlacement ? "Моя расстановка" : "Участвовать")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // Sorting by TierOrder puts the best tier first when lower orders are better, which
        // OffsetFor assumes.
        orderedTiers = Tiers.OrderBy(tier => tier.TierOrder).ToList();
        maxTierOrder = orderedTiers.Count > 0
            ? orderedTiers[^1].TierOrder
            : 0;
        var tiersCount = orderedTiers.Count;

        // Null entries, entries without a consensus and entries with no raters are excluded from
        // scoring and from the pool mean.
        var rated = Entries
            .Where(entry => entry?.ConsensusTierOrder is not null && entry.RatersCount > 0)
            .ToList();

        // Maps a tier order to a 0–100 offset assuming orders run from 0 to count−1: with 5 tiers,
        // order 0 → 100, 2 → 50, 4 → 0; a single tier always gives 100, and out-of-range orders
        // give values that Pct later clamps.
        double OffsetFor(int tierOrder) =>
            tiersCount > 1
                ? 100 * (1 - (double)tierOrder / (tiersCount - 1))
                : 100;

        var summedScore = 0D;
        var totalVotes = 0;

        // Every bucket of every rated entry adds its offset once per vote, so the pool mean is
        // weighted by votes rather than averaged per entry.
        foreach (var entry in rated)
        {
            foreach (var bucket in entry.Distribution)
            {
                summedScore += OffsetFor(bucket.TierOrder) * bucket.Count;
                totalVotes += bucket.Count;
            }
        }

        // Example: buckets of 3 votes at offset 100 and 1 vote at 0 give 300 / 4 = 75; with no
        // votes the mean stays at 50.
        poolMean = totalVotes > 0
            ? summedScore / totalVotes
            : 50;

        rankedEntries = rated
            .Select(entry =>
            {
                var raters = entry.RatersCount;
                var sum = entry.Distribution.Sum(bucket => OffsetFor(bucket.TierOrder) * bucket.Count);

                // Bayesian smoothing with PriorWeight pseudo-votes at the pool mean, divided by
                // PriorWeight plus RatersCount: pool mean 60 and 2 raters both at offset 100 give
                // (240 + 200) / 6 ≈ 73.3, pulled down from 100.
                var score = (PriorWeight * poolMean + sum) / (PriorWeight + raters);
                // The mode is the bucket with the most votes, and ties go to the lower TierOrder;
                // an empty distribution falls back to the consensus tier.
                var mode = entry.Distribution.Count == 0
                    ? entry.ConsensusTierOrder!.Value
                    : entry.Distribution
                        .OrderByDescending(bucket => bucket.Count)
                        .ThenBy(bucket => bucket.TierOrder)
                        .First()
                        .TierOrder;

                // Ranking sorts by score descending, and equal scores put the entry with more
                // raters first.
                return new ScoredEntry(entry, score, mode);
            })
            .OrderByDescending(item => item.Score)
            .ThenByDescending(item => item.Entry.RatersCount)
            .ToList();

        // Unrated entries keep their incoming order and are shown only by name in the tray.
        unratedEntries = Entries
            .Where(entry => entry.ConsensusTierOrder is null)
            .ToList();

        // A null, zero or negative TopLimit means no limit, as does a limit at or above the row
        // count: TopLimit 10 with 25 ranked rows limits, while TopLimit 30 does not.
        isLimited = TopLimit is > 0 && TopLimit.Value < rankedEntries.Count;

        if (isLimited)
        {
            // The cut happens after ranking, so the shown rows are the best TopLimit entries of
            // the full ranking.
            rankedEntries = rankedEntries.Take(TopLimit!.Value).ToList();
            unratedEntries = [];
        }
    }

    /// <summary>
    /// Returns the count of the first bucket with this TierOrder, or 0 when no bucket matches.
    /// </summary>
    private static int CountFor(TierListRatingEntryDto entry, int tierOrder) =>
        entry.Distribution.FirstOrDefault(bucket => bucket.TierOrder == tierOrder)?.Count ?? 0;

    /// <summary>
    /// Цвет блока: заданный — уважаем. Без цвета — палитра по умолчанию
    /// (от #ff7f7f к #b39dff), стабильная по TierOrder; всегда непустой цвет.
    /// </summary>
    private string TierColor(TierListTierDto tier) =>
        string.IsNullOrWhiteSpace(tier.ColorHex)
            ? DefaultPalette[Math.Abs(tier.TierOrder) % DefaultPalette.Length]
            : tier.ColorHex!;

    /// <summary>
    /// Resolves a color for a bare order through the first tier with that order; an order with no
    /// tier uses the same palette rule as TierColor.
    /// </summary>
    private string TierColorByOrder(int order)
        => Tiers.FirstOrDefault(item => item.TierOrder == order) is { } found
            ? TierColor(found)
            : DefaultPalette[Math.Abs(order) % DefaultPalette.Length];

    /// <summary>
    /// Falls back to the number itself as text when no tier has this order, so the consensus badge
    /// always has a label.
    /// </summary>
    private string TierLabelByOrder(int order)
        => Tiers.FirstOrDefault(item => item.TierOrder == order)?.Label ?? order.ToString();

    /// <summary>
    /// Clamps to 0–100 and formats with the invariant culture so the CSS always gets a dot decimal,
    /// e.g. 73.333 → "73.3%" and 120 → "100%".
    /// </summary>
    private static string Pct(double value)
        => Math.Clamp(value, 0, 100).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%";

    /// <summary>
    /// Takes the first UTF-16 character of the trimmed name in upper case, or "?" for a blank name.
    /// </summary>
    private static string Initial(string name)
        => string.IsNullOrWhiteSpace(name)
            ? "?"
            : name.Trim().Substring(0, 1).ToUpperInvariant();

    /// <summary>Русская плюрализация: 1 / 2–4 / 5–20.</summary>
    private static string Plural(int n, string one, string few, string many)
    {
        // Only the last two digits decide the form, so 111 behaves like 11.
        var tens = n % 100;

        // 11 through 14 always take the "many" form even though they end in 1–4, e.g. 12 and 112.
        if (tens is >= 11 and <= 14)
        {
            return many;
        }

        // Otherwise the last digit decides: 1, 21 and 101 → one; 2–4, 22 and 34 → few; 0, 5–9, 10,
        // 25 → many.
        return (n % 10) switch
        {
            1 => one,
            2 or 3 or 4 => few,
            _ => many
        };
    }
}
