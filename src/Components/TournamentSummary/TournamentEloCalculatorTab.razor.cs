/*
 * Renders a subscriber-only Elo calculator tab for one tournament, built by hand with
 * RenderTreeBuilder instead of a markup template. On each parameter update it syncs the chosen Elo
 * type, drops a stale "include me" opt-in and checks the subscription. It then asks ShouldReload
 * whether the tournament, Elo type or user changed. LoadCalculatorAsync runs a chain of browser
 * queries: the account's linked player, the tournament's participants, optionally a synthetic
 * participant built from the player's Elo history, and the actual rating of a finished tournament.
 * The results feed TournamentEloCalculatorViewModelFactory. Shared loading*, lastLoaded* and
 * loadVersion fields let a newer load discard results from an older one that is still awaiting.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Tracing;
using CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentSummary
{
    public class TournamentEloCalculatorTab : BaseViewComponent
    {
        /// <summary>
        /// Read only through null-conditional access, for tournament dates and as an input to the
        /// view model factory, so a missing summary gives null dates rather than an exception.
        /// </summary>
        [Parameter]
        public TournamentSummaryDto TournamentSummary { get; set; } = null!;

        /// <summary>
        /// The default value 0 makes ShouldReload return false, so nothing loads until a real id
        /// arrives.
        /// </summary>
        [Parameter]
        public int TournamentId { get; set; }

        /// <summary>
        /// When it has a value, it overwrites the internal selectedEloType on every parameter set.
        /// When it is null, the internal value stays as it was, starting at EloConditionalScore.
        /// </summary>
        [Parameter]
        public MafiaEloType? SelectedEloType { get; set; }

        /// <summary>
        /// If a parent binds this callback, ApplySelectedEloType only reports the new type upward.
        /// The reload happens once the parent passes it back through SelectedEloType and
        /// OnParametersSetAsync runs.
        /// </summary>
        [Parameter]
        public EventCallback<MafiaEloType> SelectedEloTypeChanged { get; set; }

        /// <summary>
        /// Drives the filter component's selection, with MafiaEloType.Elo passed as the fallback.
        /// OnEloTypeChanged maps the filter's answer back through GetElo2Counterpart before storing
        /// it.
        /// </summary>
        private MafiaEloType BaseEloType => selectedEloType.GetBaseOrDefault(MafiaEloType.Elo);
        private const string LoadCalculatorTraceName = "TournamentCalculator.LoadCalculator";
        /// <summary>
        /// Passed as the take count so the whole history is fetched, which the pre-tournament Elo
        /// lookup for a synthetic participant needs.
        /// </summary>
        private const int PlayerEloHistoryFetchCount = int.MaxValue;

        /// <summary>
        /// OpenBlock adds this as a valueless attribute on every element it opens. Blazor CSS
        /// isolation matches scoped styles through such an attribute, and elements built in code do
        /// not get it on their own.
        /// </summary>
        private const string CssScope = "b-vypamle3z4";

        /// <summary>
        /// SVG path markup passed as the Icon parameter of MudIcon by AddIcon.
        /// </summary>
        private const string LockIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z\"/>";

        private const string PersonAddIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm-9-2V7H4v3H1v2h3v3h2v-3h3v-2H6zm9 4c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

        private const string InfoIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";

        private readonly TournamentEloCalculatorViewModelFactory viewModelFactory = new();
        private TournamentEloCalculatorViewModel? viewModel;
        private MafiaEloType selectedEloType = MafiaEloType.EloConditionalScore;
        /// <summary>
        /// True only while the newest load is running. BuildRenderTree then shows the spinner in
        /// place of every other panel.
        /// </summary>
        private bool loading;
        private string? explanationMessage;
        /// <summary>
        /// Opt-in set by the "calculate for me" button. While it is true, a load whose linked
        /// player is not among the participants appends a synthetic participant instead of showing
        /// the offer again.
        /// </summary>
        private bool includeCurrentUserInParticipants;
        private bool showCalculateForCurrentUser;
        /// <summary>
        /// Set when a synthetic participant was appended. It only switches the intro text.
        /// </summary>
        private bool syntheticPlayerIncluded;
        /// <summary>
        /// Context of the last load that reached a final state. ShouldReload compares against these
        /// three fields, which do not include the synthetic opt-in flag.
        /// </summary>
        private MafiaEloType? lastLoadedEloType;
        private int lastLoadedTournamentId;
        private string? lastLoadedUserEmail;
        /// <summary>
        /// Context of the load in flight, including the opt-in. It lets ShouldReload skip starting
        /// a duplicate of a load that is already running.
        /// </summary>
        private MafiaEloType? loadingEloType;
        private int? loadingTournamentId;
        private string? loadingUserEmail;
        private bool loadingSyntheticParticipant;
        /// <summary>
        /// Incremented by each load. Every await inside LoadCalculatorAsync is followed by a
        /// comparison with it, so only the newest load writes state.
        /// </summary>
        private int loadVersion;
        /// <summary>
        /// Tournament and email at the moment of opting in.
        /// ResetSyntheticParticipantModeIfContextChanged uses them to drop the opt-in when either
        /// changes.
        /// </summary>
        private int? syntheticParticipantTournamentId;
        private string? syntheticParticipantUserEmail;

        /// <summary>
        /// Each load opens a trace scope through this accessor and marks it with any exception
        /// caught.
        /// </summary>
        [Inject]
        private IOutgoingTraceContextAccessor outgoingTraceContextAccessor { get; set; } = null!;

        [Inject]
        private IBrowserQueryHandler<SelectTournamentParticipantsEloQuery, SelectTournamentParticipantsEloQueryResult>
            SelectTournamentParticipantsEloQueryHandler
        { get; set; } = null!;

        [Inject]
        private IBrowserQueryHandler<SelectPlayerInfosByIdsQuery, SelectPlayerInfosByIdsQueryResult>
            SelectPlayerInfosByIdsQueryHandler
        { get; set; } = null!;

        [Inject]
        private IBrowserQueryHandler<GetPlayerEloHistoryQuery, List<EloRatingByTournamentDto>> GetPlayerEloHistoryQueryHandler
        { get; set; } = null!;

        [Inject]
        private IBrowserQueryHandler<GetPlayerCustomizationQuery, List<GetPlayerCustomizationQueryResult>> GetPlayerCustomizationQueryHandler
        { get; set; } = null!;

        [Inject]
        private IBrowserQueryHandler<GetTournamentPreviewAnalyticsQuery, GetTournamentPreviewAnalyticsQueryResult>
            GetTournamentPreviewAnalyticsQueryHandler
        { get; set; } = null!;

        /// <summary>
        /// Exactly one panel shows, picked in precedence order: subscribe teaser, spinner,
        /// "calculate for me" offer, explanation message, calculator. If none applies, only the
        /// toolbar appears. Each branch sits in its own region with a distinct sequence number so
        /// its inner sequence numbers can restart at 0. Numbers start at 3 because OpenBlock uses
        /// sequence, sequence+1 and sequence+2.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-tab");

            if (CheckSubscribed())
            {
                builder.OpenRegion(3);
                RenderToolbar(builder);
                builder.CloseRegion();
            }

            if (!CheckSubscribed())
            {
                builder.OpenRegion(4);
                RenderSubscribeTeaser(builder);
                builder.CloseRegion();
            }
            else if (loading)
            {
                builder.OpenRegion(5);
                RenderLoader(builder);
                builder.CloseRegion();
            }
            else if (showCalculateForCurrentUser)
            {
                builder.OpenRegion(6);
                RenderCalculateForCurrentUserOffer(builder);
                builder.CloseRegion();
            }
            else if (!string.IsNullOrWhiteSpace(explanationMessage))
            {
                builder.OpenRegion(7);
                RenderExplanation(builder, explanationMessage);
                builder.CloseRegion();
            }
            else if (viewModel != null)
            {
                builder.OpenRegion(8);
                RenderCalculator(builder, viewModel);
                builder.CloseRegion();
            }

            // Closes the outer div opened by the first OpenBlock.
            builder.CloseElement();
        }

        /// <summary>
        /// Hosts the Elo type filter with the region selector hidden. Its change callback is bound
        /// to this component, so the component re-renders after OnEloTypeChanged completes.
        /// </summary>
        private void RenderToolbar(RenderTreeBuilder builder)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-toolbar");
            builder.OpenComponent<EloFiltersComponent>(3);
            builder.AddComponentParameter(4, "EloType", BaseEloType);
            builder.AddComponentParameter(5, "EloTypeChanged",
                EventCallback.Factory.Create<MafiaEloType>(this, OnEloTypeChanged));
            builder.AddComponentParameter(6, "ShowRegionSelector", false);
            builder.AddComponentParameter(7, "Class", "ts-calculator-filters");
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shown to users without a subscription. The button calls OpenSubscribeDialog.
        /// </summary>
        private void RenderSubscribeTeaser(RenderTreeBuilder builder)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-teaser");
            AddIcon(builder, 3, LockIcon);
            AddMudText(builder, 4, Typo.h6, "Премиум-калькулятор турнира");
            AddMudText(builder, 5, Typo.body2,
                "Показывает идеальный ориентир по месту, границу выхода в ноль и средний `+/-` по каждой позиции для выбранного режима рейтинга.");
            AddActionButton(builder, 6, OpenSubscribeDialog, "Оформить подписку");
            builder.CloseElement();
        }

        /// <summary>
        /// The inner spinner div is closed straight away with no content; its look comes from CSS
        /// classes alone.
        /// </summary>
        private static void RenderLoader(RenderTreeBuilder builder)
        {
            OpenBlock(builder, 0, "div", "ts-loader ts-loader-inline");
            OpenBlock(builder, 3, "div", "ts-loader-spinner");
            builder.CloseElement();
            AddSpan(builder, 6, null, "Считаю ориентиры по турниру...");
            builder.CloseElement();
        }

        /// <summary>
        /// Shown when the linked player is not a participant and the opt-in is off. The button runs
        /// CalculateForCurrentUserAsync, which sets the opt-in and loads again.
        /// </summary>
        private void RenderCalculateForCurrentUserOffer(RenderTreeBuilder builder)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-explanation");
            AddIcon(builder, 3, PersonAddIcon);
            AddMudText(builder, 4, Typo.h6, "Ваш игрок не в списке участников");
            AddMudText(builder, 5, Typo.body2,
                "Можно временно подставить привязанного игрока в расчёт и посмотреть прогноз так, будто он участвует в этом турнире.");
            OpenBlock(builder, 6, "div", "ts-calculator-explanation-actions");
            AddActionButton(builder, 9, CalculateForCurrentUserAsync, "Рассчитать под меня");
            builder.CloseElement();
            builder.CloseElement();
        }

        private static void RenderExplanation(RenderTreeBuilder builder, string message)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-explanation");
            AddIcon(builder, 3, InfoIcon);
            AddMudText(builder, 4, Typo.h6, "Калькулятор пока недоступен");
            AddMudText(builder, 5, Typo.body2, message);
            builder.CloseElement();
        }

        /// <summary>
        /// Lays out the intro, three summary cards, the actual-result panel when the view model has
        /// ActualResult, and the per-place forecast table. Each block gets its own region.
        /// </summary>
        private void RenderCalculator(RenderTreeBuilder builder, TournamentEloCalculatorViewModel model)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-intro");
            AddMudText(builder, 3, Typo.h6, "Ориентир для " + model.PlayerName);
            AddMudText(builder, 4, Typo.body2, GetIntroMessage());
            builder.CloseElement();

            OpenBlock(builder, 5, "div", "ts-calculator-cards");

            builder.OpenRegion(8);
            RenderIdealCard(builder, model);
            builder.CloseRegion();

            builder.OpenRegion(9);
            RenderBreakEvenCard(builder);
            builder.CloseRegion();

            builder.OpenRegion(10);
            RenderEloComparisonCard(builder, model);
            builder.CloseRegion();

            builder.CloseElement();

            if (model.ActualResult != null)
            {
                builder.OpenRegion(11);
                RenderActualResult(builder, model);
                builder.CloseRegion();
            }

            builder.OpenRegion(12);
            RenderForecastTable(builder, model);
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows the view model's ideal place and its gain as computed by the factory.
        /// </summary>
        private void RenderIdealCard(RenderTreeBuilder builder, TournamentEloCalculatorViewModel model)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-card");
            AddSpan(builder, 3, "ts-calculator-card-title", "Идеальное распределение");
            AddSpan(builder, 4, "ts-calculator-card-value", GetPlaceLabel(model.IdealPlace));
            AddSpan(builder, 5, "ts-calculator-card-gain " + GetGainClass(model.IdealGain), FormatGain(model.IdealGain));
            AddSpan(builder, 6, "ts-calculator-card-description",
                "Если участники закончат турнир строго по текущему рейтингу, для вас базовый ориентир будет именно таким.");
            builder.CloseElement();
        }

        /// <summary>
        /// Both thresholds come from scanning PlaceRows in order. Example: averages +3.2, +0.4,
        /// -1.1, -2.0 for places 1 to 4 give a last non-negative place of 2 and a first negative
        /// place of 3. If every row is non-negative, the second threshold shows its empty label
        /// instead of a place.
        /// </summary>
        private void RenderBreakEvenCard(RenderTreeBuilder builder)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-card");
            AddSpan(builder, 3, "ts-calculator-card-title", "Граница выхода в ноль");

            var lastNonNegative = GetLastNonNegativeRow();
            var firstNegative = GetFirstNegativeRow();

            OpenBlock(builder, 4, "div", "ts-calculator-thresholds");
            AddThreshold(builder, 7, "ts-calculator-threshold ts-calculator-threshold-positive", lastNonNegative,
                "Плюса нет");
            AddThreshold(builder, 8, "ts-calculator-threshold ts-calculator-threshold-negative", firstNegative,
                "Минуса нет");
            builder.CloseElement();

            AddSpan(builder, 9, "ts-calculator-card-description",
                "Это последняя позиция, на которой средний результат по случайным раскладкам остальных игроков остаётся неотрицательным.");
            builder.CloseElement();
        }

        /// <summary>
        /// Wrapped in a region at the caller's sequence so it can be called twice with fixed inner
        /// numbers. The gain span is added only when a row exists, and the label falls back to
        /// emptyLabel.
        /// </summary>
        private void AddThreshold(RenderTreeBuilder builder, int sequence, string cssClass,
            TournamentEloCalculatorPlaceRowViewModel? placeRow, string emptyLabel)
        {
            builder.OpenRegion(sequence);
            OpenBlock(builder, 0, "div", cssClass);
            AddSpan(builder, 3, "ts-calculator-threshold-place",
                placeRow != null ? GetPlaceLabel(placeRow.Place) : emptyLabel);

            if (placeRow != null)
            {
                AddSpan(builder, 4, "ts-calculator-threshold-gain " + GetGainClass(placeRow.AverageGain),
                    FormatGain(placeRow.AverageGain));
            }

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The delta is PlayerElo minus AverageTournamentElo. Example: 1540.0 against 1500.0 gives
        /// "+40.0" with the positive class.
        /// </summary>
        private void RenderEloComparisonCard(RenderTreeBuilder builder, TournamentEloCalculatorViewModel model)
        {
            OpenBlock(builder, 0, "div", "ts-calculator-card");
            AddSpan(builder, 3, "ts-calculator-card-title", "Ваш Elo VS средний Elo");

            OpenBlock(builder, 4, "div", "ts-calculator-thresholds");
            AddEloValue(builder, 7, "Ваш Elo", model.PlayerElo);
            AddEloValue(builder, 8, "Средний", model.AverageTournamentElo);
            builder.CloseElement();

            AddSpan(builder, 9, "ts-calculator-card-gain " + GetGainClass(GetPlayerEloDelta()),
                FormatGain(GetPlayerEloDelta()));
            AddSpan(builder, 10, "ts-calculator-card-description",
                "Показывает, насколько ваш текущий Elo выше или ниже среднего Elo состава турнира.");
            builder.CloseElement();
        }

        private void AddEloValue(RenderTreeBuilder builder, int sequence, string label, double elo)
        {
            builder.OpenRegion(sequence);
            OpenBlock(builder, 0, "div", "ts-calculator-threshold");
            AddSpan(builder, 3, "ts-calculator-threshold-place", label);
            AddSpan(builder, 4, "ts-calculator-card-value ts-calculator-card-value-compact", FormatElo(elo));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The null-forgiving access relies on RenderCalculator calling this only when ActualResult
        /// is set.
        /// </summary>
        private void RenderActualResult(RenderTreeBuilder builder, TournamentEloCalculatorViewModel model)
        {
            var actualResult = model.ActualResult!;

            OpenBlock(builder, 0, "section", "ts-calculator-panel ts-calculator-panel-actual");
            AddPanelHeader(builder, 3, "Фактический результат",
                "Реальный прирост Elo на фоне среднего прогноза и диапазона для вашего итогового места.");

            OpenBlock(builder, 4, "div", "ts-calculator-actual-layout");

            OpenBlock(builder, 7, "div", "ts-calculator-actual-hero");
            AddSpan(builder, 10, "ts-calculator-card-title", "Итоговое место");
            AddSpan(builder, 11, "ts-calculator-actual-place", GetPlaceLabel(actualResult.Place));
            AddSpan(builder, 12, "ts-calculator-card-description", "Ваш реальный результат в завершённом турнире.");
            builder.CloseElement();

            OpenBlock(builder, 13, "div", "ts-calculator-actual-grid");
            // A missing actual gain is styled by GetValueOrDefault as 0, so it takes the positive
            // class while the text reads as no data.
            AddActualCard(builder, 16, "ts-calculator-card ts-calculator-actual-card", "Факт Elo +/-",
                "ts-calculator-card-gain " + GetGainClass(actualResult.ActualEloGain.GetValueOrDefault()),
                FormatOptionalGain(actualResult.ActualEloGain));
            AddActualCard(builder, 17, "ts-calculator-card ts-calculator-actual-card", "Прогноз для этого места",
                "ts-calculator-card-gain " + GetGainClass(actualResult.ForecastAverageGain),
                FormatGain(actualResult.ForecastAverageGain));
            AddActualCard(builder, 18, "ts-calculator-card ts-calculator-actual-card ts-calculator-actual-card-wide",
                "Диапазон прогноза", "ts-calculator-card-value ts-calculator-card-value-compact",
                FormatGainRange(actualResult.ForecastRangeStartGain, actualResult.ForecastRangeEndGain));
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private static void AddActualCard(RenderTreeBuilder builder, int sequence, string cssClass, string title,
            string valueClass, string value)
        {
            builder.OpenRegion(sequence);
            OpenBlock(builder, 0, "div", cssClass);
            AddSpan(builder, 3, "ts-calculator-card-title", title);
            AddSpan(builder, 4, valueClass, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Rows follow PlaceRows order and reuse the same sequence numbers on every loop pass.
        /// </summary>
        private void RenderForecastTable(RenderTreeBuilder builder, TournamentEloCalculatorViewModel model)
        {
            OpenBlock(builder, 0, "section", "ts-calculator-panel ts-calculator-panel-forecast");
            AddPanelHeader(builder, 3, "Прогноз твоих баллов для каждого места в таблице",
                "Сводный ориентир по среднему Elo-результату и диапазону сценариев для каждого возможного места финальной таблицы.");

            OpenBlock(builder, 4, "div", "ts-calculator-table-wrapper ts-calculator-table-wrapper-inner");

            OpenBlock(builder, 7, "div", "ts-calculator-table-header");
            AddSpan(builder, 10, null, "Место");
            AddSpan(builder, 11, null, "Средний +/-");
            AddSpan(builder, 12, null, "Диапазон");
            builder.CloseElement();

            foreach (var placeRow in model.PlaceRows)
            {
                // True for both the last non-negative row and the first negative row, so up to two
                // rows around the zero crossing get the highlight and badge.
                var isZeroBoundary = IsZeroBoundaryPlace(placeRow);

                OpenBlock(builder, 13, "div",
                    "ts-calculator-table-row " + (isZeroBoundary ? "ts-calculator-table-row-breakeven" : string.Empty));

                OpenBlock(builder, 16, "div", "ts-calculator-place-cell");
                AddSpan(builder, 19, "ts-calculator-place-label", GetPlaceLabel(placeRow.Place));

                if (isZeroBoundary)
                {
                    OpenBlock(builder, 20, "div", "ts-calculator-badges");
                    AddSpan(builder, 23, "ts-calculator-badge ts-calculator-badge-breakeven", "Граница нуля");
                    builder.CloseElement();
                }

                builder.CloseElement();

                // This span carries only the colour class from GetGainClass, with no layout class.
                AddSpan(builder, 24, GetGainClass(placeRow.AverageGain), FormatGain(placeRow.AverageGain));
                AddSpan(builder, 25, null, FormatGainRange(placeRow.RangeStartGain, placeRow.RangeEndGain));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The inner div has a null class, so it gets only the scope attribute.
        /// </summary>
        private static void AddPanelHeader(RenderTreeBuilder builder, int sequence, string title, string description)
        {
            builder.OpenRegion(sequence);
            OpenBlock(builder, 0, "div", "ts-calculator-panel-header");
            OpenBlock(builder, 3, "div", null);
            AddMudText(builder, 6, Typo.h6, title);
            AddMudText(builder, 7, Typo.body2, description);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Leaves the element open, so every caller must close it with CloseElement. The class
        /// attribute's number sequence+1 stays reserved even when it is skipped, which keeps the
        /// scope attribute at sequence+2 in every case.
        /// </summary>
        private static void OpenBlock(RenderTreeBuilder builder, int sequence, string elementName, string? cssClass)
        {
            builder.OpenElement(sequence, elementName);

            if (cssClass != null)
            {
                builder.AddAttribute(sequence + 1, "class", cssClass);
            }

            builder.AddAttribute(sequence + 2, CssScope);
        }

        /// <summary>
        /// The region lets this helper use fixed inner numbers 0 and 3 wherever it is called. The
        /// span is opened and closed here.
        /// </summary>
        private static void AddSpan(RenderTreeBuilder builder, int sequence, string? cssClass, string text)
        {
            builder.OpenRegion(sequence);
            OpenBlock(builder, 0, "span", cssClass);
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddIcon(RenderTreeBuilder builder, int sequence, string icon)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudIcon>(0);
            builder.AddComponentParameter(1, "Icon", icon);
            builder.AddComponentParameter(2, "Size", Size.Large);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// ChildContent is a fragment that captures text and writes it as the component's only
        /// content.
        /// </summary>
        private static void AddMudText(RenderTreeBuilder builder, int sequence, Typo typo, string? text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            builder.AddComponentParameter(2, "ChildContent",
                (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The EventCallback is created with this component as receiver, so Blazor re-renders the
        /// tab after onClick's task completes. The CSS class is the same for every button built
        /// here.
        /// </summary>
        private void AddActionButton(RenderTreeBuilder builder, int sequence, Func<Task> onClick, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Filled);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Class", "premium-button ts-calculator-subscribe-button");
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddComponentParameter(5, "ChildContent",
                (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The order matters. The Elo type is synced first so ShouldReload compares against the new
        /// value. The opt-in reset also runs before ShouldReload, because the flag is part of the
        /// in-flight comparison. Without a subscription, every visible result is cleared and no
        /// query runs.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (SelectedEloType.HasValue)
            {
                selectedEloType = SelectedEloType.Value;
            }

            ResetSyntheticParticipantModeIfContextChanged();

            if (!CheckSubscribed())
            {
                loading = false;
                viewModel = null;
                explanationMessage = null;
                showCalculateForCurrentUser = false;
                syntheticPlayerIncluded = false;
                return;
            }

            if (ShouldReload())
            {
                await LoadCalculatorAsync();
            }
        }

        /// <summary>
        /// Example: a load for tournament 5, type X, user a, opt-in off is still running, and
        /// parameters arrive again with the same values; this returns false instead of starting a
        /// second load. Otherwise it returns true only when tournament, type or email differs from
        /// the last finished load. Toggling the opt-in alone does not trigger a reload here.
        /// </summary>
        private bool ShouldReload()
        {
            if (TournamentId == default)
            {
                return false;
            }

            var isLoadingForCurrentContext = loadingTournamentId == TournamentId
                                             && loadingEloType == selectedEloType
                                             && loadingUserEmail == CurrentUser?.Email
                                             && loadingSyntheticParticipant == includeCurrentUserInParticipants;

            if (isLoadingForCurrentContext)
            {
                return false;
            }

            return lastLoadedTournamentId != TournamentId
                   || lastLoadedEloType != selectedEloType
                   || lastLoadedUserEmail != CurrentUser?.Email;
        }

        private async Task LoadCalculatorAsync()
        {
            var loadCompleted = false;
            // A new version makes every earlier call still awaiting a query see a mismatch and
            // return without writing any fields.
            var version = ++loadVersion;
            // The loading* fields describe the load in flight and are read by ShouldReload; the
            // finally block of the latest load clears them, even when a query throws.
            loadingTournamentId = TournamentId;
            loadingEloType = selectedEloType;
            loadingUserEmail = CurrentUser?.Email;
            loadingSyntheticParticipant = includeCurrentUserInParticipants;
            // Clearing the result fields before the first await makes the next render show only
            // the spinner.
            loading = true;
            viewModel = null;
            explanationMessage = null;
            showCalculateForCurrentUser = false;
            syntheticPlayerIncluded = false;

            var uri = await GetCurrentUriForTracing();
            // The key joins the page URI with the tournament, Elo type and opt-in, so each traced
            // load is identified by its context.
            var requestKey =
                $"{uri}|TournamentId={TournamentId}|EloType={selectedEloType}|SyntheticParticipant={includeCurrentUserInParticipants}";

            using var scope = await outgoingTraceContextAccessor.BeginScope(
                LoadCalculatorTraceName,
                requestKey,
                CurrentUser?.Email);

            try
            {
                // Checked after the awaited trace setup, because a newer load may already have
                // started during those awaits.
                if (version != loadVersion) return;
                if (string.IsNullOrWhiteSpace(CurrentUser?.Email))
                {
                    explanationMessage =
                        "Авторизуйтесь под аккаунтом с привязанным игроком, чтобы получить персональный ориентир.";
                    loadCompleted = true;
                    return;
                }

                var customizationResults = await GetPlayerCustomizationQueryHandler.Handle(
                    new GetPlayerCustomizationQuery
                    {
                        CurrentUserEmail = CurrentUser.Email
                    });

                if (version != loadVersion) return;
                // Only the first customization entry is used. A null list or a missing PlayerId
                // both lead to the "no linked player" message below.
                var customization = customizationResults?.FirstOrDefault();

                if (customization?.PlayerId is not { } playerId)
                {
                    explanationMessage =
                        "У текущего аккаунта пока не привязан игрок. После привязки калькулятор сможет считать личный ориентир по турниру.";
                    loadCompleted = true;
                    return;
                }

                var previewResult = await GetTournamentPreviewAnalyticsQueryHandler.Handle(
                    new GetTournamentPreviewAnalyticsQuery(TournamentId, selectedEloType));

                if (version != loadVersion) return;
                // Copied into a new list so a synthetic participant can be appended without
                // touching the query result.
                var participants = previewResult?.Participants?.ToList() ?? [];
                var playerParticipant = participants.FirstOrDefault(v => v.PlayerInfo?.PlayerId == playerId);

                // A player outside the participants gets the offer first. Only after opting in
                // does the load build a synthetic entry.
                if (playerParticipant == null)
                {
                    if (!includeCurrentUserInParticipants)
                    {
                        showCalculateForCurrentUser = true;
                        loadCompleted = true;
                        return;
                    }

                    var syntheticParticipant = await LoadSyntheticParticipantAsync(playerId);
                    if (version != loadVersion) return;

                    if (syntheticParticipant == null)
                    {
                        explanationMessage =
                            "Не удалось подготовить расчёт для привязанного игрока вне списка участников турнира.";
                        loadCompleted = true;
                        return;
                    }

                    participants.Add(syntheticParticipant);
                    syntheticPlayerIncluded = true;
                }

                // Only entries with PlayerInfo count, including a synthetic one. Example: a
                // tournament with no other listed players plus the synthetic player gives 1, so
                // the message shows.
                if (participants.Count(v => v.PlayerInfo != null) < 2)
                {
                    explanationMessage = "Недостаточно участников турнира для осмысленного расчёта.";
                    loadCompleted = true;
                    return;
                }

                // A synthetic participant never gets an actual rating, because playerParticipant
                // is still null in that path.
                var actualRating = playerParticipant is null
                    ? null
                    : await LoadActualEloRatingAsync(playerId);
                if (version != loadVersion) return;

                viewModel = viewModelFactory.Create(participants, playerId, selectedEloType, TournamentSummary,
                    actualRating);
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                scope.MarkError(ex);
                if (version == loadVersion)
                {
                    explanationMessage = "Не удалось построить расчёт по текущему составу участников.";
                }
            }
            finally
            {
                // Only the newest load clears the in-flight context and the spinner. lastLoaded*
                // advances only when loadCompleted is true, so a load that threw is tried again on
                // the next parameter set. Stale loads still trigger a re-render.
                if (version == loadVersion)
                {
                    loadingTournamentId = null;
                    loadingEloType = null;
                    loadingUserEmail = null;
                    loadingSyntheticParticipant = false;
                    if (loadCompleted)
                    {
                        lastLoadedTournamentId = TournamentId;
                        lastLoadedEloType = selectedEloType;
                        lastLoadedUserEmail = CurrentUser?.Email;
                    }
                    loading = false;
                }
                StateHasChanged();
            }
        }

        /// <summary>
        /// After the offer path finishes, lastLoaded* already matches the current context, so
        /// ShouldReload would return false. The load is therefore started directly. Recording
        /// tournament and email ties the opt-in to this context.
        /// </summary>
        private async Task CalculateForCurrentUserAsync()
        {
            includeCurrentUserInParticipants = true;
            syntheticParticipantTournamentId = TournamentId;
            syntheticParticipantUserEmail = CurrentUser?.Email;
            await LoadCalculatorAsync();
        }

        /// <summary>
        /// Uses the counterpart from GetElo2Counterpart when there is one, and otherwise keeps the
        /// type as given.
        /// </summary>
        private async Task OnEloTypeChanged(MafiaEloType eloType)
        {
            var baseEloType = eloType.GetElo2Counterpart() ?? eloType;
            await ApplySelectedEloType(baseEloType);
        }

        /// <summary>
        /// Choosing the current type again does nothing. When no parent callback is bound, the
        /// component reloads on its own right away.
        /// </summary>
        private async Task ApplySelectedEloType(MafiaEloType eloType)
        {
            if (eloType == selectedEloType)
            {
                return;
            }

            selectedEloType = eloType;
            viewModel = null;
            explanationMessage = null;

            if (SelectedEloTypeChanged.HasDelegate)
            {
                await SelectedEloTypeChanged.InvokeAsync(eloType);
                return;
            }

            await LoadCalculatorAsync();
        }

        /// <summary>
        /// The opt-in only lasts while tournament and user email match the values saved when it was
        /// set. A change to either clears it, so the next load shows the offer again.
        /// </summary>
        private void ResetSyntheticParticipantModeIfContextChanged()
        {
            if (!includeCurrentUserInParticipants)
            {
                return;
            }

            if (syntheticParticipantTournamentId == TournamentId
                && syntheticParticipantUserEmail == CurrentUser?.Email)
            {
                return;
            }

            includeCurrentUserInParticipants = false;
            syntheticParticipantTournamentId = null;
            syntheticParticipantUserEmail = null;
        }

        private string GetIntroMessage()
        {
            return syntheticPlayerIncluded
                ? "Расчёт использует текущий состав участников и добавляет вас как гипотетического участника турнира."
                : "Расчёт использует текущий состав участников и выбранный режим рейтинга.";
        }

        /// <summary>
        /// Builds a participant from the player's full history for the selected Elo type.
        /// PlayerInfo comes from the first history entry that has one, or else from a lookup by id.
        /// Returns null when neither yields PlayerInfo, which leads to the explanation message.
        /// CurrentElo may be null.
        /// </summary>
        private async Task<ParticipantEloDto?> LoadSyntheticParticipantAsync(int playerId)
        {
            var playerHistory = await GetPlayerEloHistoryQueryHandler.Handle(
                new GetPlayerEloHistoryQuery(
                    playerId,
                    selectedEloType,
                    null,
                    0,
                    PlayerEloHistoryFetchCount),
                false);

            var playerInfo = playerHistory.FirstOrDefault(v => v.PlayerInfo != null)?.PlayerInfo
                             ?? (await SelectPlayerInfosByIdsQueryHandler.Handle(
                                 new SelectPlayerInfosByIdsQuery([playerId]),
                                 false)).PlayerInfos.FirstOrDefault();

            if (playerInfo is null)
            {
                return null;
            }

            return new ParticipantEloDto
            {
                PlayerInfo = playerInfo,
                CurrentElo = GetSyntheticParticipantEloBeforeTournament(playerHistory),
            };
        }

        /// <summary>
        /// Takes EloAfter from the latest tournament strictly before this one, preferring Date and
        /// falling back to DateEnd. A tournament on the same day counts as earlier only if its id
        /// is lower. Example: current id 40 on day D, with history entries id 35 on an earlier day
        /// (1490), id 38 on day D (1510) and id 41 on day D; the result is 1510. A tournament
        /// without dates yields null.
        /// </summary>
        private decimal? GetSyntheticParticipantEloBeforeTournament(
            IReadOnlyCollection<EloRatingByTournamentDto> playerHistory)
        {
            var currentTournamentDate = TournamentSummary?.Tournament?.Date ?? TournamentSummary?.Tournament?.DateEnd;

            if (!currentTournamentDate.HasValue)
            {
                return null;
            }

            return playerHistory
                .Where(v =>
                {
                    var date = v.Tournament.Date ?? v.Tournament.DateEnd;
                    return date.HasValue
                           && (date.Value < currentTournamentDate.Value
                               || (date.Value == currentTournamentDate.Value && v.Tournament.Id < TournamentId));
                })
                .OrderByDescending(v => v.Tournament.Date ?? v.Tournament.DateEnd)
                .ThenByDescending(v => v.Tournament.Id)
                .FirstOrDefault()?.EloAfter;
        }

        /// <summary>
        /// One decimal place in the current culture, with an explicit plus for zero and positive
        /// values. Examples: 2.345 gives "+2.3", 0 gives "+0.0".
        /// </summary>
        private string FormatGain(double gain)
        {
            return $"{(gain >= 0 ? "+" : string.Empty)}{gain:F1}";
        }

        private string FormatElo(double elo)
        {
            return $"{elo:F1}";
        }

        /// <summary>
        /// Zero counts as positive, matching the plus sign FormatGain adds.
        /// </summary>
        private string GetGainClass(double gain)
        {
            return gain >= 0 ? "ts-calculator-gain-positive" : "ts-calculator-gain-negative";
        }

        private string FormatGainRange(double startGain, double endGain)
        {
            return $"{FormatGain(startGain)} .. {FormatGain(endGain)}";
        }

        /// <summary>
        /// Null prints a fixed no-data text instead of a number.
        /// </summary>
        private string FormatOptionalGain(double? gain)
        {
            return gain.HasValue ? FormatGain(gain.Value) : "нет данных";
        }

        private string GetPlaceLabel(int place)
        {
            return $"{place} место";
        }

        /// <summary>
        /// With no view model, both sides fall back to 0, so the delta is 0.
        /// </summary>
        private double GetPlayerEloDelta()
        {
            return (viewModel?.PlayerElo ?? 0d) - (viewModel?.AverageTournamentElo ?? 0d);
        }

        /// <summary>
        /// Scans the whole list, so with non-monotone averages such as +1, -1, +0.5 the result is
        /// place 3, after the first negative place 2.
        /// </summary>
        private TournamentEloCalculatorPlaceRowViewModel? GetLastNonNegativeRow()
        {
            return viewModel?.PlaceRows.LastOrDefault(v => v.AverageGain >= 0);
        }

        /// <summary>
        /// Unlike the synthetic lookup, this prefers DateEnd over Date. It returns null unless that
        /// date falls before today's UTC date, so tournaments ending today or later get no actual
        /// result. Only this player's rating is requested, and null is returned when none matches.
        /// </summary>
        private async Task<EloRatingByTournamentDto?> LoadActualEloRatingAsync(int playerId)
        {
            var tournamentDate = TournamentSummary?.Tournament?.DateEnd ?? TournamentSummary?.Tournament?.Date;

            if (!tournamentDate.HasValue || tournamentDate.Value.Date >= DateTime.UtcNow.Date)
            {
                return null;
            }

            var result = await SelectTournamentParticipantsEloQueryHandler.Handle(
                new SelectTournamentParticipantsEloQuery(
                    TournamentId,
                    selectedEloType,
                    [playerId]),
                false);

            return result.EloRatings
                .FirstOrDefault(v => v.PlayerInfo?.PlayerId == playerId);
        }

        private TournamentEloCalculatorPlaceRowViewModel? GetFirstNegativeRow()
        {
            return viewModel?.PlaceRows.FirstOrDefault(v => v.AverageGain < 0);
        }

        /// <summary>
        /// Compares by Place number, and the two lookups rescan PlaceRows for every row passed in.
        /// </summary>
        private bool IsZeroBoundaryPlace(TournamentEloCalculatorPlaceRowViewModel placeRow)
        {
            var lastNonNegative = GetLastNonNegativeRow();
            if (lastNonNegative != null && placeRow.Place == lastNonNegative.Place)
            {
                return true;
            }

            var firstNegative = GetFirstNegativeRow();
            return firstNegative != null && placeRow.Place == firstNegative.Place;
        }
    }
}
