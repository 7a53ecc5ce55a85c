/*
 * Renders a fixed vertical list of five SpecificRoleStatComponent rows inside a dark padded stack.
 * The rows are all roles, citizen, sheriff, mafia and don, in that display order. Each row gets
 * inline SVG path markup as its icon, a CSS colour variable, a Russian role name and one
 * statistics DTO passed through unchanged. Mafia is declared before Sheriff among the parameters,
 * but Sheriff is rendered first, so display order follows the rendering calls, not the
 * declarations.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

/// <summary>
/// Pure layout wrapper that maps its five parameters one-to-one onto child rows, with no conditions
/// and no empty or no-data handling of its own.
/// </summary>
public class RolesInGeneralInfoStatComponent : ComponentBase
{
    /// <summary>
    /// The aggregate across roles, shown in the first row labelled "Все роли" ("All roles").
    /// </summary>
    [Parameter] public required IndividualPlayerRoleStatisticsDto AllRolesStatistics { get; set; } 
    
    /// <summary>
    /// Each per-role DTO goes to exactly one child row: citizen "Мирный", mafia "Мафия", sheriff
    /// "Шериф", don "Дон".
    /// </summary>
    [Parameter] public required IndividualPlayerRoleStatisticsDto CitizenRoleStatistics { get; set; } 
    [Parameter] public required IndividualPlayerRoleStatisticsDto MafiaRoleStatistics { get; set; } 
    [Parameter] public required IndividualPlayerRoleStatisticsDto SheriffRoleStatistics { get; set; } 
    [Parameter] public required IndividualPlayerRoleStatisticsDto DonRoleStatistics { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The stack has no Row parameter, so the five rows stack vertically with the class's dark
        // paper look and padding.
        __builder.OpenComponent<global::MudBlazor.MudStack>(0);
        __builder.AddComponentParameter(1, "Class", "mafia-paper-dark p-3");
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo.SpecificRoleStatComponent>(3);
            // Icon is a raw string of SVG path elements handed to the child component rather than
            // a URL. Edits must keep it well-formed markup, with the inner quotes escaped.
            __builder2.AddComponentParameter(4, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z\"/>");
            // Colours are CSS variables resolved in the browser, so theme changes apply without
            // touching this code.
            __builder2.AddComponentParameter(5, "IconColor", "var(--mud-palette-primary)");
            __builder2.AddComponentParameter(6, "RoleName", "Все роли");
            __builder2.AddComponentParameter(7, "RoleStatistics", AllRolesStatistics);
            __builder2.CloseComponent();
            // Whitespace-only markup between rows; it has no effect on layout.
            __builder2.AddMarkupContent(8, "\n    ");
            __builder2.OpenComponent<global::CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo.SpecificRoleStatComponent>(9);
            __builder2.AddComponentParameter(10, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>");
            __builder2.AddComponentParameter(11, "IconColor", "var(--mud-palette-error)");
            __builder2.AddComponentParameter(12, "RoleName", "Мирный");
            __builder2.AddComponentParameter(13, "RoleStatistics", CitizenRoleStatistics);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(14, "\n    ");
            __builder2.OpenComponent<global::CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo.SpecificRoleStatComponent>(15);
            __builder2.AddComponentParameter(16, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 17.27 18.18 21l-1.64-7.03L22 9.24l-7.19-.61L12 2 9.19 8.63 2 9.24l5.46 4.73L5.82 21z\"/>");
            __builder2.AddComponentParameter(17, "IconColor", "var(--mud-palette-warning)");
            __builder2.AddComponentParameter(18, "RoleName", "Шериф");
            __builder2.AddComponentParameter(19, "RoleStatistics", SheriffRoleStatistics);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(20, "\n    ");
            __builder2.OpenComponent<global::CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo.SpecificRoleStatComponent>(21);
            __builder2.AddComponentParameter(22, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 3H6c-.83 0-1.54.5-1.84 1.22l-3.02 7.05c-.09.23-.14.47-.14.73v2c0 1.1.9 2 2 2h6.31l-.95 4.57-.03.32c0 .41.17.79.44 1.06L9.83 23l6.59-6.59c.36-.36.58-.86.58-1.41V5c0-1.1-.9-2-2-2zm4 0v12h4V3h-4z\"/>");
            __builder2.AddComponentParameter(23, "IconColor", "var(--mud-palette-dark)");
            __builder2.AddComponentParameter(24, "RoleName", "Мафия");
            __builder2.AddComponentParameter(25, "RoleStatistics", MafiaRoleStatistics);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\n    ");
            __builder2.OpenComponent<global::CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo.SpecificRoleStatComponent>(27);
            __builder2.AddComponentParameter(28, "Icon", "<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>");
            // Unlike the other rows, this colour comes from a custom CSS variable rather than the
            // MudBlazor palette, so that variable must be defined in the site's styles.
            __builder2.AddComponentParameter(29, "IconColor", "var(--don-role-primary-color)");
            __builder2.AddComponentParameter(30, "RoleName", "Дон");
            __builder2.AddComponentParameter(31, "RoleStatistics", DonRoleStatistics);
            __builder2.CloseComponent();
        }
        ));
        // Closes the outer MudStack; every row above sits inside it.
        __builder.CloseComponent();
    }
}
