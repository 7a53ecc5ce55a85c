/*
 * Wraps one Elo rating record for table display, exposing the player, the rating values and
 * formatted tooltip and detail strings. It also keeps the elo type and region passed to the
 * constructor so the player's profile link can point at the same rating view.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using CalnoLix.WebUI.Pages;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Элемент рейтинга для отображения записей Elo-рейтинга в таблицах.
/// Оборачивает EloRatingByTournamentDto и предоставляет свойства для UI.
/// </summary>
public class EloRatingItem
{
    /// <summary>
    /// The record's object is not copied, so all properties read it live.
    /// </summary>
    private readonly EloRatingByTournamentDto eloRecord;
    private readonly MafiaEloType eloType;
    private readonly Regions? region;

    public EloRatingItem(EloRatingByTournamentDto eloRecord, MafiaEloType eloType, Regions? region)
    {
        this.eloRecord = eloRecord;
        this.eloType = eloType;
        this.region = region;
    }
    
    public MafiaPlayerInfoDto PlayerInfo => eloRecord.PlayerInfo;

    /// <summary>
    /// A tournament dated before today minus one year marks the entry inactive, while a missing
    /// date counts as active.
    /// </summary>
    public bool IsInactive => eloRecord.Tournament.Date is { } date && date < DateTime.Today.AddYears(-1);

    public decimal CurrentValue => eloRecord.EloAfter;

    public decimal? PreviousValue => eloRecord.EloBefore;

    public decimal ValueDifference => eloRecord.EloDiff;
    
    /// <summary>
    /// Детальная информация для отображения
    /// </summary>
    public string DetailText => $"(Турниров: {eloRecord.TotalTournamentsCount})";
    
    public string TooltipText => $"{eloRecord.Tournament.Name} (Место {eloRecord.Place} из {eloRecord.PlayersCount})";
    
    /// <summary>
    /// A null PlayerInfo produces a URL built with player id 0.
    /// </summary>
    public string PlayerProfileUrl => PageRoutes.BuildPlayerEloUrl(eloRecord.PlayerInfo?.PlayerId ?? 0, eloType, region);
    
    public EloRatingByTournamentDto GetEloRecord() => eloRecord;
}
