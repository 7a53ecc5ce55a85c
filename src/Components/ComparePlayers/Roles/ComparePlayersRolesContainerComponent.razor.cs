/*
 * Renders a two-player comparison inside a MudStack: a non-role statistics block when both
 * players' statistics are present, then one panel for each role (all roles, citizen, sheriff,
 * mafia, don) in fixed order. Each role panel goes through a shared generic helper. The helper
 * renders the given component when both players' role statistics and the matching global
 * statistics exist, and a rectangular skeleton placeholder otherwise. The render tree is built by
 * hand, so each role panel gets its own block of sequence numbers.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.ComparePlayers.General;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

public class ComparePlayersRolesContainerComponent : BaseViewComponent
{
    [Parameter]
    public required IndividualPlayerStatisticsDto Player1Statistics { get; set; }

    [Parameter]
    public required IndividualPlayerStatisticsDto Player2Statistics { get; set; }

    [Parameter]
    public required GlobalStatisticsDto GlobalStatistics { get; set; }
    
    [Parameter]
    public required string BaseSearchGamesUrl1 { get; set; }
    
    [Parameter]
    public required string BaseSearchGamesUrl2 { get; set; }
    
    [Parameter]
    public required string Player1Name { get; set; }
    
    [Parameter]
    public required string Player2Name { get; set; }
    
    [Parameter]
    public MafiaOrganizations[] OrganizationsFilter { get; set; } = [];
    
    /// <summary>
    /// Yields an organization only when the filter holds exactly one; an empty filter or two or
    /// more entries give null. For example, [X] gives X, while [X, Y] gives null.
    /// </summary>
    private MafiaOrganizations? SingleSelectedOrganization => OrganizationsFilter.Length is not 1 ? null : OrganizationsFilter.FirstOrDefault();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        // Passing the method as a RenderFragment makes MudStack invoke it as its child content.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildStackContent);
        builder.CloseComponent();
    }

    private void BuildStackContent(RenderTreeBuilder builder)
    {
        // When either player is missing, this block is left out with no placeholder.
        // GlobalStatistics is not checked here.
        if (Player1Statistics is not null && Player2Statistics is not null)
        {
            builder.OpenComponent<ReusableCompareNonRoleStatisticsComponent>(2);
            builder.AddComponentParameter(3, "Player1Statistics", Player1Statistics);
            builder.AddComponentParameter(4, "Player2Statistics", Player2Statistics);
            builder.AddComponentParameter(5, "GlobalStatistics", GlobalStatistics);
            builder.AddComponentParameter(6, "Player1Name", Player1Name);
            builder.AddComponentParameter(7, "Player2Name", Player2Name);
            builder.CloseComponent();
        }

        // Starting sequences are spaced 12 apart because the helper uses sequence through sequence
        // + 11. For example, the citizen panel uses 20–31 and the sheriff panel starts at 32.
        // Null-conditional reads turn a missing player or global object into the skeleton branch.
        AddRoleComparison<AllRoleComparisonComponent, AllRolesGlobalStatisticsDto>(builder, 8,
            Player1Statistics?.AllRoleStatistics, Player2Statistics?.AllRoleStatistics, GlobalStatistics?.AllRolesGlobalStatisticsDto);
        AddRoleComparison<CitizenRoleComparisonComponent, CitizenGlobalStatisticsDto>(builder, 20,
            Player1Statistics?.CitizenRoleStatistics, Player2Statistics?.CitizenRoleStatistics, GlobalStatistics?.CitizenGlobalStatisticsDto);
        AddRoleComparison<SheriffRoleComparisonComponent, SheriffGlobalStatisticsDto>(builder, 32,
            Player1Statistics?.SheriffRoleStatistics, Player2Statistics?.SheriffRoleStatistics, GlobalStatistics?.SheriffGlobalStatisticsDto);
        AddRoleComparison<MafiaRoleComparisonComponent, MafiaGlobalStatisticsDto>(builder, 44,
            Player1Statistics?.MafiaRoleStatistics, Player2Statistics?.MafiaRoleStatistics, GlobalStatistics?.MafiaGlobalStatisticsDto);
        AddRoleComparison<DonRoleComparisonComponent, DonGlobalStatisticsDto>(builder, 56,
            Player1Statistics?.DonRoleStatistics, Player2Statistics?.DonRoleStatistics, GlobalStatistics?.DonGlobalStatisticsDto);
    }

    /// <summary>
    /// Both player role statistics and the global statistics must be non-null to render TComponent.
    /// Any null falls through to the placeholder.
    /// </summary>
    private void AddRoleComparison<TComponent, TGlobalStatistics>(
        RenderTreeBuilder builder,
        int sequence,
        IndividualPlayerRoleStatisticsDto? statistics1,
        IndividualPlayerRoleStatisticsDto? statistics2,
        TGlobalStatistics? globalStatistics)
        where TComponent : IComponent
        where TGlobalStatistics : class
    {
        if (statistics1 is not null && statistics2 is not null && globalStatistics is not null)
        {
            builder.OpenComponent<TComponent>(sequence);
            builder.AddComponentParameter(sequence + 1, "Statistics1", statistics1);
            builder.AddComponentParameter(sequence + 2, "Statistics2", statistics2);
            builder.AddComponentParameter(sequence + 3, "GlobalStatistics", globalStatistics);
            builder.AddComponentParameter(sequence + 4, "BaseSearchGamesUrl1", BaseSearchGamesUrl1);
            builder.AddComponentParameter(sequence + 5, "BaseSearchGamesUrl2", BaseSearchGamesUrl2);
            builder.AddComponentParameter(sequence + 6, "Player1Name", Player1Name);
            builder.AddComponentParameter(sequence + 7, "Player2Name", Player2Name);
            // This is null unless the filter selects a single organization.
            builder.AddComponentParameter(sequence + 8, "SelectedOrganization", SingleSelectedOrganization);
            builder.CloseComponent();
            // Returning here keeps the placeholder from being rendered as well.
            return;
        }

        // Offsets 9–11 differ from the component branch's 0–8, so switching between placeholder
        // and panel yields distinct frames.
        builder.OpenComponent<MudSkeleton>(sequence + 9);
        builder.AddComponentParameter(sequence + 10, "SkeletonType", SkeletonType.Rectangle);
        builder.AddComponentParameter(sequence + 11, "Height", "90px");
        builder.CloseComponent();
    }
}
