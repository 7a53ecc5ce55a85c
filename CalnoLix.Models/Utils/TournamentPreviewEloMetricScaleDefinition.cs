namespace CalnoLix.Utils;

public class TournamentPreviewEloMetricScaleDefinition
{
}
