/*
 * Drives a four-step dialog that collects a tier list's name, description, optional rating limit,
 * tiers and player pool settings, then sends them all as one upsert command. In create mode it
 * starts from the five default tiers. In edit mode OnInitializedAsync copies the existing list's
 * fields and pool settings, then loads its tiers through a details query. The navigation methods
 * move currentStep forward only when the current step's check passes, and back freely. SaveAsync
 * builds the command from the shared fields, closes the dialog with the returned id on success,
 * and shows an error message otherwise.
 */
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.TierList;
using CalnoLix.Models.Pairwise;
using CalnoLix.Models.Queries.TierList;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TierList
{
    /// <summary>Пошаговый мастер создания/редактирования тирлиста: основное → тиры → тип пула → настройки пула.</summary>
    public partial class TierListEditorDialog
    {
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; } = null!;

        [Parameter]
        public TierListDto? TierList { get; set; }

        [Parameter]
        public string? CurrentUserEmail { get; set; }

        [Inject]
        private IBrowserQueryHandler<GetTierListDetailsQuery, TierListDetailsDto?> GetTierListDetailsQueryHandler { get; set; } = null!;
        
        [Inject]
        private IBrowserCommandHandler<UpsertTierListCommand, int> UpsertTierListCommandHandler { get; set; } = null!;

        private const int NameMaxLength = 200;
        private const int DescriptionMaxLength = 500;
        private const int TierLabelMaxLength = 20;
        private const int MinTiers = 1;
        private const int MaxTiers = 12;
        private const int DefaultRankFrom = 1;
        private const int DefaultRankTo = 50;
        private const int MinCustomPlayers = 2;
        private const int MaxPoolSize = 200;
        private const int MinRatingTopLimit = 1;
        private const int MaxRatingTopLimit = 200;
        private const int DefaultRatingTopLimit = 10;

        /// <summary>Тиры по умолчанию (сверху вниз).</summary>
        private static readonly (string Label, string ColorHex)[] DefaultTiers =
        {
            ("S", "#ff7f7f"),
            ("A", "#ffb27f"),
            ("B", "#ffff7f"),
            ("C", "#7fe08a"),
            ("D", "#7fd4ff")
        };

        private static readonly string[] StepTitles = { "Основное", "Тиры", "Тип пула", "Настройки пула" };

        private string name = string.Empty;
        private string description = string.Empty;
        private int ratingTopLimit = DefaultRatingTopLimit;
        private bool limitRating;
        private List<TierEditItem> tiers = new();
        private PlayerPoolConfig poolConfig = new() { PoolRankFrom = DefaultRankFrom, PoolRankTo = DefaultRankTo };
        private bool isSaving;
        private int currentStep;

        /// <summary>
        /// With four step titles this is 3, the index of the pool settings step.
        /// </summary>
        private int LastStep => StepTitles.Length - 1;

        private bool IsEditing => TierList != null;

        /// <summary>
        /// Requires 1 to 12 tiers, each with a non-blank label, so an empty tier list or one blank
        /// label blocks both Next and Save.
        /// </summary>
        private bool TiersValid => tiers.Count is >= MinTiers and <= MaxTiers
            && tiers.All(tier => !string.IsNullOrWhiteSpace(tier.Label));

        private bool BasicsValid => !string.IsNullOrWhiteSpace(name);

        /// <summary>
        /// The pool type and pool settings steps never block Next; pool validity is checked only by
        /// CanSave.
        /// </summary>
        private bool CanGoNext => currentStep switch
        {
            0 => BasicsValid,
            1 => TiersValid,
            _ => true,
        };

        private bool PoolConfigValid => poolConfig.IsValid(MinCustomPlayers, MaxPoolSize, MinRatingTopLimit);

        /// <summary>
        /// When editing, the pool config is not validated, so saving an existing list needs only a
        /// name and valid tiers.
        /// </summary>
        private bool CanSave => BasicsValid && TiersValid && (IsEditing || PoolConfigValid);

        private void NextStep()
        {
            // Both conditions must hold, so Next neither passes the last step nor skips a failing
            // check.
            if (currentStep < LastStep && CanGoNext)
                currentStep++;
        }

        private void PrevStep()
        {
            if (currentStep > 0)
                currentStep--;
        }

        private void GoToStep(int index)
        {
            // A larger index is ignored, so later steps can be reached only through NextStep and
            // its validation.
            if (index <= currentStep)
                currentStep = index;
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            if (TierList == null)
            {
                // Create mode ends here with the S to D defaults and makes no details query.
                tiers = DefaultTiers.Select(tier => new TierEditItem { Label = tier.Label, ColorHex = tier.ColorHex }).ToList();
                return;
            }

            name = TierList.Name;
            description = TierList.Description ?? string.Empty;
            // A null or non-positive limit counts as no limit; for example RatingTopLimit 0 gives
            // limitRating false and ratingTopLimit reset to 10.
            limitRating = TierList.RatingTopLimit is > 0;
            ratingTopLimit = TierList.RatingTopLimit is > 0 ? TierList.RatingTopLimit.Value : DefaultRatingTopLimit;
            // Pool type is inferred: a tournament name wins, otherwise a rank start means an
            // Elo-based pool, otherwise a custom player list.
            poolConfig.PoolTypeChoice = TierList.PoolTournamentName != null
                ? PlayerPoolTypeChoice.Tournament
                : (TierList.PoolRankFrom != null
                    ? PlayerPoolConfig.FromEloType(TierList.PoolEloType)
                    : PlayerPoolTypeChoice.CustomList);
            poolConfig.PoolRankFrom = TierList.PoolRankFrom ?? DefaultRankFrom;
            // Without a stored rank end, the pool size is used as the upper rank.
            poolConfig.PoolRankTo = TierList.PoolRankTo ?? TierList.PoolSize;
            IReadOnlyList<Utils.Regions> poolRegions = TierList.PoolRegionsList;
            // An empty region list means the pool is global.
            poolConfig.IsGlobalRegion = poolRegions.Count == 0;
            if (poolRegions.Count > 0)
                poolConfig.SelectedRegions = poolRegions.ToList();

            TierListDetailsDto? details = await GetTierListDetailsQueryHandler.Handle(new GetTierListDetailsQuery
            {
                TierListId = TierList.Id,
                CurrentUserEmail = CurrentUserEmail
            });

            // Tiers are ordered by TierOrder and blank colors become grey; if details is null the
            // list stays empty, which fails TiersValid until a tier is added.
            tiers = details?.Tiers
                .OrderBy(tier => tier.TierOrder)
                .Select(tier => new TierEditItem
                {
                    Label = tier.Label,
                    ColorHex = string.IsNullOrWhiteSpace(tier.ColorHex) ? "#888888" : tier.ColorHex
                })
                .ToList() ?? new List<TierEditItem>();
        }

        private void AddTier()
        {
            if (tiers.Count >= MaxTiers)
                return;

            // New tier colors cycle through the defaults: with 5 tiers the new one gets index 0 (S
            // color), with 7 tiers index 2 (B color).
            string defaultColor = DefaultTiers[tiers.Count % DefaultTiers.Length].ColorHex;
            tiers.Add(new TierEditItem { Label = string.Empty, ColorHex = defaultColor });
        }

        private void RemoveTier(int index)
        {
            // Out-of-range indexes are ignored, and the last remaining tier cannot be removed.
            if (index >= 0 && index < tiers.Count && tiers.Count > MinTiers)
                tiers.RemoveAt(index);
        }

        private async Task SaveAsync()
        {
            if (!CanSave)
                return;

            // The flag is set and a render is requested before the await, so the dialog shows the
            // saving state while the command runs.
            isSaving = true;
            StateHasChanged();

            try
            {
                // Tier order comes from list position starting at 0, labels are trimmed, a blank
                // description is sent as null, and a tournament id is sent only for a tournament
                // pool.
                UpsertTierListCommand command = new()
                {
                    Id = TierList?.Id,
                    Name = name,
                    Description = string.IsNullOrWhiteSpace(description) ? null : description,
                    RatingTopLimit = limitRating ? ratingTopLimit : null,
                    PoolType = poolConfig.PoolType,
                    PoolEloType = poolConfig.EloType,
                    PoolRegions = poolConfig.RegionsForCommand,
                    PoolRankFrom = poolConfig.PoolRankFrom,
                    PoolRankTo = poolConfig.PoolRankTo,
                    TournamentId = poolConfig.IsTournamentPool ? poolConfig.TournamentId : null,
                    CustomPlayerIds = poolConfig.CustomPlayerIds,
                    ExcludedPlayerIds = poolConfig.ExcludedPlayerIds,
                    ShowInactivePlayers = poolConfig.ShowInactivePlayers,
                    Tiers = tiers.Select((tier, order) => new TierListTierInput
                    {
                        TierOrder = order,
                        Label = tier.Label.Trim(),
                        ColorHex = tier.ColorHex
                    }).ToList(),
                    CurrentUserEmail = CurrentUserEmail
                };

                int id = await UpsertTierListCommandHandler.Handle(command);
                // Closes with the id returned by the handler as the dialog result.
                MudDialog.Close(DialogResult.Ok(id));
            }
            catch (Exception ex)
            {
                Snackbar.Add("Не удалось сохранить тирлист: " + ex.Message, Severity.Error);
            }
            finally
            {
                // Runs after both success and failure, so a failed save lets the user retry.
                isSaving = false;
            }
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>Редактируемый тир в UI.</summary>
        private class TierEditItem
        {
            public string Label { get; set; } = string.Empty;

            /// <summary>
            /// Same grey used for loaded tiers that have no color.
            /// </summary>
            public string ColorHex { get; set; } = "#888888";
        }
    }
}
