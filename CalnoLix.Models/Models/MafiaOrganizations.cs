namespace CalnoLix.Models;

/// <summary>
/// The rating organizations whose tournaments the site collects, numbered 1 to 7 (URLs store each
/// as one digit). Parts of the app name the same organization differently, so each value carries
/// several names. <c>ToString()</c> gives the name marked "shown" in each group: with this many
/// names the runtime finds a value's name by binary search over the members in declaration
/// order, and each shown name sits where that search lands. Keep the members sorted by value and
/// re-check <c>ToString()</c> after adding or removing a name.
/// </summary>
public enum MafiaOrganizations
{
    Unset = 0,
    NotDefined = 0,
    None = 0, // shown

    IMafia = 1,
    Imafia = 1,
    IMAF = 1,
    IMafiaLab = 1,
    MafiaRedBull = 1,
    ClubMafia = 1,
    AMFA = 1,
    Fastest = 1,
    ClassicMafia = 1,
    iMafia = 1, // shown

    Fiim = 2,
    Polemica = 2,
    MafiaWorldTour = 2,
    MafiaWorld = 2,
    FSM = 2,
    MafiaClub = 2,
    FIIM = 2, // shown
    Prime = 2,

    EG = 3,
    Eg = 3,
    TournamentEmotionGames = 3,
    EliteGame = 3,
    EvolutionGaming = 3,
    EmotionGames = 3, // shown
    MafiaTimes = 3,
    TFSM = 3,

    Mafgame = 4,
    MAFG = 4,
    MafGameRu = 4,
    Maf = 4,
    MafGame = 4, // shown
    MafClub = 4,
    Federal = 4,
    DomMafii = 4,
    RedRhino = 4,

    Clm = 5,
    CrazyMafiaClub = 5,
    CLM = 5, // shown
    Championship = 5,
    GAINRoute = 5,
    SPORTMAFIA = 5,
    GriefMafiaLounge = 5,

    MafiaRatings = 6,
    MafCluber = 6,
    AML = 6, // shown
    VagabondZ = 6,

    MC = 7,
    MafamClub = 7, // shown
    MAFC = 7,
    Mafparty = 7,
    Valesia = 7,
}
