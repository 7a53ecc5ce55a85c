/*
 * Shows one recorded game video, chosen by the gameVideoId query value, both when the component
 * first loads and when that value changes while the component stays on screen. GetGameVideo checks
 * local storage for an "email" key, asks for a single game with its participants, loads those
 * players' Elo ratings for the game's tournament, and builds YouTube embed and watch links that
 * start at the game's start second. The ratings give each player a color and give an average color
 * for the table. SelectPlayer loads one player's statistics and sets visible. OnInitializedAsync
 * subscribes the location handler, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using Blazored.LocalStorage;
using FluentValidation;
using CalnoLix.EloFormulas;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Extensions;
using Severity = MudBlazor.Severity;

namespace CalnoLix.WebUI.Components.GameVideo
{
    public class BaseGameVideoComponent : BaseViewComponent, IDisposable
    {
        /// <summary>
        /// Set to true by SelectPlayer once statistics arrive; nothing in this class sets it back
        /// to false.
        /// </summary>
        protected bool visible;
        /// <summary>
        /// Starts empty so AvgElo and GetEloForPlayer can run before any game has loaded.
        /// </summary>
        protected List<EloRatingByTournamentDto> EloRatings = new();

        [Inject]
        IBrowserQueryHandler<SelectGamesQuery, SelectGamesQueryResult> SelectGamesQueryHandler { get; set; } = null!;
        [Inject]
        ILocalStorageService LocalStorageService { get; set; } = null!;

        public readonly DialogOptions dialogOptions = new()
        {
            FullWidth = true,
            CloseOnEscapeKey = true,
            Position = DialogPosition.Center,
            MaxWidth = MaxWidth.Medium,
            NoHeader = false
        };

        [Parameter]
        public string UserEmail { get; set; }

        protected CalnoLix.Models.DTOs.PlayerStatistics.IndividualPlayerStatisticsDto SelectedPlayerStatistics { get; set; }

        /// <summary>
        /// Reads SelectedPlayerStatistics without a null check, so it is usable only after
        /// SelectPlayer has succeeded.
        /// </summary>
        public string SearchPlayerGamesUrlPrefix { get => $"{NavManager.BaseUri}games?" + $"Player1Id={SelectedPlayerStatistics.PlayerInfo.PlayerId}"; }
        public MafiaGameDto Game { get; set; } = null!;
        public string EmbeddedGameUrl { get; set; }
        public string GameUrl { get; set; }

        public bool RolesVisible { get; set; }

        /// <summary>
        /// Neighbours are found by id arithmetic, so id 41 links to 42 and 40; with no Game, the
        /// nullable sum is null and the id part comes out empty.
        /// </summary>
        public string NextGameVideoUrl => $"{NavManager.BaseUri}gameVideo" + $"?gameVideoId={Game?.GameVideoId + 1}";
        public string PrevGameVideoUrl => $"{NavManager.BaseUri}gameVideo" + $"?gameVideoId={Game?.GameVideoId - 1}";
        public string VideoArchiveUrl => NavManager.BaseUri + "videos";

        public string PlayerStatisticsUrlTemplate => PageRoutes.BuildPlayerGeneralStatisticsUrl("<0>");

        /// <summary>
        /// Averages EloBefore over the loaded ratings, so 1500 and 1600 give 1550; with no ratings
        /// it is zero.
        /// </summary>
        protected decimal AvgElo => EloRatings.Any() ? EloRatings.Select(v => v.EloBefore).Average() : decimal.Zero;
        protected EloStatusEnum AvgEloStatus => EloRatingByTournamentDto.GetEloStatus(AvgElo);

        protected string AvgEloColor => AvgEloStatus.GetColorByEloStatus();

        protected string EloStyle => "color: " + AvgEloColor + ";";

        /// <summary>
        /// A table number of zero selects the final-game title instead of the table title.
        /// </summary>
        protected string GameName => Game.TableNumber != 0
            ? $"{Game.TournamentName}. Стол {Game.TableNumber}. Игра {Game.GameNumber}."
            : $"{Game.TournamentName}. Финал. Игра {Game.GameNumber}.";

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Subscribed before the first load so that links to another video, which reuse this
            // instance, still trigger a reload.
            NavManager.LocationChanged += OnLocationChanged;
            // Queries are sent only after the auth headers are ready.
            await WaitForAuthHeadersAsync();
            var uri = new Uri(NavManager.Uri);
            var queryDictionary = QueryHelpers.ParseQuery(uri.Query);

            string? gameVideoIdStr = null;
            if (queryDictionary.ContainsKey("gameVideoId"))
            {
                gameVideoIdStr = queryDictionary["gameVideoId"];
            }

            // A missing or non-numeric id makes TryParse fail, so Game stays null and only an
            // error is shown.
            if (!int.TryParse(gameVideoIdStr, out int gameVideoId))
            {
                Snackbar.Add("Не удалось получить информацию о видео", Severity.Error);
            }
            else
            {
                await GetGameVideo(gameVideoId);
            }
        }

        /// <summary>
        /// The Lg view's previous/next buttons are links that keep this component, so the video of
        /// the new address is loaded here.
        /// </summary>
        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // Addresses without a numeric id are ignored. InvokeAsync runs the load on the
            // renderer's context, and the task is discarded so the handler returns at once.
            if (int.TryParse(QueryHelpers.ParseQuery(new Uri(e.Location).Query).GetValueOrDefault("gameVideoId"), out var gameVideoId))
                _ = InvokeAsync(() => GetGameVideo(gameVideoId));
        }

        /// <summary>
        /// Without this the navigation manager would keep calling into a removed component.
        /// </summary>
        public void Dispose() => NavManager.LocationChanged -= OnLocationChanged;

        protected async Task GetGameVideo(int gameVideoId)
        {
            // Login is judged only by whether the "email" key exists; its value is not read.
            var isLoggedIn = await LocalStorageService.ContainKeyAsync("email");

            if (!isLoggedIn)
            {
                Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", Severity.Warning);
                return;
            }

            // Participants are requested because the Elo lookup below needs their player ids.
            var selectGamesQuery = new SelectGamesQuery
            {
                GameVideoId = gameVideoId,
                WithParticipants = true,
                Count = 1,
            };

            var response = await SelectGamesQueryHandler.Handle(selectGamesQuery);
            var games = response?.Games;

            if (games == null || !games.Any())
            {
                Snackbar.Add("Не удалось найти видео игры", Severity.Error);
                return;
            }

            // Single throws if the handler returns more than one game.
            Game = games.Single();
            var gameYoutubeId = YoutubeHelpers.ExtractYouTubeVideoId(Game.Url);
            var startTimecode = Game.GameStartSeconds;

            var elos = await HttpClient.SelectEloRatingByTournament(Game.TournamentId, Game.GameParticipants.Select(v => v.Player.PlayerId).ToArray());
            EloRatings = elos.ToList();

            // GameStartSeconds 90 gives "?start=90" here and "&t=90s" in the watch link.
            EmbeddedGameUrl = $"https://www.youtube.com/embed/{gameYoutubeId}?start={startTimecode}";
            GameUrl = $"https://www.youtube.com/watch?v={gameYoutubeId}&t={startTimecode}s";

            // Needed because this also runs from the location handler, outside the normal render
            // cycle.
            StateHasChanged();
        }

        /// <summary>
        /// A player without a rating gets zero and "black".
        /// </summary>
        protected (decimal elo, string color) GetEloForPlayer(int playerId)
        {
            var eloRating = EloRatings.FirstOrDefault(v => v.PlayerInfo.PlayerId == playerId);

            decimal? elo = null;
            EloStatusEnum? eloStatus = null;
            var color = "black";

            if (eloRating != null)
            {
                elo = eloRating.EloBefore;
                eloStatus = EloRatingByTournamentDto.GetEloStatus(eloRating.EloBefore);
                color = eloStatus.Value.GetColorByEloStatus();
            }

            return (elo ?? 0m, color);
        }

        protected async Task SelectPlayer(int playerId)
        {

            var result = await HttpClient.GetIndividualPlayerStatistics(new GetPlayerStatisticsFilter() { PlayerId = playerId });

            // On failure the previous statistics and visible are left as they were.
            if (result == null)
            {
                Snackbar.Add("Не удалось получить статистику игрока", Severity.Error);
                return;
            }

            SelectedPlayerStatistics = result;
            visible = true;
            StateHasChanged();
        }
    }
}
