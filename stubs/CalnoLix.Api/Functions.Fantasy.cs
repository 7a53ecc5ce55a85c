// Part of the backend stand-in: the fantasy functions (leagues, approved players, artifacts and
// advisors, team registration and building, ranking and log), answered from the store.
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.Models.QueryResults;

namespace CalnoLix.Api;

/// <summary>
/// The Fantasy area of the stand-in: leagues (list, get, prepare, edit, delete), their approved
/// players, artifacts and advisors, team registration and building, the teams ranking and the log
/// records. A member's points are counted from the seeded games of the league's tournaments (the
/// league's own tournament, or every tournament in the league's dates) by the rules the league page
/// shows (FantasyRulesComponent): table events (+1 a win, the add and best-move points, penalties,
/// up to 10 points for the tournament place times the place multiplier) times the slot multiplier;
/// artifact and advisor events bring their points each time their condition holds in a game.
/// Editing and deleting leagues and league users, and seeing hidden leagues, need the Admin role.
/// </summary>
public partial class Functions
{
    partial void AddFantasyFunctions()
    {
        AddFantasyLeagueFunctions();
        AddFantasyTeamFunctions();
    }

    private void AddFantasyLeagueFunctions()
    {
        table["select_fantasy_leagues"] = request =>
        {
            var query = request.Body<SelectFantasyLeaguesQuery>();
            var withHidden = query.IncludeHidden && IsFantasyAdmin(request);
            return store.FantasyLeagues.Where(l => withHidden || l.Hidden != true).Select(FantasyLeagueAnswer).ToList();
        };
        table["fantasy_get_league"] = request =>
            FantasyLeagueById(request.Body<GetLeagueQuery>().LeagueId) is { } league ? FantasyLeagueAnswer(league) : Results.NotFound();
        table["select_league_approved_players"] = request =>
        {
            var league = FantasyLeagueById(request.Body<SelectLeagueApprovedPlayersQuery>().LeagueId);
            return league is null ? [] : FantasyApprovedPlayersOf(league);
        };
        table["select_league_approved_artifacts"] = request =>
        {
            var leagueId = request.Body<SelectLeagueApprovedArtifactsQuery>().LeagueId;
            return store.FantasyArtifacts.Where(a => a.LeagueId == leagueId).OrderBy(a => a.SortOrder ?? int.MaxValue).ToList();
        };
        table["select_league_approved_advisors"] = request =>
        {
            var leagueId = request.Body<SelectLeagueApprovedAdvisorsQuery>().LeagueId;
            return store.FantasyAdvisors.Where(a => a.LeagueId == leagueId).OrderBy(a => a.SortOrder ?? int.MaxValue)
                .Select(a => new FantasyLeagueAdvisorDto
                {
                    Id = a.Id, AdvisorType = a.AdvisorType, AdvisorName = a.AdvisorName, AdvisorDescription = a.AdvisorDescription,
                    AdvisorImage = a.AdvisorImage, Points = a.Points, Active = a.Active, SortOrder = a.SortOrder
                }).ToList();
        };

        table["prepare_fantasy_league"] = request =>
        {
            var command = request.Body<PrepareFantasyLeagueCommand>();
            var tournament = store.Tournament(command.TournamentId);
            if (tournament is null) return FantasyRefuse("Турнир не найден.");
            if (string.IsNullOrWhiteSpace(command.LeagueName)) return FantasyRefuse("Название лиги не может быть пустым.");
            var playerIds = command.PlayerIds.Where(id => id > 0).Distinct().ToList();
            if (playerIds.Count == 0) return FantasyRefuse("Нет игроков для лиги.");

            var league = new FantasyLeagueDto
            {
                Id = Store.NextId(store.FantasyLeagues.Select(l => l.Id)),
                Name = command.LeagueName.Trim(),
                DateStart = command.LeagueStart ?? tournament.Date,
                DateEnd = command.LeagueEnd ?? tournament.DateEnd,
                Locked = false,
                Processing = false,
                Hidden = false,
                Price = command.Price,
                PrizePool = command.PrizePool,
                PlacePointsMultiplier = command.PlacePointsMultiplier > 0 ? command.PlacePointsMultiplier : 1m,
                SlotsCount = Math.Clamp(command.SlotsCount, (byte)1, (byte)4),
                SlotMultipliers = command.SlotMultipliers.Count > 0 ? command.SlotMultipliers.ToList() : null,
                Tournament = new MafiaTournamentDto { Id = tournament.Id }
            };
            store.FantasyLeagues.Add(league);

            // The strongest players by Elo before the league take slot 1, the next group slot 2...
            var ranked = playerIds.OrderByDescending(id => FantasyEloBefore(id, MafiaEloType.OneYearV2, league.DateStart)).ThenBy(id => id).ToList();
            for (var i = 0; i < ranked.Count; i++)
            {
                store.FantasyApprovedPlayers.Add(new Store.FantasyApprovedPlayerRow
                {
                    LeagueId = league.Id,
                    PlayerId = ranked[i],
                    PossibleSlot = (byte)(1 + i * league.SlotsCount / ranked.Count)
                });
            }

            // New leagues take the artifacts (if asked) and advisors of the first seeded league.
            var template = store.FantasyLeagues.Select(l => l.Id).DefaultIfEmpty(0).Min();
            if (command.WithArtifacts)
            {
                foreach (var artifact in store.FantasyArtifacts.Where(a => a.LeagueId == template).ToList())
                {
                    store.FantasyArtifacts.Add(new FantasyLeagueArtifactDto
                    {
                        Id = Store.NextId(store.FantasyArtifacts.Select(a => a.Id)), LeagueId = league.Id, ArtifactType = artifact.ArtifactType,
                        ArtifactName = artifact.ArtifactName, ArtifactDescription = artifact.ArtifactDescription, Lore = artifact.Lore,
                        ArtifactImage = artifact.ArtifactImage, Points = artifact.Points, Active = true, SortOrder = artifact.SortOrder,
                        DateCreated = DateTime.UtcNow
                    });
                }
            }

            foreach (var advisor in store.FantasyAdvisors.Where(a => a.LeagueId == template).ToList())
            {
                store.FantasyAdvisors.Add(new Store.FantasyAdvisorRow
                {
                    Id = Store.NextId(store.FantasyAdvisors.Select(a => a.Id)), LeagueId = league.Id, AdvisorType = advisor.AdvisorType,
                    AdvisorName = advisor.AdvisorName, AdvisorDescription = advisor.AdvisorDescription, AdvisorImage = advisor.AdvisorImage,
                    Points = advisor.Points, Active = true, SortOrder = advisor.SortOrder
                });
            }

            return league.Id;
        };

        table["edit_fantasy_league_metadata"] = request =>
        {
            if (!IsFantasyAdmin(request)) return FantasyRefuse("Недостаточно прав.", StatusCodes.Status403Forbidden);
            var command = request.Body<EditFantasyLeagueMetadataCommand>();
            if (FantasyLeagueById(command.Id) is not { } league) return FantasyRefuse("Лига не найдена.", StatusCodes.Status404NotFound);
            if (!string.IsNullOrWhiteSpace(command.Name)) league.Name = command.Name.Trim();
            league.Locked = command.Locked;
            league.Processing = command.Processing;
            league.Hidden = command.Hidden;
            league.Price = command.Price;
            league.PrizePool = command.PrizePool;
            league.PlacePointsMultiplier = command.PlacePointsMultiplier > 0 ? command.PlacePointsMultiplier : 1m;
            if (command.SlotMultipliers.Count > 0) league.SlotMultipliers = command.SlotMultipliers.ToList();
            return true;
        };

        table["delete_fantasy_league"] = request =>
        {
            if (!IsFantasyAdmin(request)) return FantasyRefuse("Недостаточно прав.", StatusCodes.Status403Forbidden);
            var id = request.Body<DeleteFantasyLeagueCommand>().Id;
            if (store.FantasyLeagues.RemoveAll(l => l.Id == id) == 0) return false;
            store.FantasyApprovedPlayers.RemoveAll(p => p.LeagueId == id);
            store.FantasyArtifacts.RemoveAll(a => a.LeagueId == id);
            store.FantasyAdvisors.RemoveAll(a => a.LeagueId == id);
            store.FantasyTeams.RemoveAll(t => t.LeagueId == id);
            return true;
        };

        table["delete_fantasy_league_user"] = request =>
        {
            if (!IsFantasyAdmin(request)) return FantasyRefuse("Недостаточно прав.", StatusCodes.Status403Forbidden);
            var id = request.Body<DeleteFantasyLeagueUserCommand>().Id;
            return store.FantasyTeams.RemoveAll(t => t.UserId == id) > 0;
        };
    }

