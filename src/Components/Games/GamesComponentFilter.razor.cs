/*
 * Holds the filter state for a games list as Blazor parameters that a parent binds two-way through
 * matching XChanged callbacks. Each bindable property keeps its value in a private backing field.
 * Its setter writes the field and raises the callback only when the new value differs, so the
 * parent learns of edits made inside the component. The callbacks are started without awaiting, so
 * a setter returns before the parent's handler finishes. The min, max, disabled and Filters
 * parameters flow one way from the parent, and OnSearch and AddFilterClicked carry no value.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models;
using CalnoLix.Models.Queries;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Linq.Expressions;

namespace CalnoLix.WebUI.Components.Games
{
	public partial class GamesComponentFilter
	{
		private DateRange filterRange = new DateRange();
		/// <summary>
		/// This field and the roles and slots collections start as empty arrays rather than null,
		/// so their getters return an enumerable until a parent assigns something else.
		/// </summary>
		private IEnumerable<MafiaOrganizations> organizationsFilter = Array.Empty<MafiaOrganizations>();
		/// <summary>
		/// Being bool?, this has a third, unset state besides true and false; firstBlood and win
		/// work the same way.
		/// </summary>
		private bool? onlineFilter;
		private int ratingFilter;
		private MafiaPlayerInfoDto? searchPlayerInfo;
		private IEnumerable<MafiaRolesEnum> selectedRoles = Array.Empty<MafiaRolesEnum>();
		private IEnumerable<int> selectedSlots = Array.Empty<int>();
		private string addPointsFilterIsGreaterString = "Доп>=";
		private decimal addPointsFilter;
		private bool? firstBlood;
		private bool? win;
		private bool withVideo;

		[Parameter]
		public DateRange FilterRange
		{
			get => filterRange;
			set
			{
				// Without this check, reassigning the same value from the parent would raise
				// FilterRangeChanged again; what counts as equal is whatever DateRange defines for
				// !=.
				if (filterRange != value)
				{
					filterRange = value;
					// The task from InvokeAsync is discarded, so the parent's handler may still be
					// running when the setter returns.
					FilterRangeChanged.InvokeAsync(value);
				}
			}
		}
		[Parameter]
		public EventCallback<DateRange> FilterRangeChanged { get; set; }

		[Parameter]
		public IEnumerable<MafiaOrganizations> OrganizationsFilter
		{
			get => organizationsFilter;
			set
			{
				// Comparing IEnumerable values compares references, so a new collection holding
				// the same items still raises the callback, while changing items inside the same
				// instance does not.
				if (organizationsFilter != value)
				{
					organizationsFilter = value;
					OrganizationsFilterChanged.InvokeAsync(value);
				}
			}
		}
		[Parameter]
		public EventCallback<IEnumerable<MafiaOrganizations>> OrganizationsFilterChanged { get; set; }

		[Parameter]
		public bool? OnlineFilter { get => onlineFilter; set { if (onlineFilter != value) { onlineFilter = value; OnlineFilterChanged.InvokeAsync(value); } } }
		[Parameter]
		public EventCallback<bool?> OnlineFilterChanged { get; set; }
		[Parameter]
		public int RatingFilter { get => ratingFilter; set { if (ratingFilter != value) { ratingFilter = value; RatingFilterChanged.InvokeAsync(value); } } }
		[Parameter]
		public EventCallback<int> RatingFilterChanged { get; set; }

		/// <summary>
		/// Raised without arguments, unlike the Changed callbacks.
		/// </summary>
		[Parameter]
		public EventCallback OnSearch { get; set; }

		[Parameter]
		public MafiaPlayerInfoDto? SearchPlayerInfo
		{
			get => searchPlayerInfo;
			set
			{
				if (searchPlayerInfo != value)
				{
					searchPlayerInfo = value;
					SearchPlayerInfoChanged.InvokeAsync(value);
				}
			}
		}
		[Parameter]
		public EventCallback<MafiaPlayerInfoDto?> SearchPlayerInfoChanged { get; set; }

		[Parameter]
		public IEnumerable<MafiaRolesEnum> SelectedRoles { get => selectedRoles; set { if (selectedRoles != value) { selectedRoles = value; SelectedRolesChanged.InvokeAsync(value); } } }
		[Parameter]
		public EventCallback<IEnumerable<MafiaRolesEnum>> SelectedRolesChanged { get; set; }

		[Parameter]
		public IEnumerable<int> SelectedSlots { get => selectedSlots; set { if (selectedSlots != value) { selectedSlots = value; SelectedSlotsChanged.InvokeAsync(value); } } }
		[Parameter]
		public EventCallback<IEnumerable<int>> SelectedSlotsChanged { get; set; }

		[Parameter]
		public string AddPointsFilterIsGreaterString
		{
			get => addPointsFilterIsGreaterString;
			set
			{
				if (addPointsFilterIsGreaterString != value)
				{
					addPointsFilterIsGreaterString = value;
					AddPointsFilterIsGreaterStringChanged.InvokeAsync(value);
				}
			}
		}
		[Parameter]
		public EventCallback<string> AddPointsFilterIsGreaterStringChanged { get; set; }

		[Parameter]
		public decimal AddPointsFilter
		{
			get => addPointsFilter; set
			{
				// decimal compares by numeric value, so replacing 1.0m with 1.00m counts as equal
				// and does not raise AddPointsFilterChanged.
				if (addPointsFilter != value)
				{
					addPointsFilter = value;
					AddPointsFilterChanged.InvokeAsync(value);
				}
			}
		}
		[Parameter]
		public EventCallback<decimal> AddPointsFilterChanged { get; set; }
		/// <summary>
		/// AddPointsMin, AddPointsMax and AddPointsDisabled have no Changed callback, so they only
		/// carry values from the parent into the component.
		/// </summary>
		[Parameter]
		public decimal AddPointsMin { get; set; }
		[Parameter]
		public decimal AddPointsMax{ get; set; }
		[Parameter]
		public bool AddPointsDisabled { get; set; }

		[Parameter]
		public bool? FirstBlood { get => firstBlood; set { if (firstBlood != value) { firstBlood = value; FirstBloodChanged.InvokeAsync(value); } } }
		[Parameter]
		public EventCallback<bool?> FirstBloodChanged { get; set; }
		[Parameter]
		public bool? Win { get => win; set { if (win != value) { win = value; WinChanged.InvokeAsync(value); } } }
		[Parameter]
		public EventCallback<bool?> WinChanged { get; set; }

		/// <summary>
		/// Defaults to an empty array so the collection can be enumerated before the parent
		/// supplies a value.
		/// </summary>
		[Parameter]
		public IEnumerable<PlayerFilterDto> Filters { get; set; } = Array.Empty<PlayerFilterDto>();
		[Parameter]
		public EventCallback AddFilterClicked { get; set; }
		[Parameter]
		public bool WithVideo { get => withVideo; set { if (withVideo != value) { withVideo = value; WithVideoChanged.InvokeAsync(withVideo); } } }
		[Parameter]
		public EventCallback<bool> WithVideoChanged { get; set; }
	}
}
