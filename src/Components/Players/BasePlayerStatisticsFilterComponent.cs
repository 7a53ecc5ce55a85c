/*
 * Filter bar bound to a GetPlayerStatisticsFilter that the parent passes in and that this
 * component changes in place. The wrapper properties for date range, organizations and player
 * write into Filter and raise FilterChanged without awaiting it. OnInitialized seeds their backing
 * fields from Filter once; later changes the parent makes to Filter do not reach those fields. The
 * refresh button calls OnRefresh only when a player, a minimum game count and at least one
 * organization are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players
{
    public class BasePlayerStatisticsFilterComponent : ComponentBase
    {
        [Parameter]
        public GetPlayerStatisticsFilter Filter { get; set; } = null!;
        [Parameter]
        public EventCallback<GetPlayerStatisticsFilter> FilterChanged { get; set; }

        private DateRange dateRange = new();
        public DateRange DateRange
        {
            get => dateRange;
            // Setting an identical start and end is ignored, so binding the same range again
            // raises no event.
            set
            {
                var start = dateRange.Start;
                var newStart = value.Start;
                if (start == newStart)
                {
                    var end = dateRange.End;
                    var newEnd = value.End;
                    if (end == newEnd)
                    {
                        return;
                    }
                }
                dateRange = value;
                Filter.DateFromFilter = dateRange.Start;
                Filter.DateToFilter = dateRange.End;
                // The callback is not awaited; an exception it throws is not observed here.
                _ = FilterChanged.InvokeAsync(Filter);
            }
        }
        IEnumerable<MafiaOrganizations> organizationsFilter = [];
        public IEnumerable<MafiaOrganizations> OrganizationsFilter
        {
            get => organizationsFilter;
            // Unlike the other setters, this one raises FilterChanged even when the value is
            // unchanged.
            set
            {
                organizationsFilter = value;
                Filter.OrganizationsFilter = organizationsFilter.ToArray();
                _ = FilterChanged.InvokeAsync(Filter);
            }
        }
        [Parameter]
        public bool Loading { get; set; } = false;
        [Parameter]
        public EventCallback OnRefresh { get; set; }

        int? selectedPlayerId = null;
        public int? SelectedPlayerId
        {
            get => selectedPlayerId;
            set
            {
                if (selectedPlayerId == value)
                    return;
                selectedPlayerId = value;
                // Clearing the selection to null leaves the previous PlayerId in Filter.
                if (value.HasValue)
                {
                    Filter.PlayerId = value.Value;
                    _ = FilterChanged.InvokeAsync(Filter);
                }
            }
        }

        protected async Task OnRefreshClick()
        {
            if (SelectedPlayerId.HasValue)
            {
                // The OnRefresh callback runs only when all three conditions hold; otherwise the
                // click does nothing.
                if (Filter.MinGamesPlayed.HasValue && OrganizationsFilter.Any())
                {
                    await OnRefresh.InvokeAsync();
                }
            }
        }

        protected override void OnInitialized()
        {
            if (Filter.DateFromFilter.HasValue)
            {
                dateRange.Start = Filter.DateFromFilter.Value;
            }
            if (Filter.DateToFilter.HasValue)
            {
                dateRange.End = Filter.DateToFilter.Value;
            }

            // With an empty club list the backing field stays empty, so OnRefreshClick does
            // nothing.
            if (Filter.OrganizationsFilter.Any())
            {
                organizationsFilter = Filter.OrganizationsFilter;
            }

            selectedPlayerId = Filter.PlayerId;
        }
    }
}