    private void AddFantasyTeamFunctions()
    {
        table["fantasy_select_league_teams"] = request =>
        {
            var query = request.Body<SelectLeagueTeamsQuery>();
            var teams = RankedFantasyTeams(query.LeagueId).Skip(Math.Max(0, query.Skip));
            return (query.Take > 0 ? teams.Take(query.Take) : teams).ToList();
        };
        table["select_league_teams_count"] = request =>
            store.FantasyTeams.Count(t => t.LeagueId == request.Body<SelectLeagueTeamsCountQuery>().LeagueId);
        table["fantasy_search_league_team_by_name"] = request =>
        {
            var query = request.Body<SearchLeagueTeamByNameQuery>();
            var ranked = RankedFantasyTeams(query.LeagueId);
            var index = string.IsNullOrWhiteSpace(query.TeamName)
                ? -1
                : ranked.FindIndex(t => t.TeamName.Contains(query.TeamName.Trim(), StringComparison.OrdinalIgnoreCase));
            return index < 0
                ? new SearchLeagueTeamByNameQueryResult()
                : new SearchLeagueTeamByNameQueryResult { TeamRank = index + 1, TeamPage = index / Math.Max(1, query.PageSize) + 1 };
        };
        table["fantasy_select_league_user_team"] = request =>
        {
            var query = request.Body<SelectLeagueUserTeamQuery>();
            var team = query.TeamId is > 0
                ? store.FantasyTeams.FirstOrDefault(t => t.Id == query.TeamId && t.LeagueId == query.LeagueId)
                : string.IsNullOrWhiteSpace(query.UserEmail)
                    ? null
                    : store.FantasyTeams.FirstOrDefault(t => t.LeagueId == query.LeagueId && SameFantasyEmail(t.UserEmail, query.UserEmail));
            // No team is an answer too: a JSON null, which the client reads as "no team".
            return team is null ? Results.Text("null", "application/json") : FantasyTeamAnswer(team);
        };
        table["select_league_log_records"] = request =>
        {
            var memberIds = request.Body<SelectLeagueLogRecordsQuery>().MemberIds ?? [];
            return store.FantasyTeams
                .SelectMany(team => team.Members.Where(m => memberIds.Contains(m.Id)).SelectMany(m => FantasyMemberLogs(team, m)))
                .ToList();
        };

        table["fantasy_register_user_and_team"] = request =>
        {
            var command = request.Body<FantasyRegisterUserAndTeamCommand>();
            if (FantasyLeagueById(command.FantasyLeagueId) is not { } league) return FantasyRefuse("Лига не найдена.", StatusCodes.Status404NotFound);
            if (string.IsNullOrWhiteSpace(command.UserEmail)) return FantasyRefuse("Пользователь не авторизован.", StatusCodes.Status401Unauthorized);
            var teamName = command.TeamName?.Trim() ?? string.Empty;
            if (teamName.Length == 0 || teamName.Length > 30) return FantasyRefuse("Название команды: от 1 до 30 символов.");
            if (league.Locked == true) return FantasyRefuse("Лига закрыта для изменений.");

            var team = store.FantasyTeams.FirstOrDefault(t => t.LeagueId == league.Id && SameFantasyEmail(t.UserEmail, command.UserEmail));
            if (team is not null)
            {
                team.TeamName = teamName;
                return team.Id;
            }

            // A paid league registers a team only once its fee is paid, and the stand-in's billing never pays.
            if (league.Price > 0) return FantasyRefuse("Регистрация в платной лиге — только после оплаты взноса.", StatusCodes.Status402PaymentRequired);

            team = new Store.FantasyTeamRow
            {
                Id = Store.NextId(store.FantasyTeams.Select(t => t.Id)),
                UserId = Store.NextId(store.FantasyTeams.Select(t => t.UserId)),
                LeagueId = league.Id,
                UserEmail = command.UserEmail.Trim(),
                UserName = string.IsNullOrWhiteSpace(command.UserName) ? command.UserEmail.Trim() : command.UserName.Trim(),
                TeamName = teamName
            };
            store.FantasyTeams.Add(team);
            return team.Id;
        };

        table["fantasy_add_player_to_team"] = request =>
        {
            var command = request.Body<FantasyAddPlayerToTeamCommand>();
            if (EditableFantasyTeam(command.TeamId, out var team, out var league) is { } refused) return refused;
            if (command.Slot < 1 || command.Slot > league.SlotsCount) return FantasyRefuse($"В лиге нет слота {command.Slot}.");
            var approved = store.FantasyApprovedPlayers.FirstOrDefault(p => p.LeagueId == league.Id && p.PlayerId == command.PlayerId);
            var name = store.MainInfo(command.PlayerId).Name;
            if (approved is null) return FantasyRefuse($"Игрок {name} не допущен в лигу.");
            if (approved.PossibleSlot != command.Slot) return FantasyRefuse($"{name} допущен только в слот {approved.PossibleSlot}.");
            if (team.Members.Any(m => m.PlayerId == command.PlayerId && m.Slot != command.Slot)) return FantasyRefuse($"{name} уже выбран в другом слоте.");

            // The new player takes over the slot, and the artifact worn there, under a new member
            // id, so nothing cached for the previous member's points is shown for him.
            var previous = team.Members.FirstOrDefault(m => m.Slot == command.Slot);
            if (previous?.PlayerId == command.PlayerId) return previous.Id;
            team.Members.Remove(previous!);
            var member = new Store.FantasyMemberRow
            {
                Id = Store.NextId(store.FantasyTeams.SelectMany(t => t.Members).Select(m => m.Id).Append(previous?.Id ?? 0)),
                Slot = command.Slot,
                PlayerId = command.PlayerId,
                ArtifactIds = previous?.ArtifactIds ?? new List<int>()
            };
            team.Members.Add(member);
            return member.Id;
        };

        table["fantasy_add_artifact_to_team_member"] = request =>
        {
            var command = request.Body<FantasyAddArtifactToTeamMemberCommand>();
            var team = store.FantasyTeams.FirstOrDefault(t => t.Members.Any(m => m.Id == command.TeamMemberId));
            if (team is null) return FantasyRefuse("Участник команды не найден.", StatusCodes.Status404NotFound);
            if (EditableFantasyTeam(team.Id, out _, out var league) is { } refused) return refused;
            var artifact = store.FantasyArtifacts.FirstOrDefault(a => a.Id == command.ApprovedArtifactId && a.LeagueId == league.Id && a.Active == true);
            if (artifact is null) return FantasyRefuse("Артефакт не допущен в лигу.");
            var member = team.Members.First(m => m.Id == command.TeamMemberId);
            if (team.Members.Any(m => m != member && m.ArtifactIds.Contains(artifact.Id)))
                return FantasyRefuse($"«{artifact.ArtifactName}» уже у другого игрока команды.");

            // One artifact a member: a new one replaces the one worn.
            member.ArtifactIds = [artifact.Id];
            return member.Id;
        };

        table["fantasy_add_advisor_to_team"] = request =>
        {
            var command = request.Body<FantasyAddAdvisorToTeamCommand>();
            if (EditableFantasyTeam(command.TeamId, out var team, out var league) is { } refused) return refused;
            var advisor = store.FantasyAdvisors.FirstOrDefault(a => a.Id == command.ApprovedAdvisorId && a.LeagueId == league.Id && a.Active == true);
            if (advisor is null) return FantasyRefuse("Советник не допущен в лигу.");
            team.AdvisorId = advisor.Id;
            return team.Id;
        };
    }

