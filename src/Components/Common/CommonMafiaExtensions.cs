/*
 * Extension and helper methods for HttpClient that call the backend's JSON endpoints, plus pure
 * functions that turn ratings, tournament quality, percentile positions, regions and organizations
 * into display text, CSS classes and inline colour styles. Every network helper POSTs a JSON body.
 * Some return null on a non-success status; others call EnsureSuccessStatusCode and throw. The
 * colour helpers chain: a numeric value is first bucketed into an enum, and the enum's underlying
 * integer is then scaled into an rgb string. The helpers share no state, so they can be called in
 * any order.
 */
using System.Net.Http.Json;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Utils;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public static class CommonMafiaExtensions
{
    /// <summary>
    /// Sends a UserDto with the given uid, optional email and the User role as the lookup body. A
    /// non-success status yields null instead of an exception.
    /// </summary>
    public static async Task<UserDto?> GetUserByUid(this HttpClient httpClient, string uid, string? email = null)
    {
        var response = await httpClient.PostAsJsonAsync("api/user_get_by_uid", new UserDto(uid, email, UserRoles.User));
        
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<UserDto>();
        }
        
        return null;
    }
    
    /// <summary>
    /// Returns false without any request when the email is null or empty. Otherwise it sends an
    /// empty uid, the Marketer role, the subscription end date and the payment type, and reports
    /// only whether the status was a success.
    /// </summary>
    public static async Task<bool> SubscribeUser(this HttpClient httpClient, string? email, DateTime subscriptionFinishDate, PaymentType lastPaymentType)
    {
        if (string.IsNullOrEmpty(email))
        {
            return false;
        }
        
        var user = new UserDto(string.Empty, email, UserRoles.Marketer, null, subscriptionFinishDate, lastPaymentType);

        var response = await httpClient.PostAsJsonAsync("api/subscribe_user", user);

        return response.IsSuccessStatusCode;
    }

    /// <summary>
    /// Получает информацию об игроке по его ID
    /// </summary>
    /// <param name="httpClient">HTTP-клиент для выполнения запросов</param>
    /// <param name="playerId">ID игрока</param>
    /// <returns>Информация об игроке или null, если игрок не найден</returns>
    public static async Task<MafiaPlayerInfoDto?> GetMafiaPlayerInfoByPlayerId(this HttpClient httpClient,
        int playerId)
    {
        // Id 0 is answered locally with the shared AnyPlayerDto, so no request is made for it.
        if (playerId == 0)
        {
            return MafiaPlayerInfoDto.AnyPlayerDto;
        }

        // The body is the bare integer serialized as JSON, not a wrapper object.
        var response = await httpClient.PostAsJsonAsync("api/player_get_by_id", playerId);

        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<MafiaPlayerInfoDto>();
        }

        return null;
    }
    
    public static async Task<List<EloRatingByTournamentDto>> SelectEloRatingByTournament(this HttpClient httpClient, int tournamentId, int[] playerIds, MafiaEloType eloType = MafiaEloType.Default)
    {
        // Skip 0 with Count equal to the number of ids asks for every requested player in one
        // page. The leading slash makes the path resolve from the host root of BaseAddress rather
        // than from any path it carries.
        var response = await httpClient.PostAsJsonAsync("/api/elo_select_by_tournament", new SelectElosFilterDto
        {
            TournamentId = tournamentId,
            PlayerIds = playerIds,
            EloType = eloType,
            Region = null,
            Skip = 0,
            Count = playerIds.Length
        });
        
        response.EnsureSuccessStatusCode();
        
        // A JSON null body is turned into an empty list, so callers never get null here.
        return (await response.Content.ReadFromJsonAsync<List<EloRatingByTournamentDto>>()) ?? [];
    }
    
    public static async Task<IndividualPlayerStatisticsDto?> GetIndividualPlayerStatistics(this HttpClient httpClient,
        GetPlayerStatisticsFilter filter)
    {
        // Unlike the user and player lookups, a non-success status throws HttpRequestException
        // here instead of returning null.
        var response = await httpClient.PostAsJsonAsync("api/players_get_individual_statistics_by_id", filter);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<IndividualPlayerStatisticsDto>();
    }
    
    /// <summary>
    /// Integer division gives stepped colours rather than a smooth gradient. For example, status 2
    /// gives r = 255 - 510/5 = 153 and g = 102, and status 1 gives r = 204 and g = 51.
    /// </summary>
    public static string GetColorByEloStatus(EloStatusEnum status)
    {
        // EloStatusEnum: от 0 до 5, где 5 — самый хороший
        // Преобразуем статус в цвет от зелёного (твёрдый) к жёлтому (средний) к красному (плохой)
        // Чем больше статус, тем ближе к зелёному, чем меньше — тем ближе к красному цвету

        int max = 5;
        int value = (int)status;

        // Чем больше статус — тем зеленее, чем меньше — тем краснее.
        // Плавный градиент: от красного (0) через жёлтый (2.5) к зелёному (5)
        // Для 0 — максимально красный, для 5 — максимально зелёный

        // Для градиента "красный→жёлтый→зелёный"
        // Для r: при value=0 → 255, 2.5 → 127, 5 → 0
        int r = 255 - (value * 255 / max);

        // Для g: при value=0 → 0, 2.5 → 127, 5 → 255
        int g = (value * 255 / max);

        // Для b — всегда 0
        int b = 0;
        
        return $"rgb({r}, {g}, {b})";
    }
    
    public static string GetEloTextStyle(double elo)
    {
        // The explicit double-to-decimal cast throws OverflowException for NaN, infinity or
        // magnitudes beyond decimal's range.
        return "color: " + GetColorByEloStatus(EloRatingByTournamentDto.GetEloStatus((decimal)elo)) + ";";
    }
    
    public static string GetOrganizationCardClass(MafiaOrganizations org)
    {
        // AML, MC and any other organization get only the base card class with no background
        // class.
        return org switch
        {
            MafiaOrganizations.iMafia => "mafia-background-imafia mafia-organization-card",
            MafiaOrganizations.FIIM => "mafia-background-fiim mafia-organization-card",
            MafiaOrganizations.EG => "mafia-background-eg mafia-organization-card",
            MafiaOrganizations.MafGame => "mafia-background-mafgame mafia-organization-card",
            MafiaOrganizations.CLM => "mafia-background-clm mafia-organization-card",
            _ => "mafia-organization-card"
        };
    }
    
    public static TournamentQualityEnum GetEnumOfTournamentQuality(double quality)
    {
        // Smaller values rank higher, and the thresholds are tested in ascending order so the
        // first match wins. For example, 0.06 passes 0.03 and 0.05 and matches 0.08, giving High,
        // and any negative value is Maximal. NaN matches no relational pattern and falls through
        // to Minimal.
        return quality switch
        {
            <= 0.03 => TournamentQualityEnum.Maximal,
            <= 0.05 => TournamentQualityEnum.VeryHigh,
            <= 0.08 => TournamentQualityEnum.High,
            <= 0.11 => TournamentQualityEnum.AboveAverage,
            <= 0.14 => TournamentQualityEnum.Average,
            <= 0.17 => TournamentQualityEnum.BelowAverage,
            <= 0.2 => TournamentQualityEnum.Low,
            _ => TournamentQualityEnum.Minimal
        };
    }
    
    public static string GetTournamentQualityText(double quality)
    {
        var tournamentQuality = GetEnumOfTournamentQuality(quality);
        
        // The throwing arm cannot be reached from a double input, because
        // GetEnumOfTournamentQuality only returns the eight listed values.
        return tournamentQuality switch
        {
            TournamentQualityEnum.Maximal => "Максимальный",
            TournamentQualityEnum.VeryHigh => "Очень высокий",
            TournamentQualityEnum.High => "Высокий",
            TournamentQualityEnum.AboveAverage => "Выше среднего",
            TournamentQualityEnum.Average => "Средний",
            TournamentQualityEnum.BelowAverage => "Ниже среднего",
            TournamentQualityEnum.Low => "Низкий",
            TournamentQualityEnum.Minimal => "Минимальный",
            _ => throw new ArgumentOutOfRangeException(nameof(tournamentQuality), tournamentQuality, null)
        };
    }
    
    public static string GetColorByTournamentQuality(TournamentQualityEnum tournamentQuality)
    {
        // The underlying enum value is scaled against 7, and green is capped at 200 instead of
        // 255. For example, a value of 3 gives r = 255 - 765/7 = 146 and g = 600/7 = 85 with
        // integer division.
        int max = 7;
        int value = (int)tournamentQuality;
        
        // Плавный градиент: от зелёного (7) через жёлтый (3.5) к красному (0)
        // Чем больше значение — тем ближе к зелёному, чем меньше — тем ближе к красному
        // Для 0 — максимально красный, для 7 — максимально зелёный

        // Для градиента "красный→жёлтый→зелёный"
        // Для r: при value=0 → 255, 3.5 → 127, 7 → 0
        int r = 255 - (value * 255 / max);

        // Для g: при value=0 → 0, 3.5 → 100, 7 → 200
        int g = (value * 200 / max);

        // Для b — всегда 0
        int b = 0;

        return $"rgb({r}, {g}, {b})";
    }
    
    public static string GetTournamentQualityTextStyle(double quality)
    {
        return "color: " + GetColorByTournamentQuality(GetEnumOfTournamentQuality(quality)) + ";";
    }
    
    public static async Task<MafiaTournamentDto?> GetTournamentById(this HttpClient httpClient, int tournamentId)
    {
        var response = await httpClient.PostAsJsonAsync("api/tournaments_get_by_id", tournamentId);
        
        response.EnsureSuccessStatusCode();
        
        return await response.Content.ReadFromJsonAsync<MafiaTournamentDto>();
    }
    
    public static GlobalStatisticsTopEnum GetTopPositionInGlobalStatistics(
        Dictionary<GlobalStatisticsTopEnum, double> values,
        double value,
        bool moreIsBetter = true)
    {
        // Zero, negative values and anything up to double.Epsilon count as Top100 in both
        // directions. So when lower is better, a zero score is still ranked last rather than
        // first.
        if (value <= double.Epsilon)
        {
            return GlobalStatisticsTopEnum.Top100;
        }
        
        if (moreIsBetter)
        {
            // The values dictionary must contain keys Top1 through Top90, or the indexer throws
            // KeyNotFoundException. With moreIsBetter, thresholds are expected to fall from Top1
            // downward. For example, with Top1 = 0.9 and Top5 = 0.8, a value of 0.85 fails the
            // first test and becomes Top5.
            return value switch
            {
                _ when value >= values[GlobalStatisticsTopEnum.Top1] => GlobalStatisticsTopEnum.Top1,
                _ when value >= values[GlobalStatisticsTopEnum.Top5] => GlobalStatisticsTopEnum.Top5,
                _ when value >= values[GlobalStatisticsTopEnum.Top10] => GlobalStatisticsTopEnum.Top10,
                _ when value >= values[GlobalStatisticsTopEnum.Top25] => GlobalStatisticsTopEnum.Top25,
                _ when value >= values[GlobalStatisticsTopEnum.Top50] => GlobalStatisticsTopEnum.Top50,
                _ when value >= values[GlobalStatisticsTopEnum.Top75] => GlobalStatisticsTopEnum.Top75,
                _ when value >= values[GlobalStatisticsTopEnum.Top90] => GlobalStatisticsTopEnum.Top90,
                _ => GlobalStatisticsTopEnum.Top100
            };
        }
        else
        {
            // In this mirror branch the thresholds are expected to rise from Top1 downward, and
            // the first one the value does not exceed decides the bucket.
            return value switch
            {
                _ when value <= values[GlobalStatisticsTopEnum.Top1] => GlobalStatisticsTopEnum.Top1,
                _ when value <= values[GlobalStatisticsTopEnum.Top5] => GlobalStatisticsTopEnum.Top5,
                _ when value <= values[GlobalStatisticsTopEnum.Top10] => GlobalStatisticsTopEnum.Top10,
                _ when value <= values[GlobalStatisticsTopEnum.Top25] => GlobalStatisticsTopEnum.Top25,
                _ when value <= values[GlobalStatisticsTopEnum.Top50] => GlobalStatisticsTopEnum.Top50,
                _ when value <= values[GlobalStatisticsTopEnum.Top75] => GlobalStatisticsTopEnum.Top75,
                _ when value <= values[GlobalStatisticsTopEnum.Top90] => GlobalStatisticsTopEnum.Top90,
                _ => GlobalStatisticsTopEnum.Top100
            };
        }
    }
    
    public static string ConvertTopPercentToString(GlobalStatisticsTopEnum topPosition)
    {
        // The relational patterns compare the enum's underlying integers, so the mapping relies on
        // Top1 through Top90 being declared in increasing order. Anything above Top90 gives an
        // empty string.
        return topPosition switch
        {
            <= GlobalStatisticsTopEnum.Top1 => "топ 1%",
            <= GlobalStatisticsTopEnum.Top5 => "топ 5%",
            <= GlobalStatisticsTopEnum.Top10 => "топ 10%",
            <= GlobalStatisticsTopEnum.Top25 => "топ 25%",
            <= GlobalStatisticsTopEnum.Top50 => "топ 50%",
            <= GlobalStatisticsTopEnum.Top75 => "топ 75%",
            <= GlobalStatisticsTopEnum.Top90 => "топ 90%",
            _ => ""
        };
    }

    public static string GetClassForTopPosition(GlobalStatisticsTopEnum topPosition, bool solid = false)
    {
        if (solid)
        {
            // The solid variant uses the same ordered buckets, with a "-solid" suffix on each
            // class name.
            var res = topPosition switch
            {
                <= GlobalStatisticsTopEnum.Top1 => "top1-solid",
                <= GlobalStatisticsTopEnum.Top5 => "top5-solid",
                <= GlobalStatisticsTopEnum.Top10 => "top10-solid",
                <= GlobalStatisticsTopEnum.Top25 => "top25-solid",
                <= GlobalStatisticsTopEnum.Top50 => "top50-solid",
                <= GlobalStatisticsTopEnum.Top75 => "top75-solid",
                <= GlobalStatisticsTopEnum.Top90 => "top90-solid",
                _ => ""
            };

            return res;
        }
        
        return topPosition switch
        {
            <= GlobalStatisticsTopEnum.Top1 => "top1",
            <= GlobalStatisticsTopEnum.Top5 => "top5",
            <= GlobalStatisticsTopEnum.Top10 => "top10",
            <= GlobalStatisticsTopEnum.Top25 => "top25",
            <= GlobalStatisticsTopEnum.Top50 => "top50",
            <= GlobalStatisticsTopEnum.Top75 => "top75",
            <= GlobalStatisticsTopEnum.Top90 => "top90",
            _ => ""
        };
    }
    
    public static async Task<int> GetPlayerRankInElo(this HttpClient httpClient, int playerId, MafiaEloType eloType,
        Regions? region)
    {
        // Only one player id is sent, along with the elo type and an optional region.
        var response = await httpClient.PostAsJsonAsync("/api/elo_get_player_rank", new SelectElosFilterDto
        {
            EloType = eloType,
            Region = region,
            PlayerIds = [playerId]
        });

        response.EnsureSuccessStatusCode();

        // A JSON null body is read as int? and becomes rank 0 through GetValueOrDefault.
        return (await response.Content.ReadFromJsonAsync<int?>()).GetValueOrDefault();
    }
    
    public static bool IsRealCountry(this Countries country)
    {
        switch (country)
        {
            case Countries.None:
            case Countries.WhiteSpot:
                return false;
            default:
                // Global also counts as not real, through the default branch, so only None,
                // WhiteSpot and Global return false.
                return country != Countries.Global;
        }
    }
    
    public static bool IsRealCity(this Cities city)
    {
        switch (city)
        {
            case Cities.None:
            case Cities.Global:
            case Cities.OnlineWorld:
            case Cities.AmericaWorld:
            case Cities.EhuropeWorld:
            case Cities.AsiaWorld:
            case Cities.CaucasusWorld:
            case Cities.IsraelWorld:
            case Cities.Europe:
            case Cities.Asia:
                return false;
            default:
                // Region is excluded here in addition to the listed aggregate cities; every other
                // city is treated as real.
                return city != Cities.Region;
        }
    }
    
    public static string ToRussianName(this Regions region)
    {
        // Unlisted regions fall back to the enum's own name.
        return region switch
        {
            Regions.America => "Америка",
            Regions.Europe => "Европа",
            Regions.Ukraine => "Украина",
            Regions.Asia => "Азия",
            Regions.Caucasus => "Кавказ",
            Regions.Israel => "Израиль",
            Regions.Online => "Онлайн",
            Regions.Offline => "Оффлайн",
            Regions.Unknown => "Неизвестный",
            _ => region.ToString()
        };
    }
    
    public static string RegionToFlagClass(this Regions? region)
    {
        // Offline, null and unlisted regions get only the base class followed by a trailing space,
        // with no flag class.
        return "region-flag-medium " + region switch
        {
            Regions.America => "flag-america",
            Regions.Europe => "flag-europe",
            Regions.Ukraine => "flag-ukraine",
            Regions.Asia => "flag-asia",
            Regions.Caucasus => "flag-caucasus",
            Regions.Israel => "flag-israel",
            Regions.Online => "flag-online",
            Regions.Unknown => "flag-unknown",
            _ => ""
        };
    }
    
    public static string ToShortString(this MafiaOrganizations mafiaOrganizations)
    {
        // Unlisted organizations fall back to the enum's own name.
        return mafiaOrganizations switch
        {
            MafiaOrganizations.iMafia => "iMafia",
            MafiaOrganizations.FIIM => "FIIM",
            MafiaOrganizations.EG => "EG",
            MafiaOrganizations.MafGame => "MafGame",
            MafiaOrganizations.AML => "AML",
            MafiaOrganizations.MC => "MC",
            MafiaOrganizations.CLM => "CLM",
            _ => mafiaOrganizations.ToString()
        };
    }

}
