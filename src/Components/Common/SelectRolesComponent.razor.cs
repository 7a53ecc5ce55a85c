/*
 * Holds a two-way bound selection of Mafia roles and treats a null or empty selection as all
 * roles, substituting ConstantSQLs.AllRolesList. The substitution runs when parameters arrive and
 * again in OnCloseAsync. Only OnCloseAsync reports the result to the parent through
 * SelectedRolesChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.Models;
using CalnoLix.WebUI.Services;
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Components.Common;

public partial class SelectRolesComponent 
{
    
    
    [Parameter]
    public IEnumerable<MafiaRolesEnum> SelectedRoles { get; set; } = new List<MafiaRolesEnum>();
    [Parameter]
    public string Caption { get; set; } = "Роли";
    [Parameter]
    public string Class { get; set; }
    [Parameter]
    public EventCallback<IEnumerable<MafiaRolesEnum>> SelectedRolesChanged { get; set; }
    [Parameter]
    public bool Clearable { get; set; } = true;

    [Parameter]
    public Variant Variant { get; set; } = Variant.Outlined;

    [Parameter]
    public bool Dense { get; set; } = true;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
    }

    /// <summary>
    /// This runs on each parameter update, so a parent that passes null or an empty sequence sees
    /// every role selected. The parent's own value is not told of the substitution here.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Добавим явную проверку на решение проблемы неответа
        if (SelectedRoles == null || !SelectedRoles.Any())
        {
            SelectedRoles = ConstantSQLs.AllRolesList;
        }

        
        await base.OnParametersSetAsync();
    }

    

    async Task OnCloseAsync()
    {

        // Добавим явную проверку на решение проблемы неответа
        if (SelectedRoles == null || !SelectedRoles.Any())
        {
            SelectedRoles = ConstantSQLs.AllRolesList;
        }

        // ToList turns the sequence into a list before the callback gets it, and an emptied
        // selection is reported as the full role list.
        await SelectedRolesChanged.InvokeAsync(SelectedRoles?.ToList());
    }

    /// <summary>
    /// Gives the string form of each role, using PlayerFilterDto.RoleToString.
    /// </summary>
    Func<MafiaRolesEnum, string> Converter { get; set; } = PlayerFilterDto.RoleToString;

    }