    private FantasyLeagueDto? FantasyLeagueById(int id) => store.FantasyLeagues.FirstOrDefault(l => l.Id == id);

    private bool IsFantasyAdmin(Request request) =>
        store.Users.FirstOrDefault(u => SameFantasyEmail(u.Email, request.Email))?.Role == UserRoles.Admin;

    private static bool SameFantasyEmail(string? a, string? b) =>
        !string.IsNullOrWhiteSpace(a) && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    private static IResult FantasyRefuse(string message, int status = StatusCodes.Status400BadRequest) =>
        Results.Text(message, "text/plain; charset=utf-8", statusCode: status);

    /// <summary>Null when the team may be changed; else the refusal.</summary>
    private IResult? EditableFantasyTeam(int teamId, out Store.FantasyTeamRow team, out FantasyLeagueDto league)
    {
        team = store.FantasyTeams.FirstOrDefault(t => t.Id == teamId)!;
        league = team is null ? null! : FantasyLeagueById(team.LeagueId)!;
        if (team is null || league is null) return FantasyRefuse("Команда не найдена.", StatusCodes.Status404NotFound);
        return league.Locked == true ? FantasyRefuse("Лига закрыта для изменений.") : null;
    }

    private FantasyLeagueDto FantasyLeagueAnswer(FantasyLeagueDto league) => new()
    {
        Id = league.Id,
        Name = league.Name,
        DateStart = league.DateStart,
        DateEnd = league.DateEnd,
        Locked = league.Locked,
        Processing = league.Processing,
        Hidden = league.Hidden,
        Price = league.Price,
        PrizePool = league.PrizePool,
        PlacePointsMultiplier = league.PlacePointsMultiplier,
        SlotsCount = league.SlotsCount,
        SlotMultipliers = league.SlotMultipliers,
        PlayersCount = store.FantasyApprovedPlayers.Count(p => p.LeagueId == league.Id),
        Tournament = league.Tournament is { } t ? store.Tournament(t.Id) ?? t : null,
        ImageUrl = league.ImageUrl,
        MobileImageUrl = league.MobileImageUrl
    };

