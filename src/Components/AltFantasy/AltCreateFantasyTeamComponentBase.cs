/*
 * Builds a fantasy team builder screen entirely from hard-coded sample data, which OnInitialized
 * creates once: ten players, one artifact per enum value, five coaches, team stats and daily
 * contracts. The current team is simply the first four generated players, and the selected coaches
 * are the first two coaches. Two string fields hold the state the user can switch: the rank filter
 * and the artifact tab. Parameterless setters change these fields, the IsXSelected flags compare
 * them to fixed strings, and GetFilteredPlayers and GetFilteredArtifacts rebuild the visible lists
 * from them on every call. The remaining helpers map ranks and artifact types to CSS classes,
 * labels, roles and symbols, and GetArtifactForSlot cycles through the artifacts by slot index.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.WebUI.Components.FantasyLeague;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.AltFantasy;

/// <summary>
/// Отдельный компонент конструктора команды фэнтези.
/// Задача блока — визуально и функционально повторить основной CreateFantasyTeamComponent,
/// но с альтернативной презентацией (другая подача интерфейса без изменения исходного блока).
/// </summary>
public class AltCreateFantasyTeamComponentBase : ComponentBase
{
    /// <summary>
    /// Название команды, которое показывается в верхней панели.
    /// </summary>
    protected string TeamName { get; set; } = "SHADOW SYNDICATE";

    /// <summary>
    /// Текст под названием команды в верхней панели.
    /// </summary>
    protected string OwnerTitle { get; set; } = "MASTER STRATEGIST, Lv. 35";

    /// <summary>
    /// Количество монет в верхней панели.
    /// </summary>
    protected int Coins { get; set; } = 15420;

    /// <summary>
    /// Количество кристаллов в верхней панели.
    /// </summary>
    protected int Crystals { get; set; } = 87;

    /// <summary>
    /// Полный список доступных команду участников в селекторе.
    /// </summary>
    protected List<PlayerFantasyCard> AvailablePlayers { get; set; } = [];

    /// <summary>
    /// Выбранные участники, которые попадают в текущий состав команды.
    /// </summary>
    protected List<PlayerFantasyCard> TeamSlots { get; set; } = [];

    /// <summary>
    /// Полный список доступных артефактов.
    /// </summary>
    protected List<FantasyLeagueArtifactDto> AvailableArtifacts { get; set; } = [];

    /// <summary>
    /// Полный список доступных тренеров.
    /// </summary>
    protected List<AltCoachCard> AvailableCoaches { get; set; } = [];

    /// <summary>
    /// Выбранные тренеры, которые применяются к составу команды.
    /// </summary>
    protected List<AltCoachCard> SelectedCoaches { get; set; } = [];

    /// <summary>
    /// Общие показатели команды, выводимые в правой колонке.
    /// </summary>
    protected List<(string Label, string Value)> TeamStats { get; set; } = [];

    /// <summary>
    /// Состояние ежедневных контрактов.
    /// </summary>
    protected List<(string Title, bool IsDone)> Contracts { get; set; } = [];

    /// <summary>
    /// These flags compare against the exact upper-case strings that SetRankAll, SetRankLegendary
    /// and SetRankRare store. Any other value passed to SetRankFilter leaves all three flags false.
    /// </summary>
    protected bool IsRankAllSelected => SelectedRankFilter == "ALL";

    protected bool IsRankLegendarySelected => SelectedRankFilter == "LEGENDARY";

    protected bool IsRankRareSelected => SelectedRankFilter == "RARE";

    /// <summary>
    /// Текущий фильтр игроков по рангу: ALL / LEGENDARY / RARE.
    /// </summary>
    protected string SelectedRankFilter { get; set; } = "ALL";

    /// <summary>
    /// Текущая вкладка панели артефактов: LEVEL / ALPHA / POWER.
    /// </summary>
    protected string SelectedArtifactTab { get; set; } = "LEVEL";

    /// <summary>
    /// These flags mirror the rank flags for the artifact tab. A tab string other than LEVEL, ALPHA
    /// or POWER leaves all three false, and GetFilteredArtifacts then sorts it the same way as
    /// LEVEL.
    /// </summary>
    protected bool IsArtifactLevelSelected => SelectedArtifactTab == "LEVEL";

    protected bool IsArtifactAlphaSelected => SelectedArtifactTab == "ALPHA";

    protected bool IsArtifactPowerSelected => SelectedArtifactTab == "POWER";

    /// <summary>
    /// The order matters here: TeamSlots and SelectedCoaches are taken from lists generated just
    /// before them, so moving a Take above its generator would leave that selection empty.
    /// </summary>
    protected override void OnInitialized()
    {
        AvailablePlayers = GeneratePlayers();
        // Take(4).ToList() creates a separate list, so adding or removing entries in
        // AvailablePlayers later does not change which entries the slot list holds.
        TeamSlots = AvailablePlayers.Take(4).ToList();

        AvailableArtifacts = GenerateArtifacts();
        AvailableCoaches = GenerateCoaches();
        // Of the five generated coaches, the first two become the selected ones.
        SelectedCoaches = AvailableCoaches.Take(2).ToList();

        TeamStats = GenerateTeamStats();
        Contracts = GenerateContracts();
    }

    /// <summary>
    /// Возвращает артефакт для конкретного слота в составе.
    /// Если артефактов нет, возвращается заглушка.
    /// </summary>
    protected FantasyLeagueArtifactDto GetArtifactForSlot(int slotIndex)
    {
        // With no artifacts, each call builds a new placeholder whose DateCreated is the current
        // UTC time, so two calls never return the same instance.
        if (AvailableArtifacts.Count == 0)
        {
            return new FantasyLeagueArtifactDto
            {
                LeagueId = 0,
                ArtifactName = "Нет артефакта",
                Lore = "Артефакт не выбран",
                Points = 0,
                ArtifactType = FantasyArtifactTypes.Default,
                ArtifactDescription = string.Empty,
                Active = true,
                SortOrder = 0,
                DateCreated = DateTime.UtcNow
            };
        }

        // The modulo wraps slot indexes around the artifact list. For example, with 5 artifacts,
        // slot 7 gets index 2. A negative slotIndex gives a negative remainder in C#, so slot
        // indexes are expected to be zero or greater.
        var index = slotIndex % AvailableArtifacts.Count;
        return AvailableArtifacts[index];
    }

    /// <summary>
    /// Перевод редкости в CSS-класс для рамки карточки.
    /// </summary>
    protected string GetRankClass(FantasyCardRank rank)
    {
        // Every rank not listed here, including Common, falls through to "common".
        return rank switch
        {
            FantasyCardRank.Legendary => "legendary",
            FantasyCardRank.Epic => "epic",
            FantasyCardRank.Rare => "rare",
            _ => "common"
        };
    }

    /// <summary>
    /// Текстовое имя редкости для подписей на карточках.
    /// </summary>
    protected string GetRankLabel(FantasyCardRank rank)
    {
        return rank switch
        {
            FantasyCardRank.Legendary => "Legendary",
            FantasyCardRank.Epic => "Epic",
            FantasyCardRank.Rare => "Rare",
            _ => "Common"
        };
    }

    /// <summary>
    /// Простая оценка "уровня" для карточки игрока на основе его стартового рейтинга.
    /// Это визуальный коэффициент, который используется только в интерфейсе.
    /// </summary>
    protected int GetPlayerLevel(PlayerFantasyCard playerCard)
    {
        // The level is the starting rating divided by 10 and rounded half away from zero. For
        // example, 1540 gives 154 and 1365 gives 136.5, which rounds to 137. Math.Max keeps the
        // level at 1 or higher for zero or negative ratings. The card component divides by 35
        // instead, so the two show different levels for the same player.
        var levelFromRating = (int)Math.Round(playerCard.StartingElo / 10m, MidpointRounding.AwayFromZero);
        return Math.Max(1, levelFromRating);
    }

    /// <summary>
    /// Возвращает внятную роль для игрока в фэнтези-интерфейсе.
    /// </summary>
    protected string GetPlayerRole(FantasyCardRank rank)
    {
        return rank switch
        {
            FantasyCardRank.Legendary => "Elite Strategist",
            FantasyCardRank.Epic => "Master Tactician",
            FantasyCardRank.Rare => "Sharp Analyst",
            _ => "Rookie Player"
        };
    }

    /// <summary>
    /// Инициалы для мини-стикера на карточке игрока.
    /// </summary>
    protected string GetInitials(string name)
    {
        // A null, empty or whitespace-only name yields "?" and never reaches the Split call below.
        if (string.IsNullOrWhiteSpace(name))
        {
            return "?";
        }

        // Only the space character separates words, and RemoveEmptyEntries drops repeated spaces.
        // For example, "  Night   Keeper " splits into two parts, but tabs do not split words.
        var parts = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 1)
        {
            // A single word gives only its first character, in upper case.
            return parts[0][..1].ToUpperInvariant();
        }

        // With two or more words, the middle words are ignored. For example, "Night Archive
        // Keeper" gives "NK".
        var firstInitial = parts[0][..1];
        var lastInitial = parts[^1][..1];
        return $"{firstInitial}{lastInitial}".ToUpperInvariant();
    }

    /// <summary>
    /// Any string is accepted. Only "LEGENDARY" and "RARE" actually narrow the player list, and
    /// every other value behaves like ALL.
    /// </summary>
    protected void SetRankFilter(string rankFilter)
    {
        SelectedRankFilter = rankFilter;
    }

    protected void SetRankAll()
    {
        SetRankFilter("ALL");
    }

    protected void SetRankLegendary()
    {
        SetRankFilter("LEGENDARY");
    }

    protected void SetRankRare()
    {
        SetRankFilter("RARE");
    }

    /// <summary>
    /// Формирует список игроков для отображения с учетом текущего фильтра.
    /// </summary>
    protected List<PlayerFantasyCard> GetFilteredPlayers()
    {
        // The default branch returns AvailablePlayers itself, not a copy, while the filtered
        // branches return new lists. Epic and Common players appear only under the default branch.
        return SelectedRankFilter switch
        {
            "LEGENDARY" => AvailablePlayers
                .Where(card => card.Rank == FantasyCardRank.Legendary)
                .ToList(),
            "RARE" => AvailablePlayers
                .Where(card => card.Rank == FantasyCardRank.Rare)
                .ToList(),
            _ => AvailablePlayers
        };
    }

    /// <summary>
    /// Any string is accepted here. Values other than ALPHA and POWER are sorted like LEVEL.
    /// </summary>
    protected void SetArtifactTab(string artifactTab)
    {
        SelectedArtifactTab = artifactTab;
    }

    protected void SetArtifactLevel()
    {
        SetArtifactTab("LEVEL");
    }

    protected void SetArtifactAlpha()
    {
        SetArtifactTab("ALPHA");
    }

    protected void SetArtifactPower()
    {
        SetArtifactTab("POWER");
    }

    protected List<FantasyLeagueArtifactDto> GetFilteredArtifacts()
    {
        // Every tab first puts artifacts that the helper reports as Cyprus artifacts (key 0) ahead
        // of all others (key 1). Within each group, ALPHA sorts by name, POWER sorts by points
        // from high to low, and LEVEL or any unknown tab sorts by SortOrder. Each call returns a
        // new sorted list.
        return SelectedArtifactTab switch
        {
            "ALPHA" => AvailableArtifacts
                .OrderBy(artifact => !CyprusFantasyHelper.IsCyprusArtifact(artifact.ArtifactType) ? 1 : 0)
                .ThenBy(artifact => artifact.ArtifactName)
                .ToList(),
            "POWER" => AvailableArtifacts
                .OrderBy(artifact => !CyprusFantasyHelper.IsCyprusArtifact(artifact.ArtifactType) ? 1 : 0)
                .ThenByDescending(artifact => artifact.Points)
                .ToList(),
            _ => AvailableArtifacts
                .OrderBy(artifact => !CyprusFantasyHelper.IsCyprusArtifact(artifact.ArtifactType) ? 1 : 0)
                .ThenBy(artifact => artifact.SortOrder)
                .ToList()
        };
    }

    /// <summary>
    /// Default and any type not listed share the same symbol, so an unmapped type cannot be told
    /// apart from Default.
    /// </summary>
    protected string GetArtifactSymbol(FantasyArtifactTypes artifactType)
    {
        return artifactType switch
        {
            FantasyArtifactTypes.Default => "✶",
            FantasyArtifactTypes.Dagger => "⚔",
            FantasyArtifactTypes.Dice => "⚅",
            FantasyArtifactTypes.Lotus => "✦",
            FantasyArtifactTypes.Star => "✹",
            FantasyArtifactTypes.Time => "◉",
            FantasyArtifactTypes.Balance => "⚖",
            FantasyArtifactTypes.Target => "◎",
            FantasyArtifactTypes.Seven => "7",
            FantasyArtifactTypes.Eye => "◌",
            FantasyArtifactTypes.Coffee => "☕",
            FantasyArtifactTypes.Hammer => "⚒",
            FantasyArtifactTypes.Hand => "✋",
            FantasyArtifactTypes.BlackPearl => "❖",
            FantasyArtifactTypes.HalvedPearl => "◐",
            FantasyArtifactTypes.Comet => "☄",
            FantasyArtifactTypes.Glasses => "😎",
            FantasyArtifactTypes.Olive => "🫒",
            FantasyArtifactTypes.WhiteMirror => "🪞",
            FantasyArtifactTypes.Theater => "🎭",
            FantasyArtifactTypes.Grape => "🍇",
            FantasyArtifactTypes.BlackHexagon => "⬢",
            FantasyArtifactTypes.GreenHexagon => "⬡",
            _ => "✶"
        };
    }

    /// <summary>
    /// Собирает набор показателей команды для интерфейса.
    /// </summary>
    private List<(string Label, string Value)> GenerateTeamStats()
    {
        // These figures are fixed literals and are not computed from TeamSlots or the players'
        // stats.
        return
        [
            ("WINS AS MAFIA:", "15 / 67%"),
            ("WINRATE:", "67%"),
            ("TOTAL SCORE:", "12,500"),
            ("GLOBAL RANK:", "#127")
        ];
    }

    /// <summary>
    /// The completion flags are fixed. The first two contracts are marked done and the last one is
    /// not.
    /// </summary>
    private List<(string Title, bool IsDone)> GenerateContracts()
    {
        return
        [
            ("Win 3 games as Mafia", true),
            ("Score 500+ points", true),
            ("Complete tournament", false)
        ];
    }

    private List<PlayerFantasyCard> GeneratePlayers()
    {
        // Each seed is a name, a rank and a starting rating. A seed's position in the array sets
        // its Id and the cyclic stats derived below, so reordering seeds changes those values.
        var seeds = new[]
        {
            ("Дон Фальконе", FantasyCardRank.Legendary, 1540m),
            ("Леди в Красном", FantasyCardRank.Legendary, 1520m),
            ("Мастер-Детектив", FantasyCardRank.Epic, 1100m),
            ("Проф. Ксавьер", FantasyCardRank.Epic, 1090m),
            ("Северный Шериф", FantasyCardRank.Rare, 1365m),
            ("Ночной Архив", FantasyCardRank.Common, 1280m),
            ("Капитан Вето", FantasyCardRank.Legendary, 1525m),
            ("Док Версия", FantasyCardRank.Epic, 1122m),
            ("Мистер Кейс", FantasyCardRank.Rare, 1340m),
            ("Тихий Механик", FantasyCardRank.Common, 1030m)
        };

        var list = new List<PlayerFantasyCard>();
        for (var i = 0; i < seeds.Length; i++)
        {
            var (name, rank, elo) = seeds[i];
            // Ids are 1-based. The same id also sets IdInOrg (7000 + id) and StartingEloPosition.
            var id = i + 1;
            // The stats are derived from the index i using modulo, so they repeat in cycles. For
            // example, at i = 7: WinRate = 50 + 7 % 6 = 51, Top3 = 35 + 7 % 5 = 37, AvgLx = 0.4 +
            // 0.21 = 0.61, and EloTotal is the rating times 11.
            list.Add(new PlayerFantasyCard
            {
                PlayerInfo = new()
                {
                    PlayerId = id,
                    Name = name,
                    Organization = CalnoLix.Models.MafiaOrganizations.Polemica,
                    IdInOrg = 7000 + id,
                    AvatarUrl = null
                },
                EloRegion = CalnoLix.Utils.Regions.Armenia,
                StartingElo = elo,
                StartingEloPosition = id,
                StartingWinRate = 50 + i % 6,
                StartingTop3 = 35 + i % 5,
                StartingTop10 = 68 + i % 8,
                StartingTournamentsCountLast3Month = 4 + i % 4,
                StartingEloTotal = elo * 11,
                StartingEloTotalPosition = 20 + i,
                StartingTournamentsCountLast6Month = 8 + i % 4,
                StartingTournamentsCountLast12Month = 14 + i % 7,
                StartingWinRateRed = 48 + i % 5,
                StartingWinRateBlack = 46 + i % 5,
                StartingFirstKilledRate = 12 + i % 6,
                StartingAvgLx = 0.4m + i * 0.03m,
                StartingGamesWithAddPointsRate = 18 + i % 6,
                StartingGamesRedWithAddPointsRate = 19 + i % 6,
                StartingGamesBlackWithAddPointsRate = 17 + i % 5,
                Rank = rank
            });
        }

        return list;
    }

    /// <summary>
    /// Генерация артефактов для текущей лиги фэнтези.
    /// Заполняем таблицу одноименными строками из enum без внешней зависимости.
    /// </summary>
    private List<FantasyLeagueArtifactDto> GenerateArtifacts()
    {
        // One artifact is created per enum value, in the order Enum.GetValues returns them. Id and
        // SortOrder are i + 1, Points is 4 + i, and DateCreated moves i days back from now. For
        // example, the third value gets Id 3, Points 6 and a date two days ago.
        var list = new List<FantasyLeagueArtifactDto>();
        // Enum.GetValues returns the values ordered by their underlying numbers, so that numeric
        // order sets the artifact ids and points.
        var values = Enum.GetValues<FantasyArtifactTypes>();

        for (var i = 0; i < values.Length; i++)
        {
            var type = values[i];
            var name = BuildArtifactName(type);
            list.Add(new FantasyLeagueArtifactDto
            {
                Id = i + 1,
                LeagueId = 1,
                ArtifactName = name,
                Lore = $"Символ {name} усиливает ключевой параметр состава.",
                Points = 4 + i,
                ArtifactType = type,
                ArtifactDescription = $"Бонус к стратегии и стабильности. Тип: {type}",
                ArtifactImage = null,
                Active = true,
                SortOrder = i + 1,
                DateCreated = DateTime.UtcNow.AddDays(-i)
            });
        }

        return list;
    }

    /// <summary>
    /// The five coaches are fixed. OnInitialized selects the first two, so reordering this list
    /// changes which coaches are selected.
    /// </summary>
    private List<AltCoachCard> GenerateCoaches()
    {
        return
        [
            new AltCoachCard { Name = "Стратег", Position = "Главный Тренер", BonusText = "VP к игрокам текущей команды в турнирах", BonusValue = 15, Level = 40 },
            new AltCoachCard { Name = "Аналитик", Position = "Аналитик данных", BonusText = "к точности прогнозов", BonusValue = 10, Level = 38 },
            new AltCoachCard { Name = "Мастер Пейс", Position = "Темп и контроль", BonusText = "к темпу игры", BonusValue = 8, Level = 35 },
            new AltCoachCard { Name = "Док Сигма", Position = "Ментор", BonusText = "к устойчивости", BonusValue = 7, Level = 36 },
            new AltCoachCard { Name = "Коуч Вега", Position = "Тактика финалов", BonusText = "к винрейту финала", BonusValue = 10, Level = 39 }
        ];
    }

    private string BuildArtifactName(FantasyArtifactTypes artifactType)
    {
        // A space is inserted before each upper-case letter that follows a non-upper-case
        // character. For example, "BlackPearl" becomes "Black Pearl", while consecutive capitals
        // stay together, so "ABc" stays "ABc".
        var raw = artifactType.ToString();
        var chars = new List<char>();
        for (var i = 0; i < raw.Length; i++)
        {
            var current = raw[i];
            if (i > 0 && char.IsUpper(current) && !char.IsUpper(raw[i - 1]))
            {
                chars.Add(' ');
            }

            chars.Add(current);
        }

        return new string(chars.ToArray());
    }
}
