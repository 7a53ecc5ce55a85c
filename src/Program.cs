/*
 * Boots the Blazor WebAssembly client. Main creates the host, mounts the root components, fills
 * the container through ConfigureServices and runs. ConfigureServices registers the shared
 * HttpClient, the MudBlazor, Radzen and local-storage services and the app's own scoped services.
 * It then registers a browser-side handler for each query and command, keyed by its type and the
 * backend function name it is bound to. Query registrations come in cached forms, which all share
 * one five-minute duration, and uncached forms that take only the function name. The private
 * FantasyDecorator factory wraps the handlers of eight fantasy commands in a decorator that
 * receives the cache cleaner.
 */
using Blazored.LocalStorage;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.Commands.Telemetry;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.Models.DTOs.TierList;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.ComparePlayers;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.Models.Queries.NicknameRegistry;
using CalnoLix.Models.Queries.Pairwise;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.Queries.Quiz;
using CalnoLix.Models.Queries.TierList;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Extensions;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Services;
using CalnoLix.WebUI.Services.Decorators;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.QueryHandlers;
using CalnoLix.WebUI.Services.Tracing;
using FluentValidation;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor;
using MudBlazor.Services;
using NetcodeHub.Packages.Extensions.Clipboard;

namespace CalnoLix.WebUI;

public class Program
{
    /// <summary>
    /// Order matters here: every service must be registered before Build, because adding to
    /// builder.Services after the host is built has no effect.
    /// </summary>
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        // App renders into the page element matching the CSS selector #app. HeadOutlet is placed
        // after the existing head contents, so components can add title and meta tags there.
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // Depends only on its two arguments, not on the builder. The base address is the URL the
        // app was served from, and it becomes the HttpClient's BaseAddress.
        ConfigureServices(builder.Services, builder.HostEnvironment.BaseAddress);