    /// <summary>The tournaments whose games score in the league.</summary>
    private List<MafiaTournamentDto> FantasyLeagueTournaments(FantasyLeagueDto league)
    {
        if (league.Tournament is { } own)
        {
            return store.Tournament(own.Id) is { } t ? [t] : [];
        }

        return store.Tournaments
            .Where(t => t.Canceled != true && t.Date is { } date
                        && (league.DateStart is null || date.Date >= league.DateStart.Value.Date)
                        && (league.DateEnd is null || date.Date <= league.DateEnd.Value.Date))
            .OrderBy(t => t.Date)
            .ToList();
    }

    private List<FantasyLeagueUserTeamDto> RankedFantasyTeams(int leagueId) =>
        store.FantasyTeams.Where(t => t.LeagueId == leagueId).Select(FantasyTeamAnswer)
            .OrderByDescending(t => t.TotalPoints ?? 0m).ThenBy(t => t.Id).ToList();

    private FantasyLeagueUserTeamDto FantasyTeamAnswer(Store.FantasyTeamRow team)
    {
        var members = team.Members.OrderBy(m => m.Slot).Select(member =>
        {
            var logs = FantasyMemberLogs(team, member);
            return (Logs: logs, Dto: new FantasyLeagueUserTeamMemberDto
            {
                Id = member.Id,
                TeamId = team.Id,
                Slot = member.Slot,
                PlayerInfo = store.MainInfo(member.PlayerId),
                TotalPoints = logs.Sum(l => l.Points),
                Artifacts = member.ArtifactIds.Select(id => new FantasyLeagueUserTeamMemberArtifactDto { ApprovedArtifactId = id, Active = true }).ToList()
            });
        }).ToList();

        return new FantasyLeagueUserTeamDto
        {
            Id = team.Id,
            UserId = team.UserId,
            TeamName = team.TeamName,
            TotalPoints = members.Sum(m => m.Dto.TotalPoints ?? 0m),
            TournamentsCount = members.SelectMany(m => m.Logs).Select(l => l.TournamentId).Distinct().Count(),
            Advisor = team.AdvisorId is { } advisorId ? new FantasyLeagueUserTeamAdvisorDto { ApprovedAdvisorId = advisorId } : null,
            Members = members.Select(m => m.Dto).ToList()
        };
    }

