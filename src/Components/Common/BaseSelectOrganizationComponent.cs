/*
 * Base Blazor component for picking organizations, with a multi-value OrganizationsFilter and a
 * single Organization, each paired with a Changed callback for two-way binding. Derived markup
 * sends picker changes to OnValuesChanged or OnValueChanged, which store the value here first and
 * then notify the parent.
 */
using CalnoLix.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common
{
    public class BaseSelectOrganizationComponent : BaseViewComponent
    {
        [Parameter] public IEnumerable<MafiaOrganizations> OrganizationsFilter { get; set; }
        [Parameter] public MafiaOrganizations Organization { get; set; }

        [Parameter] public EventCallback<IEnumerable<MafiaOrganizations>> OrganizationsFilterChanged { get; set; }
        [Parameter] public EventCallback<MafiaOrganizations> OrganizationChanged { get; set; }

        [Parameter] public SelectionMode SelectionMode { get; set; } = SelectionMode.MultiSelection;
        [Parameter] public string Caption { get; set; } = string.Empty;
        [Parameter] public bool WithAml { get; set; } = false;

        [Parameter] public bool Disabled { get; set; } = false;
        /// <summary>
        /// Storing before invoking keeps this component's value current even when no callback is
        /// bound, because an unset EventCallback does nothing.
        /// </summary>
        protected async Task OnValuesChanged(IEnumerable<MafiaOrganizations> obj)
        {
            OrganizationsFilter = obj;
            await OrganizationsFilterChanged.InvokeAsync(obj);
        }

        protected async Task OnValueChanged(MafiaOrganizations obj)
        {
            Organization = obj;
            await OrganizationChanged.InvokeAsync(obj);
        }
    }
}