        // Build fixes the container, and RunAsync then starts the app with the services registered
        // above.
        await builder.Build().RunAsync();
    }

    /// <summary>
    /// Every service the components inject, and every query and command handler with the backend
    /// function it posts to (/api/{function}).
    /// </summary>
    public static void ConfigureServices(IServiceCollection services, string baseAddress)
    {
        // Registered as scoped, but in Blazor WebAssembly a scope lasts as long as the app. So in
        // practice there is one HttpClient, and every handler that resolves it, including the rank
        // handler below, shares it and its BaseAddress.
        services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(baseAddress) });
        // Radzen's scheduler views (the calendar's year planner) inject its dialog/tooltip services.
        Radzen.ServiceCollectionExtensions.AddRadzenComponents(services);
        // Supplies MudBlazor's services, such as IDialogService and ISnackbar, which the manual
        // payment flow injects.
        services.AddMudServices();
        // Provides ILocalStorageService for the rank-caching factory below. Registration order
        // doesn't matter for that factory, because it resolves the service only when the handler
        // is first requested.
        services.AddBlazoredLocalStorage();

        // These seven services are injected by their concrete class. The block starting with
        // IClientScriptLoader maps interfaces to implementations, so components there must ask for
        // the interface.
        services.AddScoped<ClipboardService>();
        services.AddScoped<ViewportService>();
        services.AddScoped<SvgIcons>();
        services.AddScoped<SiteMaintenanceService>();
        services.AddScoped<PageTitleService>();
        services.AddScoped<LoginPromptService>();
        services.AddScoped<CosmosCacheAdminApiClient>();
        // From here each interface maps to one implementation, with one instance per scope.
        services.AddScoped<IClientScriptLoader, ClientScriptLoader>();
        services.AddScoped<ICssResolverService, CssResolverService>();
        services.AddScoped<IColorResolver, ColorResolver>();
        services.AddScoped<IClarityConsentService, ClarityConsentService>();
        services.AddScoped<ISiteConsentService, SiteConsentService>();
        services.AddScoped<IShareCardService, ShareCardService>();
        services.AddScoped<IProviderLinkingService, ProviderLinkingService>();
        services.AddScoped<IMetricHistoryDrawerService, MetricHistoryDrawerService>();
        // Within a scope, the ICacheCleaner registered here is the same instance handed to
        // RankCachingBrowserHandler and to every FantasyDecorator wrapper.
        services.AddScoped<ICacheLockService, LocalStorageCacheLockService>();
        services.AddScoped<ICacheCleaner, LocalStorageCacheCleaner>();
        services.AddScoped<IOutgoingTraceContextAccessor, OutgoingTraceContextAccessor>();

        services.AddPaymentServices();
        services.AddPaymentCommandHandlers();

        // One TimeSpan of five minutes (300 seconds) is shared by every cached registration below,
        // so changing it changes them all. The uncached registrations never receive it.
        var cacheDuration = TimeSpan.FromMinutes(5);
        // These two take a concrete handler class as the first type argument, then the query type
        // and the result type. They put the function name before the duration, the reverse of the
        // RegisterUniversal calls below.
        services.RegisterCachedQueryHandler<GetPlayerStatisticsBrowserQueryHandler, GetPlayerStatisticsFilter, PlayerStatisticsDto>(
            "players_get_statistics_by_id", cacheDuration);
        services.RegisterCachedQueryHandler<GetTournamentStatisticsForPlayerBrowserQueryHandler, GetTournamentStatisticsForPlayerQuery, GetTournamentStatisticsForPlayerQueryResult>(
            "tournament_get_statistics_for_player", cacheDuration);
        // Built by hand rather than through a helper. A SelectPlayersByRankBrowserQueryHandler on
        // the shared HttpClient is wrapped in RankCachingBrowserHandler together with local
        // storage and the cache cleaner. Only the wrapper is registered, so injecting this
        // interface yields the wrapper, and the inner handler cannot be injected on its own.
        services.AddScoped<IBrowserQueryHandler<SelectPlayersByRankQuery, PlayersByRankQueryResult>>(sp => new RankCachingBrowserHandler(
            new SelectPlayersByRankBrowserQueryHandler(sp.GetRequiredService<HttpClient>()),
            sp.GetRequiredService<ILocalStorageService>(), sp.GetRequiredService<ICacheCleaner>()));

        // Same argument order as the other RegisterUniversal calls: duration first, then the
        // function name.
        services.RegisterUniversalPendingCachedQueryHandler<CustomTopRatingQuery, CustomTopRatingQueryResult>(cacheDuration, "get_custom_top_rating");
        services.RegisterUniversalPendingCachedQueryHandler<GetIndividualPlayerFullRolesStatisticsQuery, GetIndividualPlayerFullRolesStatisticsQueryResult>(cacheDuration, "get_individual_player_full_roles_statistics");
        // Each line from here binds a query type and a result type to a backend function name. The
        // string, not the type name, picks the function, and several names don't mirror their
        // type: GetLeagueQuery goes to fantasy_get_league, and
        // SelectPlayersGroupSpecificRoleStatisticsQuery goes to
        // players_get_group_statistics_by_role_filter. Renaming a type therefore leaves its
        // function unchanged.
        services.RegisterUniversalCachedQueryHandler<ComparePlayersQuery, PlayersComparisonResultDto>(cacheDuration, "compare_players");
        // Lines without cacheDuration, such as this one and the wallet, games, favourites and
        // tier-list lookups, use the uncached form and take only the function name.
        services.RegisterUniversalQueryHandler<GetAccountLinkStatusQuery, GetAccountLinkStatusQueryResult>("get_account_link_status");
        // The result type must fit what the function returns; the count and rank queries, like
        // this one, are read as a bare int.
        services.RegisterUniversalCachedQueryHandler<GetEloTopCountQuery, int>(cacheDuration, "get_elo_top_count");
        services.RegisterUniversalCachedQueryHandler<GetEloTopQuery, List<EloRatingByTournamentDto>>(cacheDuration, "get_elo_top");
        // GetFavouritePlayerStatisticsQuery and SelectFavoritePlayersQuery spell "favourite"
        // differently and are separate types; use each name exactly as written.
        services.RegisterUniversalQueryHandler<GetFavouritePlayerStatisticsQuery, FavouritePlayerStatisticsDto>("get_favourite_player_statistics");
        services.RegisterUniversalCachedQueryHandler<GetGlobalStatisticsQuery, GetGlobalStatisticsQueryResult>(cacheDuration, "get_global_statistics");
        services.RegisterUniversalCachedQueryHandler<GetLeagueQuery, FantasyLeagueDto>(cacheDuration, "fantasy_get_league");
        services.RegisterUniversalQueryHandler<GetPairwisePollDetailsQuery, PairwisePollDetailsDto>("get_pairwise_poll_details");
        services.RegisterUniversalQueryHandler<GetPlayerCustomizationQuery, List<GetPlayerCustomizationQueryResult>>("get_player_customization");
        services.RegisterUniversalCachedQueryHandler<GetPlayerEloHistoryQuery, List<EloRatingByTournamentDto>>(cacheDuration, "get_player_elo_history");
        services.RegisterUniversalCachedQueryHandler<GetPlayerEloRegionQuery, GetPlayerEloRegionQueryResult>(cacheDuration, "get_player_elo_region");
        services.RegisterUniversalCachedQueryHandler<GetPlayerInfoByIdQuery, MafiaPlayerInfoDto>(cacheDuration, "get_player_info_by_id");
        services.RegisterUniversalCachedQueryHandler<GetPlayerMainEloRatingsQuery, GetPlayerMainEloRatingsQueryResult>(cacheDuration, "get_player_main_elo_ratings");
        services.RegisterUniversalCachedQueryHandler<GetPlayerPairsOverviewQuery, SelectPlayerPairsOverviewQueryResult>(cacheDuration, "get_player_pairs_overview");
        services.RegisterUniversalCachedQueryHandler<GetPlayerRankInEloQuery, int>(cacheDuration, "get_player_rank_in_elo");
        services.RegisterUniversalCachedQueryHandler<GetPoolPreviewQuery, PoolPreviewDto>(cacheDuration, "get_pool_preview");
        services.RegisterUniversalQueryHandler<GetTierListDetailsQuery, TierListDetailsDto>("get_tier_list_details");
        services.RegisterUniversalCachedQueryHandler<GetTournamentPreviewAnalyticsQuery, GetTournamentPreviewAnalyticsQueryResult>(cacheDuration, "get_tournament_preview_analytics");
        services.RegisterUniversalCachedQueryHandler<GetTournamentSummaryQuery, GetTournamentSummaryQueryResult>(cacheDuration, "get_tournament_summary");
        services.RegisterUniversalQueryHandler<GetUserCreditWalletQuery, UserCreditWalletDto>("get_user_credit_wallet");
        services.RegisterUniversalCachedQueryHandler<MemorialDataQuery, List<MemorialDataQueryResult>>(cacheDuration, "memorial_data");
        services.RegisterUniversalCachedQueryHandler<SearchLeagueTeamByNameQuery, SearchLeagueTeamByNameQueryResult>(cacheDuration, "fantasy_search_league_team_by_name");
        services.RegisterUniversalCachedQueryHandler<SearchPlayersByNameQuery, List<MafiaPlayerInfoDto>>(cacheDuration, "search_players_by_name");
        // Result types are exact generic arguments. List<MafiaTournamentDto> and any other
        // collection type would count as different registrations, so a consumer must request the
        // same List result.
        services.RegisterUniversalCachedQueryHandler<SelectActualWeekTournamentsQuery, List<MafiaTournamentDto>>(cacheDuration, "select_actual_week_tournaments");
        services.RegisterUniversalQueryHandler<SelectAllGeneralStatisticsReportsQuery, SelectAllGeneralStatisticsReportsQueryResult>("select_all_general_statistics_reports");
        services.RegisterUniversalCachedQueryHandler<SelectCityTournamentsCountQuery, int>(cacheDuration, "select_city_tournaments_count");
        services.RegisterUniversalCachedQueryHandler<SelectCityTournamentsQuery, List<MafiaTournamentDto>>(cacheDuration, "select_city_tournaments");
        services.RegisterUniversalQueryHandler<SelectCustomTopRatingsQuery, SelectCustomTopRatingsQueryResult>("select_custom_top_ratings");
        services.RegisterUniversalCachedQueryHandler<SelectEloBucketsQuery, SelectEloBucketsQueryResult>(cacheDuration, "select_elo_buckets");
        services.RegisterUniversalQueryHandler<SelectFantasyLeaguesQuery, List<FantasyLeagueDto>>("select_fantasy_leagues");
        services.RegisterUniversalQueryHandler<SelectFavoritePlayersQuery, SelectFavoritePlayersQueryResult>("select_favorite_players");
        services.RegisterUniversalQueryHandler<SelectGamesQuery, SelectGamesQueryResult>("select_games");
        services.RegisterUniversalQueryHandler<SelectIgnoreTournamentPlacesQuery, SelectIgnoreTournamentPlacesQueryResult>("select_ignore_tournament_places");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueApprovedAdvisorsQuery, List<FantasyLeagueAdvisorDto>>(cacheDuration, "select_league_approved_advisors");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueApprovedArtifactsQuery, List<FantasyLeagueArtifactDto>>(cacheDuration, "select_league_approved_artifacts");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueApprovedPlayersQuery, List<FantasyLeagueApprovedPlayerDto>>(cacheDuration, "select_league_approved_players");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueLogRecordsQuery, List<FantasyLeagueLogRecordDto>>(cacheDuration, "select_league_log_records");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueTeamsCountQuery, int>(cacheDuration, "select_league_teams_count");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueTeamsQuery, List<FantasyLeagueUserTeamDto>>(cacheDuration, "fantasy_select_league_teams");
        services.RegisterUniversalCachedQueryHandler<SelectLeagueUserTeamQuery, FantasyLeagueUserTeamDto>(cacheDuration, "fantasy_select_league_user_team");
        services.RegisterUniversalQueryHandler<SelectNicknameRegistryIssuesQuery, NicknameRegistryIssuesQueryResult>("select_nickname_registry_issues");
        services.RegisterUniversalCachedQueryHandler<SelectPlayerAchievementsQuery, PlayerAchievementsQueryResult>(cacheDuration, "select_player_achievements");
        services.RegisterUniversalCachedQueryHandler<SelectPlayerInfosByIdsQuery, SelectPlayerInfosByIdsQueryResult>(cacheDuration, "select_player_infos_by_ids");
        services.RegisterUniversalCachedQueryHandler<SelectPlayerPairStatisticsQuery, SelectPlayerPairStatisticsQueryResult>(cacheDuration, "select_player_pair_statistics");
        services.RegisterUniversalCachedQueryHandler<SelectPlayersGroupSpecificRoleStatisticsQuery, SelectPlayersGroupSpecificRoleStatisticsQueryResult>(cacheDuration, "players_get_group_statistics_by_role_filter");
        services.RegisterUniversalCachedQueryHandler<SelectTournamentAchievementsQuery, SelectTournamentAchievementsQueryResult>(cacheDuration, "select_tournament_achievements");
        services.RegisterUniversalCachedQueryHandler<SelectTournamentCityAggregatesQuery, SelectTournamentCityAggregatesQueryResult>(cacheDuration, "select_tournament_city_aggregates");
        services.RegisterUniversalCachedQueryHandler<SelectTournamentParticipantsEloQuery, SelectTournamentParticipantsEloQueryResult>(cacheDuration, "select_tournament_participants_elo");
        services.RegisterUniversalQueryHandler<SupportUsOpenQuery, int>("support_us_open");
        services.RegisterUniversalCachedQueryHandler<TournamentGetClosedTableQuery, TournamentGetClosedTableQueryResult>(cacheDuration, "tournament_get_closed_table");
        services.RegisterUniversalCachedQueryHandler<TournamentGetFutureGamesQuery, TournamentGetFutureGamesQueryResult>(cacheDuration, "tournament_get_future_games");
        services.RegisterUniversalCachedQueryHandler<TournamentGetParticipantsQuery, TournamentGetParticipantsQueryResult>(cacheDuration, "tournament_get_participants");
        // Commands start here. Each one uses the validated form with InlineValidator of that
        // command as its validator type, and none takes a cache duration. The result type is how
        // the response is read: UserDto for the sign-in, merge and unlink commands, int for the
        // creates and upserts, and bool for several edits and deletes.
        services.RegisterUniversalValidatedCommandHandler<AccountConfirmMergeCommand, UserDto, InlineValidator<AccountConfirmMergeCommand>>("account_confirm_merge");
        services.RegisterUniversalValidatedCommandHandler<AccountLinkProviderCommand, ProviderLinkResultDto, InlineValidator<AccountLinkProviderCommand>>("account_link_provider");
        services.RegisterUniversalValidatedCommandHandler<AccountUnlinkProviderCommand, UserDto, InlineValidator<AccountUnlinkProviderCommand>>("account_unlink_provider");
        services.RegisterUniversalValidatedCommandHandler<AddFavoritePlayerCommand, int, InlineValidator<AddFavoritePlayerCommand>>("add_favorite_player");
        services.RegisterUniversalValidatedCommandHandler<CreateIgnoreTournamentPlaceCommand, int, InlineValidator<CreateIgnoreTournamentPlaceCommand>>("create_ignore_tournament_place");
        services.RegisterUniversalValidatedCommandHandler<CreateNicknameRegistryIssueCommand, int, InlineValidator<CreateNicknameRegistryIssueCommand>>("create_nickname_registry_issue");
        services.RegisterUniversalValidatedCommandHandler<DeleteCustomTopRatingCacheCommand, bool, InlineValidator<DeleteCustomTopRatingCacheCommand>>("delete_custom_top_rating_cache");
        // The optional trailing argument is a factory that wraps the built handler. Only the eight
        // fantasy commands pass FantasyDecorator, so a new command gets that wrapper only if its
        // registration passes this argument too.
        services.RegisterUniversalValidatedCommandHandler<DeleteFantasyLeagueCommand, bool, InlineValidator<DeleteFantasyLeagueCommand>>("delete_fantasy_league", FantasyDecorator<DeleteFantasyLeagueCommand, bool>);
        services.RegisterUniversalValidatedCommandHandler<DeleteFantasyLeagueUserCommand, bool, InlineValidator<DeleteFantasyLeagueUserCommand>>("delete_fantasy_league_user", FantasyDecorator<DeleteFantasyLeagueUserCommand, bool>);
        services.RegisterUniversalValidatedCommandHandler<DeleteIgnoreTournamentPlaceCommand, int, InlineValidator<DeleteIgnoreTournamentPlaceCommand>>("delete_ignore_tournament_place");
        services.RegisterUniversalValidatedCommandHandler<DeleteNicknameRegistryIssueCommand, int, InlineValidator<DeleteNicknameRegistryIssueCommand>>("delete_nickname_registry_issue");
        services.RegisterUniversalValidatedCommandHandler<EditCustomTopRatingCommand, bool, InlineValidator<EditCustomTopRatingCommand>>("edit_custom_top_rating");
        services.RegisterUniversalValidatedCommandHandler<EditFantasyLeagueMetadataCommand, bool, InlineValidator<EditFantasyLeagueMetadataCommand>>("edit_fantasy_league_metadata", FantasyDecorator<EditFantasyLeagueMetadataCommand, bool>);
        services.RegisterUniversalValidatedCommandHandler<FantasyAddAdvisorToTeamCommand, int, InlineValidator<FantasyAddAdvisorToTeamCommand>>("fantasy_add_advisor_to_team", FantasyDecorator<FantasyAddAdvisorToTeamCommand, int>);
        services.RegisterUniversalValidatedCommandHandler<FantasyAddArtifactToTeamMemberCommand, int, InlineValidator<FantasyAddArtifactToTeamMemberCommand>>("fantasy_add_artifact_to_team_member", FantasyDecorator<FantasyAddArtifactToTeamMemberCommand, int>);
        services.RegisterUniversalValidatedCommandHandler<FantasyAddPlayerToTeamCommand, int, InlineValidator<FantasyAddPlayerToTeamCommand>>("fantasy_add_player_to_team", FantasyDecorator<FantasyAddPlayerToTeamCommand, int>);
        services.RegisterUniversalValidatedCommandHandler<FantasyRegisterUserAndTeamCommand, int, InlineValidator<FantasyRegisterUserAndTeamCommand>>("fantasy_register_user_and_team", FantasyDecorator<FantasyRegisterUserAndTeamCommand, int>);
        services.RegisterUniversalValidatedCommandHandler<GenerateShareImageCommand, ShareImageDto, InlineValidator<GenerateShareImageCommand>>("generate_share_image");
        services.RegisterUniversalValidatedCommandHandler<GoogleSignInCommand, UserDto, InlineValidator<GoogleSignInCommand>>("google_sign_in");
        services.RegisterUniversalValidatedCommandHandler<LogReportOpenCommand, int, InlineValidator<LogReportOpenCommand>>("log_report_open");
        services.RegisterUniversalValidatedCommandHandler<PrepareFantasyLeagueCommand, int, InlineValidator<PrepareFantasyLeagueCommand>>("prepare_fantasy_league", FantasyDecorator<PrepareFantasyLeagueCommand, int>);
        services.RegisterUniversalValidatedCommandHandler<ResolveNicknameRegistryIssueCommand, int, InlineValidator<ResolveNicknameRegistryIssueCommand>>("resolve_nickname_registry_issue");
        services.RegisterUniversalValidatedCommandHandler<SaveTierListPlacementsCommand, bool, InlineValidator<SaveTierListPlacementsCommand>>("save_tier_list_placements");
        services.RegisterUniversalValidatedCommandHandler<SetMainPlayerInfoCommand, int, InlineValidator<SetMainPlayerInfoCommand>>("set_main_player_info");
        services.RegisterUniversalValidatedCommandHandler<SetPlayerForCurrentUserCommand, int, InlineValidator<SetPlayerForCurrentUserCommand>>("set_player_for_current_user");
        services.RegisterUniversalValidatedCommandHandler<SuggestQuizQuestionCommand, int, InlineValidator<SuggestQuizQuestionCommand>>("suggest_quiz_question");
        services.RegisterUniversalValidatedCommandHandler<TelegramOAuthExchangeCommand, TelegramOAuthExchangeResultDto, InlineValidator<TelegramOAuthExchangeCommand>>("telegram_o_auth_exchange");
        services.RegisterUniversalValidatedCommandHandler<TelegramSignInCommand, UserDto, InlineValidator<TelegramSignInCommand>>("telegram_sign_in");
        services.RegisterUniversalValidatedCommandHandler<UpsertPairwisePollCommand, int, InlineValidator<UpsertPairwisePollCommand>>("upsert_pairwise_poll");
        services.RegisterUniversalValidatedCommandHandler<UpsertQuizLeagueCommand, int, InlineValidator<UpsertQuizLeagueCommand>>("upsert_quiz_league");
        services.RegisterUniversalValidatedCommandHandler<UpsertQuizQuestionCommand, int, InlineValidator<UpsertQuizQuestionCommand>>("upsert_quiz_question");
        services.RegisterUniversalValidatedCommandHandler<UpsertTierListCommand, int, InlineValidator<UpsertTierListCommand>>("upsert_tier_list");
    }

    /// <summary>
    /// Has the shape the decorator argument expects: it takes the service provider and the inner
    /// handler and returns a FantasyTeamsCacheInvalidatingHandlerDecorator around that handler.
    /// ICacheCleaner is resolved from the same provider when the handler is built, and the ICommand
    /// constraint limits this factory to command types.
    /// </summary>
    private static IBrowserCommandHandler<TCommand, TResult> FantasyDecorator<TCommand, TResult>(
        IServiceProvider serviceProvider, IBrowserCommandHandler<TCommand, TResult> handler) where TCommand : ICommand =>
        new FantasyTeamsCacheInvalidatingHandlerDecorator<TCommand, TResult>(handler, serviceProvider.GetRequiredService<ICacheCleaner>());
}