    /// <summary>One log record per league tournament the member's player played in.</summary>
    private List<FantasyLeagueLogRecordDto> FantasyMemberLogs(Store.FantasyTeamRow team, Store.FantasyMemberRow member)
    {
        var league = FantasyLeagueById(team.LeagueId);
        if (league is null) return [];

        var slotCoef = FantasyLeagueSettings.GetRankCoef(FantasyLeagueSettings.ResolveRankBySlot(member.Slot), league.GetSlotMultipliers());
        var artifacts = member.ArtifactIds
            .Select(id => store.FantasyArtifacts.FirstOrDefault(a => a.Id == id && a.Active == true))
            .OfType<FantasyLeagueArtifactDto>().ToList();
        var advisor = store.FantasyAdvisors.FirstOrDefault(a => a.Id == team.AdvisorId && a.Active == true);
        var result = new List<FantasyLeagueLogRecordDto>();

        foreach (var tournament in FantasyLeagueTournaments(league))
        {
            var seats = store.Games.Where(g => g.TournamentId == tournament.Id)
                .SelectMany(g => g.Players.Where(p => p.Player.PlayerId == member.PlayerId))
                .ToList();
            if (seats.Count == 0) continue;

            var (place, participants) = FantasyTournamentPlace(tournament.Id, member.PlayerId);
            var events = new List<FantasyLeagueLogRecordEventDto>();
            void Table(int type, string name, decimal points)
            {
                if (points != 0) events.Add(new() { EventTypeId = type, EventName = name, Points = Math.Round(points * slotCoef, 2) });
            }

            var wins = seats.Count(s => s.Win == true);
            Table(1, $"Победы: {wins}", wins);
            Table(2, "Доп. баллы и лучший ход", (decimal)seats.Sum(s => s.AddPoints.GetValueOrDefault() + s.LxPoints));
            Table(3, "Штрафы", (decimal)seats.Sum(s => s.NegativePoints.GetValueOrDefault()));
            var placePoints = participants > 1 ? 10m * (participants - place) / (participants - 1) : 10m;
            Table(4, $"Место {place} из {participants}", placePoints * league.PlacePointsMultiplier);

            foreach (var artifact in artifacts)
            {
                var triggers = seats.Count(s => FantasyArtifactTriggers(artifact.ArtifactType, s));
                if (triggers > 0)
                    events.Add(new() { ApprovedArtifactId = artifact.Id, EventName = $"{artifact.ArtifactName} ×{triggers}", Points = triggers * artifact.Points });
            }

            if (advisor is not null)
            {
                var triggers = seats.Count(s => FantasyAdvisorTriggers(advisor.AdvisorType, s));
                if (triggers > 0)
                    events.Add(new() { ApprovedAdvisorId = advisor.Id, EventName = $"{advisor.AdvisorName} ×{triggers}", Points = triggers * advisor.Points });
            }

            result.Add(new FantasyLeagueLogRecordDto
            {
                MemberId = member.Id,
                TournamentId = tournament.Id,
                TournamentName = tournament.Name,
                TournamentDate = tournament.Date,
                DateCalculated = tournament.DateEnd ?? tournament.Date,
                Participants = participants,
                Place = place,
                Games = seats.Count,
                Points = events.Sum(e => e.CalculatePoints()),
                Events = events
            });
        }

        return result;
    }

