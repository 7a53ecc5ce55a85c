namespace CalnoLix.WebUI.Components.TournamentsCalendar;

/// <summary>
/// All is the first member, so it is the default mode.
/// </summary>
public enum TournamentParticipantsMode
{
    All,
    Mini,
    TwentyPlus,

    /// <summary>
    /// No participants filter: the same as All.
    /// </summary>
    Off = All
}
