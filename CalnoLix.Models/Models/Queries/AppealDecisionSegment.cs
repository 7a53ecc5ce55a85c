namespace CalnoLix.Models.Queries;

public enum AppealDecisionSegment
{
}
