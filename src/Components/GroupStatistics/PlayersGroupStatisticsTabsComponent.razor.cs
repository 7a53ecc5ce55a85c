/*
 * Draws a five-tab MudBlazor panel of per-player role statistics by building the render tree in
 * code. Each tab gets an icon-and-title header and a body that shows one of three statistics
 * components, picked by screen width. Tab selection is a two-way parameter: a click updates the
 * local index and is passed on to the parent. Loading disables every tab and is handed to each
 * statistics component, and an extra render after each change of Loading keeps the tab headers in
 * step.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.GroupStatistics
{
    public class PlayersGroupStatisticsTabsComponent : ComponentBase
    {
        [Parameter]
        public int ActivePanelIndex { get; set; }
        [Parameter]
        public EventCallback<int> ActivePanelIndexChanged { get; set; }
        [Parameter]
        public bool Loading { get; set; } = false;
        /// <summary>
        /// Holds the Loading value from the last render that OnAfterRender saw. It starts false to
        /// match the default of Loading, so the first render does not trigger an extra one.
        /// </summary>
        private bool renderedLoading;
        /// <summary>
        /// Invoked by MudTabs when a tab is clicked. The local index is set first so the next
        /// render keeps the clicked tab even if the parent does not bind the value back.
        /// </summary>
        private async Task OnActiveTabChanged(int index)
        {
            ActivePanelIndex = index; // Update local variable
            await ActivePanelIndexChanged.InvokeAsync(index); // Notify external components
        }

        [Parameter]
        public List<IndividualPlayerRoleStatisticsDto> AllRolesStatistics { get; set; } = new();
        [Parameter]
        public List<IndividualPlayerRoleStatisticsDto> CitizenRolesStatistics { get; set; } = new();
        [Parameter]
        public List<IndividualPlayerRoleStatisticsDto> SheriffRolesStatistics { get; set; } = new();
        [Parameter]
        public List<IndividualPlayerRoleStatisticsDto> MafiaRolesStatistics { get; set; } = new();
        [Parameter]
        public List<IndividualPlayerRoleStatisticsDto> DonRolesStatistics { get; set; } = new();
        [Parameter]
        public string SearchPlayerGamesUrlPrefix { get; set; } = string.Empty;

        /// <summary>
        /// Panels are added in a fixed order: all roles, citizen, sheriff, mafia, don.
        /// ActivePanelIndex counts in that order, so index 3 selects the mafia panel, and
        /// reordering the calls changes what a stored index means.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTabs>(0);
            builder.AddComponentParameter(1, "ActivePanelIndex", ActivePanelIndex);
            // The callback is created for this component, so after it runs Blazor re-renders this
            // component with the new index.
            builder.AddComponentParameter(2, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, OnActiveTabChanged));
            builder.AddComponentParameter(3, "TabHeaderClass", "align-self-center");
            builder.AddComponentParameter(4, "Outlined", true);
            builder.AddComponentParameter(5, "Elevation", 3);
            builder.AddComponentParameter(6, "Border", true);
            builder.AddComponentParameter(7, "MinimumTabWidth", "50px");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(tabs =>
            {
                // The first two panels pass null text, so RenderTabPanel sets no Text parameter
                // for them; only the last three pass one.
                RenderTabPanel(tabs, null,
                    "<g fill-rule=\"evenodd\"><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 3v8h8V3H3zm6 6H5V5h4v4zm-6 4v8h8v-8H3zm6 6H5v-4h4v4zm4-16v8h8V3h-8zm6 6h-4V5h4v4zm-6 4v8h8v-8h-8zm6 6h-4v-4h4v4z\"/></g>",
                    Color.Primary, "Все роли", AllRolesStatistics);
                tabs.AddMarkupContent(9, "\n    ");
                RenderTabPanel(tabs, null,
                    "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>",
                    Color.Error, "Мирный", CitizenRolesStatistics);
                tabs.AddMarkupContent(10, "\n    ");
                RenderTabPanel(tabs, "Шерифом",
                    "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zm4.24 16L12 15.45 7.77 18l1.12-4.81-3.73-3.23 4.92-.42L12 5l1.92 4.53 4.92.42-3.73 3.23L16.23 18z\"/>",
                    Color.Warning, "Шериф", SheriffRolesStatistics);
                tabs.AddMarkupContent(11, "\n    ");
                RenderTabPanel(tabs, "Мафией",
                    "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 3H6c-.83 0-1.54.5-1.84 1.22l-3.02 7.05c-.09.23-.14.47-.14.73v2c0 1.1.9 2 2 2h6.31l-.95 4.57-.03.32c0 .41.17.79.44 1.06L9.83 23l6.59-6.59c.36-.36.58-.86.58-1.41V5c0-1.1-.9-2-2-2zm4 0v12h4V3h-4z\"/>",
                    Color.Dark, "Мафия", MafiaRolesStatistics);
                tabs.AddMarkupContent(12, "\n    ");
                RenderTabPanel(tabs, "Доном",
                    "<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>",
                    Color.Info, "Дон", DonRolesStatistics);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// MudTabs draws the tab headers before its panels take the new Disabled, so once Loading
        /// has changed the tabs are drawn again to enable (or disable) them.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            // Only a change of Loading forces another render, so the loop stops after one pass.
            // For example, if Loading turns true, the render disables the panels; here
            // renderedLoading is still false, so it becomes true and StateHasChanged runs once
            // more. After that second render the two values match and no further render is
            // requested.
            if (renderedLoading != Loading)
            {
                renderedLoading = Loading;
                StateHasChanged();
            }
        }

        /// <summary>
        /// The header is given through TabContent, so the icon and title below replace a plain-text
        /// label. Text is added only when it is not null. Disabled follows Loading, so no tab can
        /// be selected while data loads.
        /// </summary>
        private void RenderTabPanel(RenderTreeBuilder builder, string? text, string icon, Color color, string title, List<IndividualPlayerRoleStatisticsDto> statistics)
        {
            builder.OpenComponent<MudTabPanel>(0);
            if (text != null)
            {
                builder.AddComponentParameter(1, "Text", text);
            }
            builder.AddComponentParameter(2, "Disabled", Loading);
            builder.AddAttribute(3, "TabContent", (RenderFragment)(header => RenderTabHeader(header, icon, color, title)));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => RenderRoleStatistics(content, statistics)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it uses only its arguments. It stacks the icon above the title with no
        /// spacing, centered, and gives both the same color.
        /// </summary>
        private static void RenderTabHeader(RenderTreeBuilder builder, string icon, Color color, string title)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            builder.AddComponentParameter(2, "Justify", (Justify?)Justify.Center);
            builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudIcon>(5);
                stack.AddComponentParameter(6, "Icon", icon);
                stack.AddComponentParameter(7, "Color", color);
                stack.CloseComponent();
                stack.AddMarkupContent(8, "\n                ");
                stack.OpenComponent<MudText>(9);
                stack.AddComponentParameter(10, "Typo", Typo.body2);
                stack.AddComponentParameter(11, "Align", Align.Center);
                stack.AddComponentParameter(12, "Color", color);
                stack.AddAttribute(13, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(14, title)));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// MudHidden hides its content while the screen matches its breakpoint, so exactly one of
        /// the three components shows at a time. The Xl component is hidden at Lg and below, so it
        /// shows only at Xl and up. The Lg component sits inside two nested MudHidden blocks,
        /// hidden at Xl and up and at Sm and down, so it shows at Md and Lg. The S component is
        /// hidden at Md and up, so it shows at Xs and Sm.
        /// </summary>
        private void RenderRoleStatistics(RenderTreeBuilder builder, List<IndividualPlayerRoleStatisticsDto> statistics)
        {
            builder.OpenComponent<MudHidden>(0);
            builder.AddComponentParameter(1, "Breakpoint", Breakpoint.LgAndDown);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(xl => RenderStatisticsComponent<PlayersGroupRoleStatisticsComponentXl>(xl, statistics)));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n            ");
            builder.OpenComponent<MudHidden>(4);
            builder.AddComponentParameter(5, "Breakpoint", Breakpoint.XlAndUp);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<MudHidden>(7);
                outer.AddComponentParameter(8, "Breakpoint", Breakpoint.SmAndDown);
                outer.AddAttribute(9, "ChildContent", (RenderFragment)(lg => RenderStatisticsComponent<PlayersGroupRoleStatisticsComponentLg>(lg, statistics)));
                outer.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\n            ");
            builder.OpenComponent<MudHidden>(11);
            builder.AddComponentParameter(12, "Breakpoint", Breakpoint.MdAndUp);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(small => RenderStatisticsComponent<PlayersGroupRoleStatisticsComponentS>(small, statistics)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each of the three component types must declare parameters named Loading, Statistics and
        /// SearchPlayerGamesUrlPrefix. Blazor sets parameters by name, so a missing one fails when
        /// the component renders. The same list instance is passed on, not a copy.
        /// </summary>
        private void RenderStatisticsComponent<TComponent>(RenderTreeBuilder builder, List<IndividualPlayerRoleStatisticsDto> statistics)
            where TComponent : IComponent
        {
            builder.OpenComponent<TComponent>(0);
            builder.AddComponentParameter(1, "Loading", Loading);
            builder.AddComponentParameter(2, "Statistics", statistics);
            builder.AddComponentParameter(3, "SearchPlayerGamesUrlPrefix", SearchPlayerGamesUrlPrefix);
            builder.CloseComponent();
        }
    }
}
