namespace CalnoLix.WebUI.Helpers;

public static class MetricUiHelper
{
    /// <summary>Показывает иконку «смотреть просмотры по связкам» только для метрики «Средний ЛХ».</summary>
    public static bool ShouldShowLinkEyeIcon(string? metricTitle) =>
        !string.IsNullOrWhiteSpace(metricTitle)
        && string.Equals(metricTitle.Trim(), "Средний ЛХ", StringComparison.OrdinalIgnoreCase);
}
