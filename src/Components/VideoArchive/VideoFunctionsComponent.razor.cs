/*
 * Lets a signed-in user submit a request to change a game video's start and end timecodes or mark
 * it as the wrong video. The inputs are set from the game's stored seconds whenever parameters are
 * set. AddNewTimecodeRequest validates them, posts them as JSON, reports the result in a snackbar,
 * and then restores the stored values and hides the dialog. RolesVisible, RolesVisibleChanged and
 * RolesVisibleExpression follow Blazor's two-way binding pattern.
 */
using CalnoLix.Models.DTOs;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Utilities;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Components.VideoArchive;

public partial class VideoFunctionsComponent: BaseViewComponent
{
    [Parameter] public MafiaGameDto Game { get; set; }
    [Parameter] public string CurrentUserEmail { get; set; }

    [Parameter] public bool RolesVisible { get; set; } = false;
    [Parameter] public EventCallback<bool> RolesVisibleChanged { get; set; }
    [Parameter] public Expression<Func<bool>> RolesVisibleExpression { get; set; }

    [Parameter] public Size Size { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // This runs on every parameter update, so a parent re-render replaces any values being
        // edited with the game's stored seconds.
        TimecodeStart = Game.GameStartSeconds;
        TimecodeEnd = Game.GameEndSeconds;
    }

    protected async Task AddNewTimecodeRequest()
    {
        if (Game.GameVideoId == null)
        {
            Snackbar.Add($"Техническая ошибка сайта - не задано GameVideoId.", Severity.Error);
            return;
        }
        // A request with both timecodes empty is still accepted when WrongVideo has a value.
        if (TimecodeStart is null && TimecodeEnd is null && WrongVideo is null)
        {
            Snackbar.Add($"Необходимо заполнить хотя бы одно поле начало/конец.", Severity.Error);
            return;
        }
        // Lifted nullable comparison is false if either side is null, so this rejects only when
        // both are set, for example 300 >= 120.
        if (TimecodeStart >= TimecodeEnd)
        {
            Snackbar.Add($"Начало игры должно быть меньше конца игры.", Severity.Error);
            return;
        }
        if (string.IsNullOrEmpty(CurrentUserEmail))
        {
            Snackbar.Add($"Для добавления заявки на изменение таймкодов необходимо авторизоваться.", Severity.Error);
            return;
        }
        var response = await HttpClient.PostAsJsonAsync("/api/game_video_timecodes_add_or_update",
            new MafiaGameNewTimecodesRequestDto()
            {
                GameVideoId = Game.GameVideoId.Value,
                Author = CurrentUserEmail,
                NewTimecodeStart = TimecodeStart,
                NewTimecodeEnd = TimecodeEnd,
                WrongVideo = WrongVideo,
            });
        // Only an exact 200 counts as success; any other status, including other 2xx codes, shows
        // the error.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            Snackbar.Add($"Заявка на обновление таймкодов успешно добавлена. Мы её обработаем в ближайшее время.", Severity.Success);
        }
        else
        {
            Snackbar.Add($"Ошибка при добавлении таймкода.", Severity.Error);
        }
        // Validation failures return before this point and keep the dialog open with its inputs.
        // Once a response arrives, the inputs are reset and the dialog closes.
        TimecodeStart = Game.GameStartSeconds;
        TimecodeEnd = Game.GameEndSeconds;
        WrongVideo = null;
        timecodeDialogVisible = false;
    }


    private int? TimecodeStart { get; set; }
    private int? TimecodeEnd { get; set; }
    private bool? WrongVideo { get; set; }
    private readonly DialogOptions timecodeDialogOptions = new() { FullWidth = true, CloseOnEscapeKey = true };

    private bool timecodeDialogVisible = false;
}
