namespace CalnoLix.Models;

/// <summary>
/// A player's role in a game. Search URLs write each role as its digit ("01" = the red roles,
/// "23" = the black roles). Several names are kept per role; the first of each group is the one
/// <c>ToString()</c> gives.
/// </summary>
public enum MafiaRolesEnum
{
    Citizen = 0,
    Civilian = Citizen,
    Сitizen = Citizen,
    UnKnown = Citizen,
    PlayerRed = Citizen,

    Sheriff = 1,
    RedRole = Sheriff,
    PlayerBlack = Sheriff,

    Mafia = 2,
    Mafioso = Mafia,
    MafBlack = Mafia,
    Black = Mafia,
    BlackRole = Mafia,

    Don = 3,
    DonRole = Don,
}
