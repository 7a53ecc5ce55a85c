/*
 * Builds inline CSS and tooltip text for an appeal from its response items. Both public methods
 * take the judge decision from the level-1 item, or from the caller's fallback, and an optional
 * second-level decision from the level-2 item. Decision 1 maps to the success colour and
 * "accepted", 2 to the warning colour and "partially accepted", and any other value to the error
 * colour and "rejected".
 */
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.WebUI.Helpers;

public static class AppealFactualStyle
{
    /// <summary>
    /// Any value other than 1 or 2, including 0, falls through to the error colour, so an unknown
    /// decision reads as a rejection.
    /// </summary>
    private static string Color(byte decision) => decision switch
    {
        1 => "var(--mud-palette-success)",
        2 => "var(--mud-palette-warning)",
        _ => "var(--mud-palette-error)"
    };

    private static string Verb(byte decision) => decision switch
    {
        1 => "принял",
        2 => "принял частично",
        _ => "отклонил"
    };

    /// <summary>
    /// The first level-1 item wins if there are several; the fallback applies when the list is null
    /// or has no level-1 item.
    /// </summary>
    private static byte JudgeDecision(IEnumerable<AppealResponseItemDto>? responses, byte fallback)
        => responses?.FirstOrDefault(r => r.Level == 1)?.Decision ?? fallback;

    // Второй дисциплинарный уровень; отсутствие означает, что вопрос не доходил до ВАР/ГС.
    private static byte? VarDecision(IEnumerable<AppealResponseItemDto>? responses)
        => responses?.FirstOrDefault(r => r.Level == 2)?.Decision;

    // Цвет по решению судьи + рамка цвета решения ВАР/ГС, если оно есть.
    public static string Style(IEnumerable<AppealResponseItemDto>? responses, byte fallbackJudgeDecision)
    {
        // Example: with only a level-1 item whose decision is 2, the result is
        // "color:var(--mud-palette-warning); font-weight:600;" with no border.
        var css = "color:" + Color(JudgeDecision(responses, fallbackJudgeDecision)) + "; font-weight:600;";
        var v = VarDecision(responses);
        if (v.HasValue)
            css += " border:2px solid " + Color(v.Value) + "; border-radius:6px; padding:1px 6px; display:inline-block;";

        return css;
    }

    // Подсказка = ответ судьи + (при ВАР) ответ ВАР/ГС.
    public static string Tooltip(IEnumerable<AppealResponseItemDto>? responses, byte fallbackJudgeDecision)
    {
        var judgeReal = JudgeDecision(responses, fallbackJudgeDecision);
        var v         = VarDecision(responses);

        // The judge part is always present, so the text is never empty.
        var tip = "Судья " + Verb(judgeReal);
        if (v.HasValue)
            tip += "; ГС/ВАР " + Verb(v.Value);

        return tip;
    }
}
