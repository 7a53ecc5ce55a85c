namespace CalnoLix.Models;

/// <summary>
/// Filter defaults shared by the pages: every organization, every role, the earliest game date.
/// </summary>
public static class ConstantSQLs
{
    public static readonly DateTime MinPossibleGameDate = new(2015, 1, 1);

    public static readonly List<MafiaOrganizations> AllOrganizationsList =
        Enum.GetValues<MafiaOrganizations>().Distinct().Where(o => o != MafiaOrganizations.None).ToList();

    public static readonly List<MafiaOrganizations> AllOrganizationsListNoMafClub =
        AllOrganizationsList.Where(o => o != MafiaOrganizations.MafClub).ToList();

    public static readonly List<MafiaRolesEnum> AllRolesList =
        [MafiaRolesEnum.Citizen, MafiaRolesEnum.Sheriff, MafiaRolesEnum.Mafia, MafiaRolesEnum.Don];
}
