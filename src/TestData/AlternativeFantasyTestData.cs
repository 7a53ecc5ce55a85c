/*
 * Builds fixed in-memory fantasy league samples: ten player cards, five coach cards and sixteen
 * artifacts, each list created anew on every call. Player cards and artifacts come from private
 * factory helpers. These take a few varying values and fill every other field from constants or
 * simple arithmetic on those values. Coach cards are written out in full. Only the artifact
 * creation time depends on when the code runs.
 */
using CalnoLix.WebUI.Components.FantasyLeague;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Utils;

namespace CalnoLix.WebUI.TestData
{
    /// <summary>
    /// Holds no state, and each Generate method allocates new objects, so changes to a returned
    /// list do not affect later calls.
    /// </summary>
    public static class AlternativeFantasyTestData
    {
        // Тестовые данные для игроков
        public static List<PlayerFantasyCard> GenerateTestPlayerCards()
        {
            // Ids run from 1 to 10 in list order, and Elo and win rate fall as the id rises. Ranks
            // come in tiers of two Legendary, two Epic, three Rare and three Uncommon cards.
            return new List<PlayerFantasyCard>
            {
                CreatePlayer("Дон Фальконе", 1, FantasyCardRank.LEGENDARY, 1200m, 56.5m, 60.0m, 80.0m),
                CreatePlayer("Леди в Красном", 2, FantasyCardRank.LEGENDARY, 1180m, 55.0m, 58.0m, 75.0m),
                CreatePlayer("Мастер-Детектив", 3, FantasyCardRank.EPIC, 1100m, 53.0m, 50.0m, 65.0m),
                CreatePlayer("Проф. Ксавьер", 4, FantasyCardRank.EPIC, 1090m, 52.5m, 48.0m, 62.0m),
                CreatePlayer("Оракул", 5, FantasyCardRank.RARE, 1000m, 50.0m, 40.0m, 55.0m),
                CreatePlayer("Тень", 6, FantasyCardRank.RARE, 980m, 49.5m, 38.0m, 52.0m),
                CreatePlayer("Шериф Купер", 7, FantasyCardRank.RARE, 970m, 49.0m, 35.0m, 50.0m),
                CreatePlayer("Капитан Прайс", 8, FantasyCardRank.UNCOMMON, 900m, 48.0m, 30.0m, 45.0m),
                CreatePlayer("Счастливчик", 9, FantasyCardRank.UNCOMMON, 880m, 47.0m, 28.0m, 42.0m),
                CreatePlayer("Новичок", 10, FantasyCardRank.UNCOMMON, 850m, 45.0m, 25.0m, 40.0m)
            };
        }

        /// <summary>
        /// Fills every field not passed in from constants or arithmetic on the arguments. IdInOrg
        /// is the id plus 1000, so player 3 gets 1003. Total Elo is ten times the starting Elo, so
        /// 1200 becomes 12000. Both Elo positions equal the id, so the list is already in position
        /// order.
        /// </summary>
        private static PlayerFantasyCard CreatePlayer(string name, int id, FantasyCardRank rank, decimal elo, decimal winRate, decimal top3, decimal top10)
        {
            // Red and black win rates sit two points above and below the overall rate, so 56.5
            // yields 58.5 and 54.5. Tournament counts for 3, 6 and 12 months are fixed at 5, 10
            // and 20. The remaining rates and the average are identical on every card.
            return new PlayerFantasyCard
            {
                PlayerInfo = new MafiaPlayerInfoDto { PlayerId = id, Name = name, Organization = MafiaOrganizations.None, IdInOrg = id + 1000, AvatarUrl = null },
                EloRegion = Regions.Europe,
                StartingElo = elo,
                StartingEloPosition = id,
                StartingWinRate = winRate,
                StartingTop3 = top3,
                StartingTop10 = top10,
                StartingTournamentsCountLast3Month = 5,
                StartingEloTotal = elo * 10m,
                StartingEloTotalPosition = id,
                StartingTournamentsCountLast6Month = 10,
                StartingTournamentsCountLast12Month = 20,
                StartingWinRateRed = winRate + 2m,
                StartingWinRateBlack = winRate - 2m,
                StartingFirstKilledRate = 15.0m,
                StartingAvgLx = 0.5m,
                StartingGamesWithAddPointsRate = 20.0m,
                StartingGamesRedWithAddPointsRate = 22.0m,
                StartingGamesBlackWithAddPointsRate = 18.0m,
                Rank = rank
            };
        }

