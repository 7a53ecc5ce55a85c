namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Состояние текущей сортировки и фильтрации игр
/// </summary>
public sealed class GameSortFilterState
{
    /// <summary>
    /// Текущее поле сортировки
    /// </summary>
    public GameSortField SortField { get; set; }

    /// <summary>
    /// Направление сортировки (true = по возрастанию, false = по убыванию)
    /// </summary>
    public bool SortAscending { get; set; }

    /// <summary>
    /// Фильтр по таймкодам
    /// </summary>
    public bool FilterTimecode { get; set; }

    /// <summary>
    /// Фильтр по ЛХ первого игрока
    /// </summary>
    public bool FilterPlayer1Lx { get; set; }

    /// <summary>
    /// Фильтр по ЛХ второго игрока
    /// </summary>
    public bool FilterPlayer2Lx { get; set; }

    /// <summary>
    /// Создаёт копию состояния
    /// </summary>
    public GameSortFilterState Clone()
    {
        // Copies every field; a property added to the class must be added here too or clones lose
        // it.
        return new GameSortFilterState
        {
            SortField = SortField,
            SortAscending = SortAscending,
            FilterTimecode = FilterTimecode,
            FilterPlayer1Lx = FilterPlayer1Lx,
            FilterPlayer2Lx = FilterPlayer2Lx
        };
    }
}
