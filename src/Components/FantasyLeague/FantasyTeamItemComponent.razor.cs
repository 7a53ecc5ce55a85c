/*
 * Renders one fantasy league team entry with its rank, name, alternating row style and quick facts
 * (points and tournament count). Clicking the header, or pressing Enter or Space on it, passes the
 * team's id to the parent through OpenDetailsRequested. Deleting first asks for confirmation in a
 * dialog, then sends a delete command for the team's user. On success it calls TeamDeleted if the
 * parent bound it, and otherwise reloads the current page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Globalization;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components.FantasyLeague.Models;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Components.FantasyLeague
{
    public partial class FantasyTeamItemComponent : BaseViewComponent
    {
        /// <summary>
        /// When null, the rank shows "№0", the name is empty, no facts are listed, and both details
        /// and delete do nothing.
        /// </summary>
        [Parameter] public TeamDisplayItem? Team { get; set; }

        [Parameter] public EventCallback<int> OpenDetailsRequested { get; set; }

        [Parameter] public bool ShowRank { get; set; } = true;

        [Parameter] public int Index { get; set; }

        private Task HandleOpenDetailsAsync()
        {
            if (Team is null || !OpenDetailsRequested.HasDelegate)
            {
                return Task.CompletedTask;
            }

            return OpenDetailsRequested.InvokeAsync(Team.Team.Id);
        }

        private Task HandleHeaderKeyDownAsync(KeyboardEventArgs args)
        {
            // Only Enter and Space (" ") act like a click, and every other key is ignored.
            if (args.Key != "Enter" && args.Key != " ")
            {
                return Task.CompletedTask;
            }

            return HandleOpenDetailsAsync();
        }

        private string GetRankLabel()
            => Team is null ? "№0" : FormattableString.Invariant($"№{Team.Rank}");

        private string GetArticleClass()
        {
            var baseClasses = "team-article";
            // Alternates by position, so Index 0 gives "team-article variant-even" and 1 gives
            // "team-article variant-odd". A negative odd index gives -1 here and also falls to
            // odd.
            var variant = (Index % 2 == 0) ? "variant-even" : "variant-odd";
            return $"{baseClasses} {variant}";
        }

        private string GetTeamName()
            => Team?.Team.TeamName ?? string.Empty;

        private IEnumerable<QuickFact> GetQuickFacts()
        {
            if (Team is null)
            {
                return Array.Empty<QuickFact>();
            }

            var members = Team.Members;
            var totalPoints = FormatPoints(Team.TotalPoints);
            // Only a null count falls back to the members' sum (members with 2 and 5 tournaments
            // give 7), so a stored 0 is kept.
            var tournamentsCount = Team.Team.TournamentsCount ?? members.Sum(member => member.Tournaments);

            return new[]
            {
                new QuickFact("Очки", totalPoints),
                new QuickFact("Турниры", tournamentsCount.ToString(CultureInfo.InvariantCulture))
            };
        }

        private string FormatPoints(decimal value)
            => value.ToString("F2", CultureInfo.InvariantCulture);

        [Inject] public required IBrowserCommandHandler<DeleteFantasyLeagueUserCommand, bool> DeleteFantasyLeagueUserCommandHandler { get; set; }

        [Parameter] public EventCallback TeamDeleted { get; set; }

        private async Task OpenDeleteDialog()
        {
            if (Team == null)
                return;
            var confirm = await DialogService.ShowMessageBox(
                "Удаление пользователя",
                $"Вы уверены, что хотите удалить пользователя команды '{GetTeamName()}'?",
                yesText: "Удалить",
                cancelText: "Отмена"
            );
            // The result is nullable, so a dismissed dialog (null) cancels just as "Отмена" does.
            if (confirm != true)
                return;
            await ConfirmDelete();
        }

        private async Task ConfirmDelete()
        {
            // A UserId of zero or less counts as no user, and an error toast is shown instead of
            // sending the command.
            if (Team == null || Team.Team.UserId <= 0)
            {
                Snackbar.Add("Не удалось определить пользователя для удаления", MudBlazor.Severity.Error);
                return;
            }
            var command = new DeleteFantasyLeagueUserCommand { Id = Team.Team.UserId };
            try
            {
                var result = await DeleteFantasyLeagueUserCommandHandler.Handle(command);
                if (result)
                {
                    Snackbar.Add("Пользователь удалён", MudBlazor.Severity.Success);
                    if (TeamDeleted.HasDelegate)
                        await TeamDeleted.InvokeAsync();
                    else
                        NavManager.NavigateTo(NavManager.Uri, forceLoad: true);
                }
                else
                    Snackbar.Add("Не удалось удалить пользователя", MudBlazor.Severity.Error);
            }
            catch (Exception ex)
            {
                // Handler exceptions become an error toast with their message and are not
                // rethrown.
                Snackbar.Add($"Ошибка при удалении пользователя: {ex.Message}", MudBlazor.Severity.Error);
            }
        }


        private sealed record QuickFact(string Label, string Value);
    }
}
