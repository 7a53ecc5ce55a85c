/*
 * Blazor base component for a games search page that keeps up to three per-player filters, feeds
 * them into the games query and drives a server-side MudDataGrid. Users build one filter at a time
 * from the selection fields (player, roles, slots, first blood, win and additional points), and
 * AddFilter turns them into a PlayerFilterDto and clears the fields. Each filter change and each
 * grid load write the state into the URL through the URL parameter initializer, which also
 * restores it once during initialization. The grid only starts querying after that restore
 * completes, gated by isInitialized.
 */
using System.Linq.Expressions;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Games
{
    public class BaseGamesComponent : BaseSearchGamesComponent
    {
        /// <summary>
        /// Holds the label of the selected additional-points mode; it always goes through the
        /// property setter, which keeps the enum and range fields in step.
        /// </summary>
        private string addPointsFilterIsGreaterString = "Любой доп";
        protected IEnumerable<MafiaRolesEnum> SelectedRoles = new HashSet<MafiaRolesEnum>();

        protected IEnumerable<int> SelectedSlots = new HashSet<int>();
        private bool isInitialized = false;

        protected bool? FirstBlood;
        protected bool AddPointsDisabled = true;
        /// <summary>
        /// The min and max pair sets the allowed input range; the setter narrows it to zero or
        /// above for "Доп&gt;=" and to zero or below for "Минус&lt;".
        /// </summary>
        protected decimal AddPointsMax = decimal.MaxValue;
        protected decimal AddPointsMin = decimal.MinValue;
        protected bool? Win;
        protected AddPointsFilterEnum? AddPointsFilterIsGreater;
        protected decimal AddPointsFilter;
        protected MudDataGrid<MafiaGameDto> DataGrid = default!;

        public MafiaPlayerInfoDto? SearchPlayerInfo { get; set; }

        public List<PlayerFilterDto> Filters { get; set; } = new List<PlayerFilterDto>();

        protected Func<MafiaRolesEnum, string?> Converter = PlayerFilterDto.RoleToString;

        /// <summary>
        /// Maps the chosen label to the filter mode. "Доп&gt;=" and "Минус&lt;" enable the value
        /// input and reset it to 0. "ВысокийДоп" leaves the input disabled and keeps the previous
        /// range and value. Any other text, including "Любой доп", clears the mode.
        /// </summary>
        protected string AddPointsFilterIsGreaterString
        {
            get => addPointsFilterIsGreaterString;
            set
            {
                addPointsFilterIsGreaterString = value;
                switch (value)
                {
                    case "Доп>=":
                        AddPointsFilterIsGreater = AddPointsFilterEnum.IsGreater;
                        AddPointsDisabled = false;
                        AddPointsMax = decimal.MaxValue;
                        AddPointsMin = 0.0M;
                        AddPointsFilter = 0.0M;
                        break;
                    case "Минус<":
                        AddPointsFilterIsGreater = AddPointsFilterEnum.IsLess;
                        AddPointsDisabled = false;
                        AddPointsMax = 0.0M;
                        AddPointsMin = decimal.MinValue;
                        AddPointsFilter = 0.0M;
                        break;
                    case "ВысокийДоп":
                        AddPointsFilterIsGreater = AddPointsFilterEnum.IsHigh;
                        AddPointsDisabled = true;
                        break;
                    default:
                        AddPointsFilterIsGreater = null;
                        AddPointsDisabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Removes every filter whose player id equals the chip's Tag, cast to a nullable int, then
        /// marks the filter as changed and pushes the new state into the URL.
        /// </summary>
        public void Closed(MudChip<string> chip)
        {
            Filters.RemoveAll(v => v.PlayerInfo.PlayerId == (int?)chip.Tag);
            FilterChanged = true;
            RefreshUrlContent();
        }

        protected void AddFilter()
        {
            if (SearchPlayerInfo == null)
            {
                SearchPlayerInfo = MafiaPlayerInfoDto.AnyPlayerDto;
            }

            // Any earlier filter for the same player is removed before the limit check. For
            // example, with three filters and one of those players re-added, the count drops to 2
            // and the replacement still fits.
            if (Filters.Any(v => v.PlayerInfo.PlayerId == SearchPlayerInfo.PlayerId))
            {
                Filters.RemoveAll(v => v.PlayerInfo.PlayerId == SearchPlayerInfo.PlayerId);
            }

            if (Filters.Count >= 3)
            {
                Snackbar.Add("Сори, нельзя добавить больше трёх игроков в фильтр", Severity.Error);
                return;
            }

            // When no roles are picked, the filter matches all roles instead of none.
            if (SelectedRoles.Any())
            {
                Filters.Add(new PlayerFilterDto
                {
                    Roles = SelectedRoles.ToArray(),
                    Slots = SelectedSlots.ToArray(),
                    PlayerInfo = SearchPlayerInfo,
                    FirstBloodFilter = FirstBlood,
                    AddPointsFilterIsGreater = AddPointsFilterIsGreater,
                    AddPointsFilter = AddPointsFilter,
                    WinFilter = Win
                });
            }
            else
            {
                Filters.Add(new PlayerFilterDto
                {
                    Roles = ConstantSQLs.AllRolesList.ToArray(),
                    Slots = SelectedSlots.ToArray(),
                    PlayerInfo = SearchPlayerInfo,
                    FirstBloodFilter = FirstBlood,
                    AddPointsFilterIsGreater = AddPointsFilterIsGreater,
                    AddPointsFilter = AddPointsFilter,
                    WinFilter = Win
                });
            }

            SearchPlayerInfo = null;
            FirstBlood = null;
            Win = null;
            // The property setter runs here, so the mode also returns to null and the input is
            // disabled again.
            AddPointsFilterIsGreaterString = "Любой доп";
            AddPointsFilter = 0.0M;
            SelectedRoles = new HashSet<MafiaRolesEnum>();
            SelectedSlots = new HashSet<int>();

            FilterChanged = true;
            RefreshUrlContent();
        }

        protected async Task SearchFieldOnEnterExecute(KeyboardEventArgs args)
        {
            if (args.Key == "Enter")
            {
                await SearchPlayerGamesExecute();
            }
        }

        /// <summary>
        /// The page is reset to the first page before reloading, so a new search never stays on a
        /// page number from the previous result.
        /// </summary>
        protected async Task SearchPlayerGamesExecute()
        {
            DataGrid.CurrentPage = 0;
            await DataGrid.ReloadServerData();
        }

        /// <summary>
        /// Chooses the text colour by role and adds bold, larger text when the player's side won.
        /// For example, a Don in a MafiaWin game gets "color:goldenrod;font-weight:bold;font-size:
        /// 1.1em".
        /// </summary>
        public static Func<MafiaPlayerInGameDto, MafiaGameDto, string?> RoleCellStyleFunc =>
            (p, g) =>
            {
                string? style = "";
                if (p.Role == MafiaRolesEnum.Sheriff)
                {
                    style += "color:blue";
                }

                if (p.Role == MafiaRolesEnum.Civilian)
                {
                    style += "color:black";
                }

                if (p.Role == MafiaRolesEnum.Don)
                {
                    style += "color:goldenrod";
                }
                else if (p.Role == MafiaRolesEnum.Mafioso)
                {
                    style += "color:red";
                }

                if ((g.GameResult == MafiaGameResult.CivilWin &&
                     (p.Role == MafiaRolesEnum.Sheriff || p.Role == MafiaRolesEnum.Civilian))
                    ||
                    (g.GameResult == MafiaGameResult.MafiaWin &&
                     (p.Role == MafiaRolesEnum.Mafioso || p.Role == MafiaRolesEnum.Don)))
                {
                    style += ";font-weight:bold;font-size: 1.1em";
                }

                return style;
            };

        /// <summary>
        /// Filled chip when the player has an LX value, outlined otherwise; LxColorFunc pairs with
        /// this as Secondary versus Transparent.
        /// </summary>
        public static Func<MafiaPlayerInGameDto, Variant> LxVariantFunc
        {
            get
            {
                return p =>
                {
                    if (p.LX != null)
                    {
                        return Variant.Filled;
                    }

                    return Variant.Outlined;
                };
            }
        }

        public static Func<MafiaPlayerInGameDto, Color> LxColorFunc
        {
            get
            {
                return p =>
                {
                    if (p.LX != null)
                    {
                        return Color.Secondary;
                    }

                    return Color.Transparent;
                };
            }
        }

        /// <summary>
        /// Loads a stored filter back into the editing fields.
        /// </summary>
        protected void FillFilterValues(PlayerFilterDto filter)
        {
            SearchPlayerInfo = filter.PlayerInfo;
            SelectedRoles = filter.Roles;
            SelectedSlots = filter.Slots;
            FirstBlood = filter.FirstBloodFilter;
            Win = filter.WinFilter;
            // The points value is assigned after this line because the setter resets it to 0 for
            // the "Доп>=" and "Минус<" modes.
            AddPointsFilterIsGreaterString = filter.AddPointsFilterIsGreater switch
            {
                AddPointsFilterEnum.IsGreater => "Доп>=",
                AddPointsFilterEnum.IsLess => "Минус<",
                AddPointsFilterEnum.IsHigh => "ВысокийДоп",
                _ => "Любой доп"
            };
            AddPointsFilter = filter.AddPointsFilter;
        }

        /// <summary>
        /// The order matters: URL parameters are read only after the auth headers are awaited.
        /// isInitialized is set before the grid reload, so ServerData performs a real query and not
        /// its empty early return.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await WaitForAuthHeadersAsync();
            await urlParametersInitializer.InitUrlParams(this, NavManager.Uri);
            isInitialized = true;
            if (DataGrid != null)
            {
                await DataGrid.ReloadServerData();
            }
        }

        /// <summary>
        /// Returns black for CivilWin, red for MafiaWin and an empty style for any other result.
        /// </summary>
        public static Func<MafiaGameDto, string?> GameResultCellStyleFunc =>
            x =>
            {
                var res = "";
                if (x.GameResult == MafiaGameResult.CivilWin)
                {
                    res += "color:black";
                }

                if (x.GameResult == MafiaGameResult.MafiaWin)
                {
                    res += "color:red";
                }

                return res;
            };

        /// <summary>
        /// With no filters but a player selected, that selection becomes the filter implicitly.
        /// With no player at all the check fails, and the warning is shown only if an identical
        /// message is not already on screen.
        /// </summary>
        protected override bool ValidateFilters()
        {
            if (!Filters.Any())
            {
                if (SearchPlayerInfo != null)
                {
                    AddFilter();
                }
                else
                {
                    var msg = "Не выбран ни один игрок. Добавьте в фильтр одного игрока.";
                    if (Snackbar.ShownSnackbars.All(v => v.Message != msg))
                    {
                        Snackbar.Add(msg,
                            Severity.Warning);
                    }

                    return false;
                }
            }

            return true;
        }

        protected override string PageName => "games";

        /// <summary>
        /// Adds the current per-player filters, copied into an array, to the query that the base
        /// class builds for the page.
        /// </summary>
        protected override SelectGamesQuery BuildDtoFilter(int skip, int take)
        {
            var res = base.BuildDtoFilter(skip, take);
            res.PlayersFilter = Filters.ToArray();
            return res;
        }

        private readonly GamesUrlParametersInitializer urlParametersInitializer = new();
        protected int RowsPerPage = 20;

        /// <summary>
        /// Returns an empty page until initialization has restored the URL parameters, so grid
        /// loads that come earlier do not search with default state.
        /// </summary>
        protected async Task<GridData<MafiaGameDto>> ServerData(GridState<MafiaGameDto> arg)
        {
            if (!isInitialized)
            {
                return new GridData<MafiaGameDto> { Items = new List<MafiaGameDto>(), TotalItems = 0 };
            }

            RefreshUrlContent();
            // The skip count is page index times page size; for example, page 2 with 20 rows skips
            // 40 games.
            var (gamesList, totalElements, pageChanged) = await SearchGames(arg.Page * arg.PageSize, arg.PageSize);
            // When SearchGames reports a page change, both the request state and the grid are
            // moved back to the first page.
            if (pageChanged)
            {
                arg.Page = 0;
                DataGrid.CurrentPage = 0;
            }

            return new GridData<MafiaGameDto>
            {
                Items = gamesList,
                TotalItems = totalElements
            };
        }

        /// <summary>
        /// Builds the URL for the "games" page from the component's current state and navigates to
        /// it without a full reload, adding a history entry rather than replacing the current one.
        /// </summary>
        protected void RefreshUrlContent()
        {
            string url = urlParametersInitializer.GetUrlString(this, NavManager.BaseUri + PageName);
            NavManager.NavigateTo(url, forceLoad: false, replace: false);
        }
    }
}
