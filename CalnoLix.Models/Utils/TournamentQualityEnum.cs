namespace CalnoLix.Utils;

public enum TournamentQualityEnum
{
}