        // Тестовые данные для тренеров
        public static List<CoachCard> GenerateTestCoaches()
        {
            // Levels fall from 40 to 30 down the list, and each BonusValue holds the size of the
            // percentage named in its description.
            return new List<CoachCard>
            {
                new CoachCard
                {
                    Name = "Стратег",
                    Role = "Главный Тренер",
                    BonusDescription = "+15% VP к игрокам текущей команды в турнирах",
                    BonusValue = 15m,
                    Level = 40,
                    AvatarUrl = null
                },
                new CoachCard
                {
                    Name = "Аналитик",
                    Role = "Аналитик данных",
                    BonusDescription = "+10% к точности прогнозов",
                    BonusValue = 10m,
                    Level = 38,
                    AvatarUrl = null
                },
                new CoachCard
                {
                    Name = "Психолог",
                    Role = "Ментор",
                    BonusDescription = "-10% WINRATE в раундах на вылет",
                    BonusValue = 10m,
                    Level = 35,
                    AvatarUrl = null
                },
                new CoachCard
                {
                    Name = "Мотиватор",
                    Role = "Тим-лид",
                    BonusDescription = "+5% к боевому духу",
                    BonusValue = 5m,
                    Level = 32,
                    AvatarUrl = null
                },
                new CoachCard
                {
                    Name = "Тактик",
                    Role = "Помощник тренера",
                    BonusDescription = "+12% к защите в ночную фазу",
                    BonusValue = 12m,
                    Level = 30,
                    AvatarUrl = null
                }
            };
        }

        // Тестовые данные для артефактов
        public static List<FantasyLeagueArtifactDto> GenerateTestArtifacts()
        {
            // Each artifact uses a different FantasyArtifactTypes member, with points ranging from
            // 7.5 to 25.
            return new List<FantasyLeagueArtifactDto>
            {
                CreateArtifact(FantasyArtifactTypes.IdealGames, "Идеальные Игры", "Дарует способность проводить идеальные игры.", 25.0m),
                CreateArtifact(FantasyArtifactTypes.BicepsSashko, "Бицепс Гиганта", "Символ силы и выносливости.", 20.0m),
                CreateArtifact(FantasyArtifactTypes.AlliotCubes, "Кубики Фортуны", "Удача всегда на твоей стороне.", 15.5m),
                CreateArtifact(FantasyArtifactTypes.DocTrick, "Трюк Фокусника", "Хитроумная уловка, способная перевернуть игру.", 18.0m),
                CreateArtifact(FantasyArtifactTypes.MangoMarker, "Маркер Летописца", "Яркий след в истории партии.", 10.0m),
                CreateArtifact(FantasyArtifactTypes.KuklyMouse, "Мышка Тихони", "Тихий, но важный элемент стратегии.", 12.5m),
                CreateArtifact(FantasyArtifactTypes.MagistrateLoki, "Магистрат Судьи", "Закон и порядок в хаосе мафии.", 22.0m),
                CreateArtifact(FantasyArtifactTypes.AmericaAttention, "Внимательность Наблюдателя", "Ничто не скроется от твоего взора.", 19.5m),
                CreateArtifact(FantasyArtifactTypes.FlashSevenDigit, "Семерка Молнии", "Скорость принятия решений.", 14.0m),
                CreateArtifact(FantasyArtifactTypes.LogicRing, "Кольцо Логики", "Артефакт для построения безупречных версий.", 16.5m),
                CreateArtifact(FantasyArtifactTypes.GiraffeBeer, "Пиво Великана", "Расслабляет, но не дает потерять бдительность.", 8.0m),
                CreateArtifact(FantasyArtifactTypes.ProffHammer, "Молот Кузнеца", "Весомый аргумент в споре.", 24.0m),
                CreateArtifact(FantasyArtifactTypes.FiveSecondFive, "Пятюня 22", "Дружеская поддержка в нужный момент.", 9.0m),
                CreateArtifact(FantasyArtifactTypes.BronyakDance, "Танец Плясуна", "Запутывает врагов непредсказуемыми движениями.", 11.0m),
                CreateArtifact(FantasyArtifactTypes.AntoshaBanana, "Банан Обезьянки", "Сладкая победа.", 7.5m),
                CreateArtifact(FantasyArtifactTypes.RataRevenge, "Месть Незнакомки", "Холодное блюдо, которое подают вовремя.", 23.0m)
            };
        }

        /// <summary>
        /// Takes only type, name, lore and points; every other field is constant or derived from
        /// these.
        /// </summary>
        private static FantasyLeagueArtifactDto CreateArtifact(FantasyArtifactTypes type, string name, string lore, decimal points)
        {
            // Every artifact belongs to league 1 and is active. The description joins name and
            // lore, so the logic ring entry reads "Артефакт: Кольцо Логики. Артефакт для
            // построения безупречных версий.". SortOrder copies the enum member's underlying
            // integer, so sorting by it follows the enum values rather than this list's order.
            // DateCreated takes the local time at each call, so separate calls give different
            // timestamps.
            return new FantasyLeagueArtifactDto
            {
                LeagueId = 1,
                ArtifactName = name,
                Lore = lore,
                Points = points,
                ArtifactType = type,
                ArtifactDescription = $"Артефакт: {name}. {lore}",
                Active = true,
                SortOrder = (int)type,
                DateCreated = DateTime.Now
            };
        }
    }
}
