/*
 * Shows the videos in one playlist as a grid that is loaded from the server and edited in place.
 * The grid calls MainServerData to fetch its rows. AddVideo opens a blank row tied to the
 * playlist. CommitEditing and DeleteVideo post changes and then reload the grid so it matches the
 * server. The loading flag is set for the length of each fetch.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Components.Playlists
{
    public partial class MafiaVideosInPlaylistComponent : BaseViewComponent
    {
        // --- Fields ---
        private MafiaGamesInVideoComponent gamesInVideoComponent;
        private MudDataGrid<MafiaVideoDto> dataGrid;
        private bool loading;
        private DateTime lastTimeInput = DateTime.MinValue;

        // --- Properties ---
        [Parameter]
        public MafiaPlaylistDto Playlist { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private HttpClient httpClient { get; set; }

        // --- Methods ---
        private async Task<GridData<MafiaVideoDto>> MainServerData(GridState<MafiaVideoDto> arg)
        {
            try
            {
                loading = true;
                // Without admin rights the server is not called: the grid gets an empty page and
                // the user sees an error toast.
                if (!IsAdmin)
                {
                    Snackbar.Add("Нужно пройти авторизацию. Кнопка входа справа вверху.", MudBlazor.Severity.Error);
                    return await Task.FromResult(new GridData<MafiaVideoDto>() { TotalItems = 0, Items = new List<MafiaVideoDto>() });
                }
                var result = await httpClient.PostAsJsonAsync(
                    "/api/select_all_videos_by_playlist_id", Playlist.Id);

                var videos = await result.Content.ReadFromJsonAsync<List<MafiaVideoDto>>();

                // Videos with DayNumber 0 sort after every numbered day, so days 2, 0, 1 come out
                // as 1, 2, 0.
                var sortDays = videos.OrderBy(v => v.DayNumber == 0 ? int.MaxValue : v.DayNumber).ToList();

                // The grid state argument is not used, so every video comes back on one page and
                // TotalItems is the full count.
                return await Task.FromResult(new GridData<MafiaVideoDto>() { TotalItems = videos.Count, Items = sortDays });
            }
            finally
            {
                loading = false;
            }
        }

        private async Task AddVideo()
        {
            // The new row carries the playlist id and an Id of 0, which CommitEditing treats as an
            // add.
            await dataGrid.SetEditingItemAsync(new MafiaVideoDto() { PlaylistId = Playlist.Id });
        }

        private async Task CommitEditing(MafiaVideoDto video)
        {
            var response = await httpClient.PostAsJsonAsync(
                "/api/video_add_or_update", video);
            // A new row learns its id, so the next field committed updates it instead of adding another.
            if (video.Id == 0 && response.IsSuccessStatusCode) video.Id = await response.Content.ReadFromJsonAsync<int>();

            // Reloading replaces the edited row with the server's copy, including any fields the
            // server sets.
            await dataGrid.ReloadServerData();
        }

        private async Task DeleteVideo(MafiaVideoDto video)
        {
            bool? result = await DialogService.ShowMessageBox(
                "Warning",
                "Удалить видео " + video.Name + "?",
                yesText: "Удалить!",
                cancelText: "Отмена");

            // The message box returns null when it is closed without a button, so only the yes
            // button deletes.
            if (result != null && result == true)
            {
                await httpClient.PostAsJsonAsync("/api/video_delete_by_id", video.Id);
            }

            // The grid reloads whether or not anything was deleted.
            await dataGrid.ReloadServerData();
        }
    }
}
