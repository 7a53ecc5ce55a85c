using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles
{
    /// <summary>
    /// Компонент сравнения ролей мафии между двумя игроками
    /// Использует переиспользуемый компонент ReusableCompareRoleStatisticsComponent
    /// </summary>
    public partial class MafiaRoleComparisonComponent : BaseCompareRoleStatisticsComponent<MafiaGlobalStatisticsDto>
    {
        /// <summary>
        /// Сервис для получения CSS-значений тем
        /// </summary>
        [Inject]
        private ICssResolverService CssResolver { get; set; } = default!;
    }
}
