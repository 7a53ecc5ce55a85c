/*
 * Maps each appeal decision segment to a Russian display label covering judge-only, second-level
 * and no-second-level outcomes. Ten segments have labels.
 */
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Helpers;

public static class AppealSegmentLabels
{
    /// <summary>
    /// The discard arm returns an empty string for any value without a label, such as an integer
    /// cast to the enum, instead of throwing.
    /// </summary>
    public static string Label(AppealDecisionSegment segment) => segment switch
    {
        AppealDecisionSegment.JudgeAccepted             => "Принято судьёй",
        AppealDecisionSegment.JudgePartial              => "Частично судьёй",
        AppealDecisionSegment.VarAccepted               => "Принято ГС",
        AppealDecisionSegment.VarPartial                => "Частично ГС",
        AppealDecisionSegment.VarRejected               => "Отклонено ГС",
        AppealDecisionSegment.RejectedNoVar             => "Отклонено (без ВАР/ГС)",
        AppealDecisionSegment.JudgePartialVarAccepted   => "Частично судьёй, принято ГС",
        AppealDecisionSegment.JudgePartialVarPartial    => "Частично судьёй, частично ГС",
        AppealDecisionSegment.JudgePartialVarRejected   => "Частично судьёй, отклонено ГС",
        AppealDecisionSegment.PartialNoVar              => "Частично (без ВАР/ГС)",
        _                                               => string.Empty
    };
}