    /// <summary>The artifact's condition in one game (its description in the seed says the same).</summary>
    internal static bool FantasyArtifactTriggers(FantasyArtifactTypes type, MafiaPlayerInGameDto seat) => type switch
    {
        FantasyArtifactTypes.Dagger => seat.Win == true && seat.Role is MafiaRolesEnum.Mafia or MafiaRolesEnum.Don,
        FantasyArtifactTypes.Star => seat.Win == true && seat.Role == MafiaRolesEnum.Sheriff,
        FantasyArtifactTypes.Eye => seat.Role == MafiaRolesEnum.Sheriff,
        FantasyArtifactTypes.Lotus => seat.AddPoints.GetValueOrDefault() > 0,
        FantasyArtifactTypes.Dice => seat.Win != true && seat.Role == MafiaRolesEnum.Citizen,
        FantasyArtifactTypes.Seven => seat.Slot == 7,
        _ => seat.Win == true
    };

    internal static bool FantasyAdvisorTriggers(FantasyAdvisorTypes type, MafiaPlayerInGameDto seat) => type switch
    {
        FantasyAdvisorTypes.OpponentIgnoringIt => seat.Win == true && seat.Role == MafiaRolesEnum.Citizen,
        _ => seat.AddPoints.GetValueOrDefault() + seat.LxPoints >= 0.5
    };

    /// <summary>The player's place from the tournament's Elo rows, else from the points of its games.</summary>
    private (int Place, int Participants) FantasyTournamentPlace(int tournamentId, int playerId)
    {
        var rows = store.EloRows.Where(r => r.Tournament.Id == tournamentId && r.EloType == MafiaEloType.AllTimeV2).ToList();
        if (rows.FirstOrDefault(r => r.PlayerInfo.PlayerId == playerId) is { } row)
        {
            return (row.Place, row.PlayersCount > 0 ? row.PlayersCount : rows.Count);
        }

        var totals = store.Games.Where(g => g.TournamentId == tournamentId).SelectMany(g => g.Players)
            .GroupBy(p => p.Player.PlayerId)
            .Select(g => (Id: g.Key, Points: g.Sum(p => p.BasePoints.GetValueOrDefault() + p.TotalAddPoints)))
            .OrderByDescending(x => x.Points).ToList();
        return (totals.FindIndex(x => x.Id == playerId) + 1, totals.Count);
    }

