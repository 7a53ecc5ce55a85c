using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.Models;

namespace CalnoLix.WebUI.Components.Common
{
    /// <summary>
    /// Компонент для выбора клуба в виде кнопок
    /// </summary>
    public partial class SelectOrganizationComponent : BaseSelectOrganizationComponent
    {
        async Task OnOrganizationButtonClick(MafiaOrganizations org)
        {
            if (!CheckSubscribed())
                return;

            if (SelectionMode == SelectionMode.MultiSelection)
            {
                // The list is copied so the current parameter value is not changed before
                // OnValuesChanged receives the new list.
                var organizationsFilter = OrganizationsFilter?.ToList() ?? [];
                var organizationsToToggle = GetOrganizationsToToggle(org);

                // If every organization in the group is already selected, the click removes the
                // group. Otherwise it adds the missing ones, so a partly selected Maf group is
                // filled in rather than cleared.
                if (organizationsToToggle.All(organizationsFilter.Contains))
                {
                    // Если все элементы из organizationsToToggle уже есть в списке → удаляем, но не даем сделать список пустым
                    if (!organizationsFilter.Except(organizationsToToggle).Any())
                    {
                        return;
                    }
                    organizationsFilter.RemoveAll(organizationsToToggle.Contains);
                }
                else
                {
                    // Если хотя бы одного элемента нет → добавляем все сразу
                    foreach (var o in organizationsToToggle)
                        if (!organizationsFilter.Contains(o))
                            organizationsFilter.Add(o);
                }

                await OnValuesChanged(organizationsFilter);
            }
            else
            {
                // Обычный выбор одной кнопки
                await OnValueChanged(org);
            }
        }

        /// <summary>
        /// Проверяет, выбрана ли кнопка в режиме множественного выбора.
        /// </summary>
        private bool IsSelectedInMultiSelection(MafiaOrganizations org)
        {
            // With no filter, no button shows as selected.
            if (OrganizationsFilter == null)
            {
                return false;
            }
                
            // The Maf button stands for both Maf and MafamClub, so it shows as selected when
            // either one is in the filter.
            if (org == MafiaOrganizations.Maf)
            {
                // Для Maf (Мафия) проверяем наличие хотя бы одной из групп (Maf или MafamClub)
                return OrganizationsFilter.Contains(MafiaOrganizations.Maf) || 
                       OrganizationsFilter.Contains(MafiaOrganizations.MafamClub);
            }
            return OrganizationsFilter.Contains(org);
        }

        /// <summary>
        /// Возвращает список организаций для переключения.
        /// Для Maf возвращает обе группы, для остальных - одну.
        /// </summary>
        private List<MafiaOrganizations> GetOrganizationsToToggle(MafiaOrganizations org)
        {
            // Maf toggles together with MafamClub, which keeps the two in step whichever was
            // selected before.
            if (org == MafiaOrganizations.Maf)
                return [MafiaOrganizations.Maf, MafiaOrganizations.MafamClub];

            return [org];
        }
    }
}
