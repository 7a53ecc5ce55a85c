/*
 * Loads a player's tournament achievements and renders them as a wrapping row of tiles, followed
 * by a badged menu that switches between all achievements and those from large tournaments only.
 * OnParametersSetAsync sends a query built from the current parameters through the injected
 * handler and keeps the raw list in allAchievements. FilterAchievements then turns that list into
 * the displayed Achievements, one tile per metric. The LargeTournamentsOnly setter, which the menu
 * items call, reruns that filter on the stored list without querying again. The large-tournament
 * filter is active by default.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo
{
    public class AchievementsComponent : ComponentBase
    {
        /// <summary>
        /// Inline SVG path markup handed to MudMenu as its Icon parameter.
        /// </summary>
        private const string MenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

        [Inject]
        IBrowserQueryHandler<SelectPlayerAchievementsQuery, PlayerAchievementsQueryResult> PlayerAchievementsQueryHandler { get; set; } = default!;
        [Parameter]
        [EditorRequired]
        public required int PlayerId { get; set; }
        [Parameter]
        public DateTime? DateFrom { get; set; }
        [Parameter]
        public DateTime? DateTo { get; set; }
        [Parameter]
        public MafiaOrganizations[] MafiaOrganizations { get; set; } = [.. ConstantSQLs.AllOrganizationsList];
        [Parameter]
        public bool? Online { get; set; }
        /// <summary>
        /// Display-ready tiles built by FilterAchievements. This stays null until a query returns a
        /// result, and until then only the menu renders.
        /// </summary>
        private List<Achievement>? Achievements
        {
            get; set;
        }
        /// <summary>
        /// The unfiltered query result, kept so that switching modes can regroup the data without
        /// running the query again.
        /// </summary>
        private List<TournamentAchievementDto>? allAchievements;
        private bool ShowAllAchievements { get; set; }
        /// <summary>
        /// Inverse view of ShowAllAchievements. Because that flag starts false, the
        /// large-tournament filter is on by default. Setting this property also refilters at once,
        /// so the menu callbacks only need to assign it.
        /// </summary>
        private bool LargeTournamentsOnly
        {
            get => !ShowAllAchievements;
            set
            {
                ShowAllAchievements = !value;
                FilterAchievements(value);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "Wrap", (Wrap?)Wrap.Wrap);
            builder.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexStart);
            builder.AddComponentParameter(4, "AlignItems", (AlignItems?)AlignItems.End);
            builder.AddComponentParameter(5, "Spacing", 2);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                if (Achievements != null && Achievements.Any())
                {
                    foreach (var achievement in Achievements)
                    {
                        stackBuilder.OpenComponent<AchievementComponent>(7);
                        stackBuilder.AddComponentParameter(8, "Achievement", achievement);
                        stackBuilder.CloseComponent();
                    }
                }

                stackBuilder.OpenComponent<MudBadge>(9);
                stackBuilder.AddComponentParameter(10, "Origin", Origin.TopRight);
                // The badge text shows the active mode: "30+" when filtering and "Все" otherwise.
                stackBuilder.AddComponentParameter(11, "Content", (object)(LargeTournamentsOnly ? "30+" : "Все"));
                stackBuilder.AddComponentParameter(12, "Overlap", true);
                stackBuilder.AddComponentParameter(13, "BadgeClass", "mud-badge-custom-default mb-n2 ml-n2");
                stackBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(badgeBuilder =>
                {
                    badgeBuilder.OpenComponent<MudMenu>(15);
                    badgeBuilder.AddComponentParameter(16, "Icon", MenuIcon);
                    badgeBuilder.AddComponentParameter(17, "Size", Size.Medium);
                    badgeBuilder.AddComponentParameter(18, "Color", Color.Secondary);
                    badgeBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(menuBuilder =>
                    {
                        // Only one item is shown, and it offers whichever mode is not active. The
                        // return keeps the second item from also rendering.
                        if (LargeTournamentsOnly)
                        {
                            menuBuilder.OpenComponent<MudMenuItem>(20);
                            // The callback is bound to this component, so Blazor rerenders it
                            // after the setter has refiltered.
                            menuBuilder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LargeTournamentsOnly = false));
                            menuBuilder.AddComponentParameter(22, "Label", "Показать все достижения");
                            menuBuilder.CloseComponent();
                            return;
                        }

                        menuBuilder.OpenComponent<MudMenuItem>(23);
                        menuBuilder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LargeTournamentsOnly = true));
                        menuBuilder.AddComponentParameter(25, "Label", "Показать только достижения на турнирах с 30+ участниками");
                        menuBuilder.CloseComponent();
                    }));
                    badgeBuilder.CloseComponent();
                }));
                stackBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // The query is built whenever parameters are set, so changes to PlayerId, dates,
            // organizations or Online reload the data.
            var query = new SelectPlayerAchievementsQuery(PlayerId, MafiaOrganizations, DateFrom, DateTo, Online);

            var achievementsQueryResult = await PlayerAchievementsQueryHandler.Handle(query);

            // A null result leaves the previously loaded achievements on screen rather than
            // clearing them.
            if (achievementsQueryResult is not null)
            {
                allAchievements = achievementsQueryResult.Achievements;
                // Reapplies the current mode so that freshly loaded data keeps the user's chosen
                // filter.
                FilterAchievements(LargeTournamentsOnly);
            }
        }

        private void FilterAchievements(bool onlyLargeTournaments)
        {
            // The flag is synced here too, so it stays consistent when this method is called
            // directly from OnParametersSetAsync.
            ShowAllAchievements = !onlyLargeTournaments;

            // Before any data has arrived, only the mode flag changes and Achievements stays as it
            // was.
            if (allAchievements == null)
                return;

            var dialogHint = onlyLargeTournaments
                ? "Турниры с 30+ участниками либо финалы статусных серийников"
                : "Все турниры, серии и мини-турниры.";

            var filteredAchievements = onlyLargeTournaments
                ? [.. allAchievements.Where(a => LargeTournamentRules.IsLargeTournament(a))]
                : allAchievements;

            // Produces one tile per metric, ordered by GetDisplayPriority. Content is the group
            // size, so three achievements sharing a metric become a single tile reading "3". Only
            // the IWanaFinalist tile in large-tournament mode gets a custom DisplayName; every
            // other tile gets null. Descriptions skips entries for which GetAchievementDescription
            // returns null.
            Achievements = [.. filteredAchievements
                .GroupBy(v => v.Metric)
                .OrderBy(v => AchievementHelpers.GetDisplayPriority(v.Key))
                .Select(a => new Achievement
                {
                    DisplayName = onlyLargeTournaments && a.Key == TournamentAchievementMetric.IWanaFinalist
                    ? "Финалист / ТОП 10 (актуально для турниров на 30+ участников)"
                    : null,
                    DialogHint = dialogHint,
                    Icon = AchievementHelpers.GetAchievementIcon(a.Key),
                    Content = a.Count().ToString(),
                    Size = AchievementHelpers.GetAchievementSize(a.Key),
                    Relative = AchievementHelpers.GetAchievementRelative(a.Key),
                    Descriptions = [.. a.Select(v => AchievementHelpers.GetAchievementDescription(v)).Where(v => v is not null).Cast<AchievementDescription>()],
                })];
        }
    }
}
