/*
 * Home page built as a hand-written Blazor render tree. The first render shows only the week
 * calendar, plus favourite-player statistics when CheckSubscribed() is true. After that render,
 * OnAfterRenderAsync starts LoadDeferredSectionsAsync once. It awaits the latest tournament of
 * each organisation, then starts the game-video and Elo-top loads without awaiting them, and each
 * re-renders its own section when it finishes. Separately, a "support" or "supportbot" keyword in
 * the URL fragment or query opens the subscribe or theme dialog, and the subscribeDialogOpened
 * flag keeps that to one opening per page instance.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Components.TournamentSummary;
using CalnoLix.WebUI.Components.TournamentsCalendar;
using CalnoLix.WebUI.Components.VideoArchive;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using System.Net.Http.Json;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Tracing;
using CalnoLix.Models.QueryResults;
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Pages
{
	/// <summary>
	/// Sequence numbers in the builder calls are unique across all render helpers in this class, so
	/// a new element needs a new, unused number rather than a reused one.
	/// </summary>
	[Route("/")]
	public class Home : BaseViewPage
	{
		[Inject]
		private IOutgoingTraceContextAccessor outgoingTraceContextAccessor { get; set; } = default!;

		[Inject]
		private IBrowserQueryHandler<GetEloTopQuery, List<EloRatingByTournamentDto>> EloTopQueryHandler { get; set; } = default!;

		[Inject]
		private IBrowserQueryHandler<SelectGamesQuery, SelectGamesQueryResult> SelectGamesQueryHandler { get; set; } = default!;

		/// <summary>
		/// Replaced as a whole by LoadTournaments; while it is empty the tournaments carousel is
		/// not rendered.
		/// </summary>
		public List<TournamentSummaryDto> LastTournamentsSummary { get; set; } = [];
		/// <summary>
		/// A null value means the game query for that tournament has not finished yet or found no
		/// game; loadedGameOrgs tells these two cases apart when rendering.
		/// </summary>
		public Dictionary<TournamentSummaryDto, MafiaGameDto?> LastTournamentsGames { get; set; } = [];
		public List<EloRatingByTournamentDto> EloRatings = [];
		public bool Loading = false;

		/// <summary>
		/// Upper bound passed to the rating bars as MaxValue; set only when ratings exist and stays
		/// 0 otherwise.
		/// </summary>
		protected double MaxElo { get; set; }

		/// <summary>
		/// These empty dictionaries are created once, so TopRatingComponent receives the same
		/// instances on every render.
		/// </summary>
		private readonly Dictionary<int, PremiumRatingBarVariant> emptyBorderVariants = [];
		private readonly Dictionary<int, PremiumAvatarBorderVariant> emptyAvatarBorderVariants = [];
		private readonly Dictionary<int, string> emptySocialLinks = [];
		/// <summary>
		/// Summaries whose game query has completed; a null game for a member renders the no-video
		/// card instead of a skeleton.
		/// </summary>
		private readonly HashSet<TournamentSummaryDto> loadedGameOrgs = [];

		/// <summary>
		/// Dialog mode read from the URL, waiting to be opened after a render; reset to None once
		/// OnAfterRenderAsync takes it.
		/// </summary>
		private DonateDialogOpenMode donateDialogOpenMode = DonateDialogOpenMode.None;
		/// <summary>
		/// Set as soon as a dialog is opened so that neither parameter updates nor later renders
		/// open it a second time.
		/// </summary>
		private bool subscribeDialogOpened;
		/// <summary>
		/// Guards LoadDeferredSectionsAsync so the deferred loads start only once.
		/// </summary>
		private bool deferredSectionsLoadingStarted;

		/// <summary>
		/// A new list is built on every access, so each render passes a fresh collection to
		/// TopRatingComponent.
		/// </summary>
		private List<EloRatingItem> HomeRatingItems => EloRatings.Select(r => new EloRatingItem(r, MafiaEloType.Default, null)).ToList();


		public const string PlayerEloUrlTemplate = "/eloPlayer?playerId=";
		public const string EloTopUrl = $"/eloTop";
		public const string VideoArchiveUrl = $"/videos";

		/// <summary>
		/// Added as a bare attribute to the root div and to each carousel wrapper, so styles keyed
		/// to it match elements created here.
		/// </summary>
		private const string CssScope = "b-aav1k345cy";
		/// <summary>
		/// SVG path markup passed as the icon of the no-video card.
		/// </summary>
		private const string NoVideoIcon = "<path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 6.5l-4 4V7c0-.55-.45-1-1-1H9.82L21 17.18V6.5zM3.27 2L2 3.27 4.73 6H4c-.55 0-1 .45-1 1v10c0 .55.45 1 1 1h12c.21 0 .39-.08.54-.18L19.73 21 21 19.73 3.27 2z\"/>";

		/// <summary>
		/// Absolute URL built from the app base URI; the &lt;0&gt; token is passed through
		/// unchanged to the card and video components.
		/// </summary>
		public string TournamentUrlTemplate => NavManager.BaseUri + "tournament?tournamentId=<0>";
		public string TournamentVideosUrlTemplate => NavManager.BaseUri + "videos?TournamentId=<0>";

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageTitle>(0);
			builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(2, "Главная")));
			builder.CloseComponent();

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "home-page");
			builder.AddAttribute(6, CssScope);
			builder.OpenComponent<MudGrid>(7);
			builder.AddComponentParameter(8, "Spacing", 1);
			builder.AddComponentParameter(9, "Class", "home-grid");
			builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderGridContent);
			builder.CloseComponent();
			builder.CloseElement();
		}

		/// <summary>
		/// Sections appear in a fixed order. The calendar always renders with the current user
		/// cascaded to it, and every later section renders only when its data or flag is present.
		/// </summary>
		private void RenderGridContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudItem>(11);
			builder.AddComponentParameter(12, "xs", 12);
			builder.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<CascadingValue<UserDto>>(14);
				item.AddComponentParameter(15, "Name", "CascadingCurrentUser");
				item.AddComponentParameter(16, "Value", CurrentUser);
				item.AddComponentParameter(17, "ChildContent", (RenderFragment)(calendar =>
				{
					calendar.OpenComponent<TournamentsWeekCalendarComponent>(18);
					calendar.CloseComponent();
				}));
				item.CloseComponent();
			}));
			builder.CloseComponent();

			if (LastTournamentsSummary.Any())
			{
				RenderLastTournaments(builder);
			}

			if (LastTournamentsGames.Any())
			{
				RenderLastGames(builder);
			}

			if (CheckSubscribed())
			{
				builder.OpenComponent<MudItem>(99);
				builder.AddComponentParameter(100, "xs", 12);
				builder.AddComponentParameter(101, "Class", "mt-2");
				builder.AddAttribute(102, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<FavouritePlayersStatisticsComponent>(103);
					item.AddComponentParameter(104, "CurrentUser", CurrentUser);
					item.CloseComponent();
				}));
				builder.CloseComponent();
			}

			if (EloRatings.Any())
			{
				RenderEloTop(builder);
			}

			// The spinner is shown only while the tournaments are loading, because the games and
			// Elo loads continue after Loading is cleared.
			if (Loading)
			{
				builder.OpenComponent<MudItem>(143);
				builder.AddComponentParameter(144, "xs", 12);
				builder.AddComponentParameter(145, "Class", "d-flex justify-center");
				builder.AddAttribute(146, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudProgressCircular>(147);
					item.AddComponentParameter(148, "Color", Color.Primary);
					item.AddComponentParameter(149, "Size", Size.Large);
					// Loading is always true inside this branch, so the spinner is indeterminate.
					item.AddComponentParameter(150, "Indeterminate", Loading);
					item.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}

		private void RenderLastTournaments(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudItem>(19);
			builder.AddComponentParameter(20, "xs", 12);
			builder.AddAttribute(21, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<HomeCarouselSection>(22);
				item.AddAttribute(23, "Title", (RenderFragment)(title =>
				{
					title.OpenComponent<MudText>(24);
					title.AddComponentParameter(25, "Typo", Typo.h4);
					title.AddComponentParameter(26, "Align", Align.Center);
					title.AddComponentParameter(27, "Class", "home-section-title");
					title.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(29, "Последние большие турниры:")));
					title.CloseComponent();
				}));
				item.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
				{
					foreach (var summary in LastTournamentsSummary)
					{
						// The organisation-specific card class is combined with the fixed variant
						// used on this page.
						var cardClass = CommonMafiaExtensions.GetOrganizationCardClass(summary.Tournament.Org) + " variant-3";
						content.OpenElement(31, "div");
						content.AddAttribute(32, "class", "home-carousel-item");
						content.AddAttribute(33, CssScope);
						content.OpenComponent<TournamentCardCombined>(34);
						content.AddComponentParameter(35, "Summary", summary);
						content.AddComponentParameter(36, "TournamentUrlTemplate", TournamentUrlTemplate);
						content.AddComponentParameter(37, "VideosUrlTemplate", TournamentVideosUrlTemplate);
						content.AddComponentParameter(38, "CardClass", cardClass + " home-card");
						content.CloseComponent();
						content.CloseElement();
					}
				}));
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderLastGames(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudItem>(39);
			builder.AddComponentParameter(40, "xs", 12);
			builder.AddAttribute(41, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<HomeCarouselSection>(42);
				item.AddAttribute(43, "Title", (RenderFragment)(title =>
				{
					title.OpenComponent<MudLink>(44);
					title.AddComponentParameter(45, "Href", VideoArchiveUrl);
					title.AddComponentParameter(46, "Target", "_Blank");
					title.AddAttribute(47, "ChildContent", (RenderFragment)(link =>
					{
						link.OpenComponent<MudText>(48);
						link.AddComponentParameter(49, "Typo", Typo.h4);
						link.AddComponentParameter(50, "Align", Align.Center);
						link.AddComponentParameter(51, "Class", "d-block home-section-title");
						link.AddAttribute(52, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(53, "Случайные видео с последних турниров:")));
						link.CloseComponent();
					}));
					title.CloseComponent();
				}));
				item.AddAttribute(54, "ChildContent", (RenderFragment)(content =>
				{
					// Each entry renders one of three states: the video when a game was found, a
					// no-video card once the query finished without a game, or a skeleton while
					// the query is still pending.
					foreach (var game in LastTournamentsGames)
					{
						content.OpenElement(55, "div");
						content.AddAttribute(56, "class", "home-carousel-item");
						content.AddAttribute(57, CssScope);
						if (game.Value != null)
						{
							content.OpenComponent<GameVideoComponent>(58);
							content.AddComponentParameter(59, "Game", game.Value);
							content.AddComponentParameter(60, "TournamentUrlTemplate", TournamentUrlTemplate);
							content.AddComponentParameter(61, "PlayerSize", Size.Medium);
							content.CloseComponent();
						}
						else if (loadedGameOrgs.Contains(game.Key))
						{
							RenderNoVideoCard(content, game.Key);
						}
						else
						{
							content.OpenComponent<MudSkeleton>(95);
							content.AddComponentParameter(96, "Class", "h-100");
							content.AddComponentParameter(97, "SkeletonType", SkeletonType.Rectangle);
							content.AddComponentParameter(98, "Style", "min-height: 300px; border-radius: 14px;");
							content.CloseComponent();
						}
						content.CloseElement();
					}
				}));
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderNoVideoCard(RenderTreeBuilder builder, TournamentSummaryDto summary)
		{
			// Uses the same organisation card class as the tournament cards, plus classes specific
			// to the no-video layout.
			var cardClass = CommonMafiaExtensions.GetOrganizationCardClass(summary.Tournament.Org) + " game-video-card no-video-card";
			builder.OpenComponent<MudCard>(62);
			builder.AddComponentParameter(63, "Class", cardClass);
			builder.AddAttribute(64, "ChildContent", (RenderFragment)(card =>
			{
				card.OpenComponent<MudStack>(65);
				card.AddComponentParameter(66, "Spacing", 0);
				card.AddComponentParameter(67, "AlignItems", (AlignItems?)AlignItems.Center);
				card.AddComponentParameter(68, "Justify", (Justify?)Justify.Center);
				card.AddComponentParameter(69, "Class", "no-video-content");
				card.AddAttribute(70, "ChildContent", (RenderFragment)(stack =>
				{
					var tournamentUrl = summary.Tournament.Url;
					// The logo falls back to an empty string when the tournament has no URL or the
					// helper returns null.
					var logo = (tournamentUrl == null ? null : MafiaHelpers.GetOrganizationLogo(tournamentUrl)) ?? string.Empty;

					stack.OpenComponent<MudImage>(71);
					stack.AddComponentParameter(72, "Src", logo);
					stack.AddComponentParameter(73, "Width", (int?)48);
					stack.AddComponentParameter(74, "Height", (int?)48);
					stack.AddComponentParameter(75, "Class", "rounded-lg mb-2");
					stack.CloseComponent();

					stack.OpenComponent<MudText>(77);
					stack.AddComponentParameter(78, "Typo", Typo.subtitle1);
					stack.AddComponentParameter(79, "Align", Align.Center);
					stack.AddComponentParameter(80, "Style", "font-weight: bold;");
					stack.AddAttribute(81, "ChildContent", (RenderFragment)(text => text.AddContent(82, summary.Tournament.Name)));
					stack.CloseComponent();

					stack.OpenComponent<MudIcon>(84);
					stack.AddComponentParameter(85, "Icon", NoVideoIcon);
					stack.AddComponentParameter(86, "Size", Size.Large);
					stack.AddComponentParameter(87, "Class", "mt-4 no-video-icon");
					stack.CloseComponent();

					stack.OpenComponent<MudText>(89);
					stack.AddComponentParameter(90, "Typo", Typo.body2);
					stack.AddComponentParameter(91, "Align", Align.Center);
					stack.AddComponentParameter(92, "Class", "mt-2 no-video-text");
					stack.AddAttribute(93, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(94, "Нет видео")));
					stack.CloseComponent();
				}));
				card.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Shows a linked heading and the rating list configured as a single, unpaginated page.
		/// PageSize equals the number of loaded ratings, and the social-link and border maps are
		/// empty.
		/// </summary>
		private void RenderEloTop(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudItem>(105);
			builder.AddComponentParameter(106, "xs", 12);
			builder.AddComponentParameter(107, "Class", "mt-2 d-flex justify-center");
			builder.AddAttribute(108, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudLink>(109);
				item.AddComponentParameter(110, "Href", EloTopUrl);
				item.AddComponentParameter(111, "Target", "_Blank");
				item.AddAttribute(112, "ChildContent", (RenderFragment)(link =>
				{
					link.OpenComponent<MudText>(113);
					link.AddComponentParameter(114, "Typo", Typo.h4);
					link.AddComponentParameter(115, "Align", Align.Center);
					link.AddComponentParameter(116, "Class", "d-block home-section-title");
					link.AddAttribute(117, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(118, "Глобальный Elo ТОП:")));
					link.CloseComponent();
				}));
				item.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudItem>(120);
			builder.AddComponentParameter(121, "xs", 12);
			builder.AddComponentParameter(122, "Class", "mt-2");
			builder.AddAttribute(123, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<TopRatingComponent>(124);
				item.AddComponentParameter(125, "Items", HomeRatingItems);
				item.AddComponentParameter(126, "Loading", false);
				item.AddComponentParameter(127, "CurrentPage", 1);
				item.AddComponentParameter(128, "PageSize", EloRatings.Count);
				item.AddComponentParameter(129, "TotalPagesCount", 1);
				item.AddComponentParameter(130, "TotalCountText", "");
				item.AddComponentParameter(131, "HighlightedPlayerId", (int?)null);
				item.AddComponentParameter(132, "MaxValue", MaxElo);
				item.AddComponentParameter(133, "BorderVariants", emptyBorderVariants);
				item.AddComponentParameter(134, "AvatarBorderVariants", emptyAvatarBorderVariants);
				item.AddComponentParameter(135, "Telegrams", emptySocialLinks);
				item.AddComponentParameter(136, "Twitches", emptySocialLinks);
				item.AddComponentParameter(137, "Instagrams", emptySocialLinks);
				item.AddComponentParameter(138, "YouTubes", emptySocialLinks);
				// No-op callback, because pagination is hidden and page changes can't happen here.
				item.AddComponentParameter(139, "PageChanged", EventCallback.Factory.Create<int>(this, () => Task.CompletedTask));
				item.AddComponentParameter(140, "ShowPagination", false);
				item.AddComponentParameter(141, "ShowDifference", false);
				item.AddComponentParameter(142, "ShowDifferenceDetails", false);
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// The current user is refreshed before base initialisation. When the URL already asks for
		/// a dialog, it is opened here, and subscribeDialogOpened then stops OnParametersSetAsync
		/// and OnAfterRenderAsync from opening it again.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			await InvalidateCurrentUser();
			await base.OnInitializedAsync();
			donateDialogOpenMode = ResolveDonateDialogOpenMode();
			if (donateDialogOpenMode != DonateDialogOpenMode.None)
			{
				subscribeDialogOpened = true;
				await OpenDonateDialogByMode(donateDialogOpenMode);
			}
		}

		/// <summary>
		/// Tournaments are awaited first because LoadGames iterates LastTournamentsSummary. The
		/// games and Elo loads are started without awaiting, so the finally block clears Loading
		/// right after the tournaments render. The trace scope ends when this block exits, which
		/// can be before those two loads complete.
		/// </summary>
		private async Task LoadDeferredSectionsAsync()
		{
			Loading = true;
			await InvokeAsync(StateHasChanged);

			try
			{
				var uri = await GetCurrentUriForTracing();
				using var traceScope = await outgoingTraceContextAccessor.BeginScope("Home.Init", uri, CurrentUser?.Email);

				try
				{
					await LoadTournaments();
					await InvokeAsync(StateHasChanged);
					_ = LoadHomeSectionSafelyAsync(LoadGames);
					_ = LoadHomeSectionSafelyAsync(LoadEloTop);
				}
				catch (Exception ex)
				{
					// LoadTournaments catches its own exceptions, so anything caught here comes
					// from the re-render or from starting the background loads; it is recorded on
					// the trace and rethrown.
					traceScope.MarkError(ex);
					throw;
				}
			}
			finally
			{
				Loading = false;
				await InvokeAsync(StateHasChanged);
			}
		}

		/// <summary>
		/// Any exception from the section is swallowed, and the finally block still re-renders, so
		/// whatever the section managed to set before failing is shown.
		/// </summary>
		private async Task LoadHomeSectionSafelyAsync(Func<Task> loadSection)
		{
			try
			{
				await loadSection();
			}
			catch
			{
			}
			finally
			{
				await InvokeAsync(StateHasChanged);
			}
		}

		/// <summary>
		/// A failed request keeps the previous list, which is empty on first load, and a null JSON
		/// body becomes an empty list.
		/// </summary>
		private async Task LoadTournaments()
		{
			try
			{
				var lastTournaments = await HttpClient.GetFromJsonAsync<List<TournamentSummaryDto>>("api/tournaments_select_last_for_each_org");
				LastTournamentsSummary = lastTournaments ?? new();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The first pass adds a null placeholder for every tournament so all skeletons appear
		/// together. The second pass queries each organisation in turn and re-renders after each
		/// one. Dictionary.Add throws on a key already present, and LoadHomeSectionSafelyAsync
		/// swallows that exception.
		/// </summary>
		private async Task LoadGames()
		{
			foreach (var t in LastTournamentsSummary)
			{
				LastTournamentsGames.Add(t, null);
			}
			foreach (var t in LastTournamentsSummary)
			{
				// Asks for a single game of this tournament's organisation that has a video and
				// participants, ordered by the two listed sorting fields.
				var query = new SelectGamesQuery()
				{
					Organizations = [t.Tournament.Org],
					WithVideo = true,
					WithParticipants = true,
					SortingFields = [SelectGamesQuery.SortingFieldsEnum.Tableers, SelectGamesQuery.SortingFieldsEnum.Frags],
					Count = 1,
					Offset = 0,
				};
				var gamesResult = await SelectGamesQueryHandler.Handle(query, false);
				var games = gamesResult?.Games;

				if (games != null && games.Any())
				{
					// Replaces the null placeholder with the first returned game; when nothing is
					// returned the placeholder stays null.
					LastTournamentsGames[t] = games.First();
				}

				// Marked loaded whether or not a game was found, which turns the skeleton into the
				// no-video card.
				loadedGameOrgs.Add(t);

				StateHasChanged();
			}
		}

		/// <summary>
		/// A null result becomes an empty list, which hides the Elo section.
		/// </summary>
		private async Task LoadEloTop()
		{
			var query = new GetEloTopQuery(MafiaEloType.Default, null, null, 0, 10);
			var eloRatings = await EloTopQueryHandler.Handle(query, false);
			EloRatings = eloRatings ?? [];

			if (EloRatings.Any())
			{
				// Adds 10% headroom over the highest EloAfter so the top bar is not full width;
				// for example a top value of 2000 gives MaxElo 2200.
				MaxElo = 1.1 * (double)EloRatings.Max(x => x.EloAfter);
			}
		}

		/// <summary>
		/// The dialog mode is re-read on each parameter update until a dialog has been opened, so a
		/// URL change that adds the keyword is picked up on the next render.
		/// </summary>
		protected override async Task OnParametersSetAsync()
		{
			await base.OnParametersSetAsync();

			if (subscribeDialogOpened)
			{
				return;
			}

			donateDialogOpenMode = ResolveDonateDialogOpenMode();
		}

		/// <summary>
		/// A pending dialog opens first, then the deferred loading starts, but only on the first
		/// render and only once.
		/// </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			await base.OnAfterRenderAsync(firstRender);

			if (donateDialogOpenMode != DonateDialogOpenMode.None && !subscribeDialogOpened)
			{
				subscribeDialogOpened = true;
				var donateDialogMode = donateDialogOpenMode;
				// The mode is copied and cleared before awaiting, so the pending request is
				// consumed even if the dialog call yields.
				donateDialogOpenMode = DonateDialogOpenMode.None;
				await OpenDonateDialogByMode(donateDialogMode);
			}

			if (!firstRender || deferredSectionsLoadingStarted)
			{
				return;
			}

			deferredSectionsLoadingStarted = true;
			await LoadDeferredSectionsAsync();
		}

		/// <summary>
		/// Users who aren't subscribed get the subscribe dialog whatever the mode. Subscribed users
		/// get the theme dialog, with the Telegram bot name field focused for FocusTelegramBotName.
		/// </summary>
		private async Task OpenDonateDialogByMode(DonateDialogOpenMode donateDialogMode)
		{
			if (!CheckSubscribed())
			{
				await OpenSubscribeDialog();
				return;
			}

			if (donateDialogMode == DonateDialogOpenMode.FocusTelegramBotName)
			{
				await OpenThemeDialog(focusTelegramBotNameField: true);
				return;
			}

			await OpenThemeDialog();
		}

		/// <summary>
		/// "supportbot" is checked before "support", so a URL carrying both resolves to
		/// FocusTelegramBotName.
		/// </summary>
		private DonateDialogOpenMode ResolveDonateDialogOpenMode()
		{
			var currentUri = new Uri(NavManager.Uri, UriKind.Absolute);

			if (HasActiveKeyword(currentUri, "supportbot"))
			{
				return DonateDialogOpenMode.FocusTelegramBotName;
			}

			if (HasActiveKeyword(currentUri, "support"))
			{
				return DonateDialogOpenMode.Default;
			}

			return DonateDialogOpenMode.None;
		}

		/// <summary>
		/// A fragment matches only if it equals the keyword, ignoring case, so "#SupportBot"
		/// matches and "#supportbot2" does not. In the query, a bare key or an empty value counts
		/// as active, and otherwise only "true", "1" or "yes" do. For example, "?support" is active
		/// and "?support=0" is not. Only the first value of a repeated key is checked.
		/// </summary>
		private bool HasActiveKeyword(Uri currentUri, string keyword)
		{
			if (!string.IsNullOrEmpty(currentUri.Fragment) &&
				string.Equals(currentUri.Fragment.TrimStart('#'), keyword, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			if (string.IsNullOrEmpty(currentUri.Query))
			{
				return false;
			}

			var queryParameters = QueryHelpers.ParseQuery(currentUri.Query);
			if (!queryParameters.TryGetValue(keyword, out var values))
			{
				return false;
			}

			var value = values.FirstOrDefault();
			if (string.IsNullOrWhiteSpace(value))
			{
				return true;
			}

			return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(value, "1", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase);
		}

		private enum DonateDialogOpenMode
		{
			None,
			Default,
			FocusTelegramBotName
		}
	}
}
