/*
 * Shows a player's games and tournaments split by organization as two polar-area charts side by
 * side, with a legend of colored swatches below them. Whenever parameters arrive, the tournament
 * rows are grouped by organization and reduced to name/value pairs sorted by the enum's integer
 * value. The chart colors are picked from the color map in that same integer order. The legend is
 * built from the grouping keys and takes its swatch colors from the same map.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public class NewPerOrgGamesTournamentsInfoComponent : ComponentBase
{
	[Parameter]
	public required List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; }

	/// <summary>
	/// Fixed swatch color per organization; shared by the chart series colors and the legend
	/// squares.
	/// </summary>
	private readonly Dictionary<MafiaOrganizations, string> orgColorMapping = new()
	{
		{ MafiaOrganizations.Fastest, "#FF4081" },
		{ MafiaOrganizations.MafiaClub, "#594AE2" },
		{ MafiaOrganizations.EliteGame, "#FF9800" },
		{ MafiaOrganizations.DomMafii, "#2196F3" },
		{ MafiaOrganizations.SPORTMAFIA, "#2f6fed" },
		{ MafiaOrganizations.MafCluber, "#575757" },
		{ MafiaOrganizations.Mafparty, "#008000" }
	};

	/// <summary>
	/// Regrouped from the parameter list on every read, so it always reflects the current
	/// TournamentsStatistics.
	/// </summary>
	private Dictionary<MafiaOrganizations, List<PlayerTournamentStatisticsDto>> TournamentStatsByOrg
		=> TournamentsStatistics.GroupBy(t => t.Organization)
			.ToDictionary(g => g.Key, g => g.ToList());

	/// <summary>
	/// Keeps only organizations that appear in the data, sorted by enum integer value like the
	/// chart items; organizations with no map entry are silently left out here.
	/// </summary>
	private List<string> ColorsForOrgsCharts =>
		orgColorMapping.Where(v => TournamentStatsByOrg.Keys.Contains(v.Key)).OrderBy(v => (int)v.Key).Select(v => v.Value).ToList();

	private List<Player> gamesPerOrgRatings = new();
	private List<Player> tournamentsPerOrgRatings = new();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals so the renderer can match frames between renders;
		// they must stay constant per call site.
		builder.OpenComponent<MudPaper>(0);
		builder.AddComponentParameter(1, "Elevation", 3);
		builder.AddComponentParameter(2, "Class", "px-2 mafia-paper-light");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
		{
			paper.OpenComponent<MudGrid>(4);
			paper.AddComponentParameter(5, "Spacing", 0);
			paper.AddAttribute(6, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(7);
				grid.AddComponentParameter(8, "xs", 12);
				grid.AddComponentParameter(9, "xl", 6);
				grid.AddComponentParameter(10, "Class", "mt-n1");
				// Each grid cell takes half the width on xl screens and the full width below that;
				// the lists come from InitializeStatistics.
				grid.AddAttribute(11, "ChildContent", (RenderFragment)(item => RenderChart(item, "Игр", gamesPerOrgRatings)));
				grid.CloseComponent();
				grid.AddMarkupContent(12, "\n        ");
				grid.OpenComponent<MudItem>(13);
				grid.AddComponentParameter(14, "xs", 12);
				grid.AddComponentParameter(15, "xl", 6);
				grid.AddComponentParameter(16, "Class", "mt-n1");
				grid.AddAttribute(17, "ChildContent", (RenderFragment)(item => RenderChart(item, "Турниров", tournamentsPerOrgRatings)));
				grid.CloseComponent();
			}));
			paper.CloseComponent();
			paper.AddMarkupContent(18, "\n    ");
			paper.OpenComponent<MudStack>(19);
			paper.AddComponentParameter(20, "Row", true);
			paper.AddComponentParameter(21, "Wrap", (Wrap?)Wrap.Wrap);
			paper.AddComponentParameter(22, "Justify", (Justify?)Justify.Center);
			paper.AddComponentParameter(23, "Spacing", 1);
			paper.AddAttribute(24, "ChildContent", (RenderFragment)(legend =>
			{
				// Uses the grouping keys, so an organization dropped from the games chart for
				// having zero games still gets a legend entry.
				foreach (var org in TournamentStatsByOrg.Keys)
				{
					RenderLegendItem(legend, org);
				}
			}));
			paper.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Runs inside a child fragment with its own builder, so its sequence numbers start again at 0.
	/// </summary>
	private void RenderChart(RenderTreeBuilder builder, string title, List<Player> items)
	{
		builder.OpenComponent<PolarAreaChartComponent<Player>>(0);
		builder.AddComponentParameter(1, "ChartTitle", title);
		builder.AddComponentParameter(2, "Items", (IList<Player>)items);
		builder.AddComponentParameter(3, "SeriesColors", (IList<string>)ColorsForOrgsCharts);
		builder.AddComponentParameter(4, "XValue", (Func<Player, string>)(e => e.Name));
		builder.AddComponentParameter(5, "YValue", (Func<Player, decimal?>)(e => e.Value));
		builder.CloseComponent();
	}

	private void RenderLegendItem(RenderTreeBuilder builder, MafiaOrganizations org)
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Row", true);
		builder.AddComponentParameter(2, "Spacing", 1);
		builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
		{
			stack.OpenElement(5, "div");
			// The dictionary indexer throws KeyNotFoundException for an organization that has no
			// color entry.
			stack.AddAttribute(6, "style", "width: 12px; height: 12px; background-color: " + orgColorMapping[org] + "; border-radius: 2px; margin-right: 4px;");
			stack.CloseElement();
			stack.AddMarkupContent(7, "\n                ");
			stack.OpenComponent<MudText>(8);
			stack.AddComponentParameter(9, "Typo", Typo.button);
			stack.AddComponentParameter(10, "Class", "mafia-text-secondary");
			stack.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, GetOrgDisplayName(org))));
			stack.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Recomputes both chart lists before each render that follows a parameter update.
	/// </summary>
	protected override void OnParametersSet()
	{
		base.OnParametersSet();
		InitializeStatistics();
	}

	private void InitializeStatistics()
	{
		var statsByOrg = TournamentStatsByOrg;

		gamesPerOrgRatings = CalculateGamesPerOrg(statsByOrg);
		tournamentsPerOrgRatings = CalculateTournamentsPerOrg(statsByOrg);
	}

	/// <summary>
	/// Sums TotalGames per organization, e.g. two tournaments with 9 and 10 games give 19; an
	/// organization whose total is 0 is removed.
	/// </summary>
	private List<Player> CalculateGamesPerOrg(
		Dictionary<MafiaOrganizations, List<PlayerTournamentStatisticsDto>> statsByOrg)
	{
		return statsByOrg
			.OrderBy(v => (int)v.Key)
			.Select(kv => new Player(
				GetOrgDisplayName(kv.Key),
				kv.Value.Sum(t => t.TotalGames)
			))
			.Where(v => v.Value > 0)
			.ToList();
	}

	/// <summary>
	/// Counts rows per organization; every group holds at least one row, so the Value &gt; 0 filter
	/// keeps all of them.
	/// </summary>
	private List<Player> CalculateTournamentsPerOrg(
		Dictionary<MafiaOrganizations, List<PlayerTournamentStatisticsDto>> statsByOrg)
	{
		return statsByOrg
			.OrderBy(v => (int)v.Key)
			.Select(kv => new Player(
				GetOrgDisplayName(kv.Key),
				kv.Value.Count
			))
			.Where(v => v.Value > 0)
			.ToList();
	}

	/// <summary>
	/// Used for both chart labels and legend text; EliteGame is shortened to "EG", and every other
	/// value shows its enum name.
	/// </summary>
	private string GetOrgDisplayName(MafiaOrganizations org) =>
		org switch
		{
			MafiaOrganizations.EliteGame => "EG",
			_ => org.ToString()
		};

	/// <summary>
	/// One chart point: Name feeds the XValue label and Value the YValue magnitude.
	/// </summary>
	public record Player(string Name, int Value);
}
