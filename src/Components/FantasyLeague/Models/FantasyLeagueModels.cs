using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Components.FantasyLeague.Models;

/// <summary>
/// Отображаемый элемент просмотренных очков игрока в турнире
/// </summary>
public sealed class PlayerTournamentLogItem
{
    /// <summary>
    /// Дата начала турнира (для сортировки)
    /// </summary>
    public required string TournamentDate { get; init; }
    
    /// <summary>
    /// Краткое название турнира
    /// </summary>
    public required string TournamentName { get; init; }
    
    /// <summary>
    /// Количество участников турнира
    /// </summary>
    public required int Participants { get; init; }
    
    /// <summary>
    /// Занятое место
    /// </summary>
    public required int Place { get; init; }
    
    /// <summary>
    /// Очки от турнира
    /// </summary>
    public required string TablePoints { get; init; }
    
    /// <summary>
    /// Очки от артефактов
    /// </summary>
    public required string ArtifactPoints { get; init; }
    
    /// <summary>
    /// Общие очки
    /// </summary>
    public required string TotalPoints { get; init; }
    
    /// <summary>
    /// Количество игр
    /// </summary>
    public required int Games { get; init; }
    
    /// <summary>
    /// События, которые принесли очки игроку (дни, всплывающие под турниром)
    /// </summary>
    public required List<PlayerTournamentLogEventItem> Events { get; init; }
}

/// <summary>
/// Событие турнира, которое принесло очки игроку
/// </summary>
public sealed class PlayerTournamentLogEventItem
{
    /// <summary>
    /// Краткое название события (например, "СЕКЛ: СХ:ТЛ")
    /// </summary>
    public required string EventName { get; set; }
    
    /// <summary>
    /// Очки за это событие
    /// </summary>
    public required decimal EventPoints { get; set; }
    
    /// <summary>
    /// Необходимые примечания к записи
    /// </summary>
    public string? Notes { get; set; }
    
    /// <summary>
    /// Флаг, обозначающий, что это событие было от артефакта
    /// </summary>
    public required bool IsArtifactEvent { get; set; }

    /// <summary>
    /// Флаг, обозначающий, что это событие было от советника
    /// </summary>
    public required bool IsAdvisorEvent { get; set; }
}

/// <summary>
/// Отображаемый элемент команды для рейтинга
/// </summary>
public sealed class TeamDisplayItem
{
    /// <summary>
    /// Данные команды из модели
    /// </summary>
    public required FantasyLeagueUserTeamDto Team { get; init; }
    
    /// <summary>
    /// Список участников команды с доп. информацией
    /// </summary>
    public required List<TeamMemberDisplayItem> Members { get; init; }
    
    /// <summary>
    /// Позиция в ранге в лиге
    /// </summary>
    public required int Rank { get; init; }
    
    /// <summary>
    /// Общие очки всех участников команды
    /// </summary>
    public required decimal TotalPoints { get; init; }
    
    /// <summary>
    /// Данные советника команды
    /// </summary>
    public FantasyLeagueAdvisorDto? Advisor { get; set; }
}

/// <summary>
/// Отображаемый элемент участника команды с полной статистикой
/// </summary>
public sealed class TeamMemberDisplayItem
{
    /// <summary>
    /// Данные участника из модели
    /// </summary>
    public required FantasyLeagueUserTeamMemberDto Member { get; set; }
    
    /// <summary>
    /// Карта игрока
    /// </summary>
    public required PlayerFantasyCard PlayerCard { get; set; }
    
    /// <summary>
    /// Назначенные артефакты
    /// </summary>
    public required List<FantasyLeagueArtifactDto> Artifacts { get; set; }
    
    /// <summary>
    /// История турниров и очков
    /// </summary>
    public List<PlayerTournamentLogItem> Logs { get; set; } = [];
    
    /// <summary>
    /// Общие очки за всю лигу
    /// </summary>
    public decimal Points { get; set; }
    
    /// <summary>
    /// Очки от размещения в турнирах
    /// </summary>
    public decimal PlacePoints { get; set; }
    
    /// <summary>
    /// Очки от действия артефактов
    /// </summary>
    public decimal ArtifactPoints { get; set; }
    
    /// <summary>
    /// Очки от действия советников
    /// </summary>
    public decimal AdvisorPoints { get; set; }
    
    /// <summary>
    /// Максимально возможная прирост (без потерь)
    /// </summary>
    public decimal MaxGain { get; set; }
    
    /// <summary>
    /// Количество посещённых турниров
    /// </summary>
    public int Tournaments { get; set; }
    
    /// <summary>
    /// Количество сыгранных игр
    /// </summary>
    public int Games { get; set; }
    
    /// <summary>
    /// Количество срабатываний артефактов
    /// </summary>
    public int ArtifactTriggers { get; set; }
    
    /// <summary>
    /// Количество срабатываний советников
    /// </summary>
    public int AdvisorTriggers { get; set; }
}