    private decimal FantasyEloBefore(int playerId, MafiaEloType type, DateTime? before) =>
        store.EloRows.Where(r => r.PlayerInfo.PlayerId == playerId && r.EloType == type
                                 && (before is null || r.Tournament.Date < before))
            .OrderByDescending(r => r.Tournament.Date).Select(r => r.EloAfter).FirstOrDefault(1000m);

    /// <summary>The league's players with their figures counted from the seeded games and Elo rows before the league starts.</summary>
    private List<FantasyLeagueApprovedPlayerDto> FantasyApprovedPlayersOf(FantasyLeagueDto league)
    {
        var start = league.DateStart ?? DateTime.MaxValue;
        var everyone = store.PlayerInfos.Select(p => p.PlayerId).Distinct().ToList();
        var yearElo = everyone.ToDictionary(id => id, id => FantasyEloBefore(id, MafiaEloType.OneYearV2, start));
        var totalElo = everyone.ToDictionary(id => id, id => FantasyEloBefore(id, MafiaEloType.AllTimeV2, start));
        int Position(Dictionary<int, decimal> elo, int id) => elo.Count(e => e.Value > elo[id]) + 1;
        static decimal Rate(int part, int whole) => whole == 0 ? 0m : Math.Round(100m * part / whole, 1);

        return store.FantasyApprovedPlayers.Where(p => p.LeagueId == league.Id).Select(p =>
        {
            var seats = store.Games.Where(g => g.Date < start).SelectMany(g => g.Players).Where(s => s.Player.PlayerId == p.PlayerId).ToList();
            var red = seats.Where(s => s.Role is MafiaRolesEnum.Citizen or MafiaRolesEnum.Sheriff).ToList();
            var black = seats.Where(s => s.Role is MafiaRolesEnum.Mafia or MafiaRolesEnum.Don).ToList();
            var places = store.EloRows.Where(r => r.PlayerInfo.PlayerId == p.PlayerId && r.EloType == MafiaEloType.AllTimeV2 && r.Tournament.Date < start).ToList();
            int Since(int months) => places.Count(r => r.Tournament.Date >= (league.DateStart ?? DateTime.UtcNow).AddMonths(-months));
            var lx = seats.Where(s => s.LxPoints > 0).ToList();
            return new FantasyLeagueApprovedPlayerDto
            {
                PlayerInfo = store.MainInfo(p.PlayerId),
                PossibleSlot = p.PossibleSlot,
                StartingElo = yearElo.GetValueOrDefault(p.PlayerId, 1000m),
                StartingEloPosition = yearElo.ContainsKey(p.PlayerId) ? Position(yearElo, p.PlayerId) : 0,
                StartingEloTotal = totalElo.GetValueOrDefault(p.PlayerId, 1000m),
                StartingEloTotalPosition = totalElo.ContainsKey(p.PlayerId) ? Position(totalElo, p.PlayerId) : 0,
                StartingWinRate = Rate(seats.Count(s => s.Win == true), seats.Count),
                StartingWinRateRed = Rate(red.Count(s => s.Win == true), red.Count),
                StartingWinRateBlack = Rate(black.Count(s => s.Win == true), black.Count),
                StartingTop3 = Rate(places.Count(r => r.Place <= 3), places.Count),
                StartingTop10 = Rate(places.Count(r => r.Place <= 10), places.Count),
                StartingTournamentsCountLast3Month = Since(3),
                StartingTournamentsCountLast6Month = Since(6),
                StartingTournamentsCountLast12Month = Since(12),
                StartingFirstKilledRate = Rate(seats.Count(s => s.Ci.GetValueOrDefault() > 0), seats.Count),
                StartingAvgLx = lx.Count == 0 ? null : Math.Round((decimal)lx.Average(s => s.LxPoints), 2),
                StartingGamesWithAddPointsRate = Rate(seats.Count(s => s.AddPoints.GetValueOrDefault() > 0), seats.Count),
                StartingGamesRedWithAddPointsRate = Rate(red.Count(s => s.AddPoints.GetValueOrDefault() > 0), red.Count),
                StartingGamesBlackWithAddPointsRate = Rate(black.Count(s => s.AddPoints.GetValueOrDefault() > 0), black.Count)
            };
        }).OrderBy(p => p.PossibleSlot).ThenByDescending(p => p.StartingElo).ToList();
    }
}
