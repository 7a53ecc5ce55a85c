/*
 * Two fixed lists of Russian captions. Each is created once, when the class is first used, and is
 * exposed through a read-only interface, so the same instance is returned on every access.
 */
namespace CalnoLix.Models;

/// <summary>What the premium subscription gives now and what is planned, as listed in the subscribe dialog.</summary>
public static class PremiumSubscriptionFeatureCatalog
{
    /// <summary>
    /// Features a subscriber gets now, listed in display order.
    /// </summary>
    public static IReadOnlyList<string> CurrentFeatures { get; } =
    [
        "Фильтры статистики по периоду, организациям, формату и типу игр",
        "Расширенные ТОП-списки игроков",
        "Топ-10 лучших и худших партнёров вместо топ-3",
        "Статистика любимых игроков на главной странице",
        "Закрытая таблица турнира до публикации итогов",
        "Калькулятор Elo для турнира",
        "Ход турнира по турам для выбранных игроков",
        "Свои ТОП-рейтинги по шаблонам",
        "Премиум-отчёты",
        "Оформление профиля: рамка аватара, фон и полоса рейтинга"
    ];

    /// <summary>
    /// Announced features that are not available yet, also listed in display order.
    /// </summary>
    public static IReadOnlyList<string> PlannedFeatures { get; } =
    [
        "Викторины с наградами-маркерочками",
        "Попарные сравнения игроков",
        "Тир-листы игроков",
        "Помощник игрока на турнире"
    ];
}
