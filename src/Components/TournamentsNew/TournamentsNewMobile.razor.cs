namespace CalnoLix.WebUI.Components.TournamentsNew;

public partial class TournamentsNewMobile : TournamentsNewBase
{
}
