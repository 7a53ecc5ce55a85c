namespace CalnoLix.Models.Queries;

/// <summary>
/// How an appeal ended, combining the judge's decision with the review panel's (ВАР/ГС), if any.
/// </summary>
public enum AppealDecisionSegment
{
    JudgeAccepted,
    JudgePartial,
    VarAccepted,
    VarPartial,
    VarRejected,
    RejectedNoVar,
    JudgePartialVarAccepted,
    JudgePartialVarPartial,
    JudgePartialVarRejected,
    PartialNoVar
}
