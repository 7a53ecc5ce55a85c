/*
 * Holds the coach card given by the parent component, passes clicks back to the parent's callback,
 * and picks a bonus icon by searching the lowercased bonus description for keywords.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.FantasyLeague;

/// <summary>
/// Базовый класс для компонента CoachCard
/// </summary>
public class CoachCardComponentBase : ComponentBase
{
    /// <summary>
    /// Данные тренера
    /// </summary>
    [Parameter]
    public CoachCard Coach { get; set; } = null!;

    /// <summary>
    /// Обработчик клика
    /// </summary>
    [Parameter]
    public EventCallback<CoachCard> OnClick { get; set; }

    /// <summary>
    /// Выбрана ли карта
    /// </summary>
    [Parameter]
    public bool IsSelected { get; set; }

    protected async Task HandleClick()
    {
        // With no coach set, a click does nothing and the callback is not invoked.
        if (Coach is not null)
        {
            await OnClick.InvokeAsync(Coach);
        }
    }

    protected string GetBonusIcon()
    {
        if (Coach is null)
        {
            return "⚡";
        }

        // Определяем иконку по описанию бонуса
        var bonus = Coach.BonusDescription.ToLower();

        // The checks run in order and the first match wins, so "точность прогноза очков" gets the
        // sword icon through "очк" before the prediction check is reached.
        if (bonus.Contains("vp") || bonus.Contains("победн") || bonus.Contains("очк"))
        {
            return "⚔\uFE0F";
        }

        if (bonus.Contains("точност") || bonus.Contains("прогноз"))
        {
            return "🎯";
        }

        if (bonus.Contains("winrate") || bonus.Contains("винрейт"))
        {
            return "📊";
        }

        if (bonus.Contains("дух") || bonus.Contains("мотив"))
        {
            return "💪";
        }

        if (bonus.Contains("защит") || bonus.Contains("ночн"))
        {
            return "🛡\uFE0F";
        }

        // Descriptions matching no keyword get the same icon as a missing coach.
        return "⚡";
    }
}
