/*
 * Renders a mobile layout for browsing tournaments: a row of filter inputs with a search button
 * above a server-paged data grid. The text field and the two nullable checkboxes write their
 * values straight into the inherited NameFilter, PlaylistAssigned and Past members, and only the
 * button's click calls the inherited Search. The grid pulls its rows through the inherited
 * ServerData callback. It stores itself in the inherited dataGrid field, so other inherited
 * members can work with the live grid instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Linq.Expressions;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components.Web;

namespace CalnoLix.WebUI.Components.Tournaments;

/// <summary>
/// Holds only markup; all filter state, data loading and search behaviour come from
/// BaseTournamentsComponent.
/// </summary>
public class TournamentsComponentMobile : BaseTournamentsComponent
{
    /// <summary>
    /// The integer passed with each call is a fixed sequence number that Blazor uses to diff
    /// renders, so each must stay unique and tied to its place in the code; new elements need fresh
    /// numbers rather than renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Horizontal filter bar; the MudSpacer inside pushes the search button to the far end of
        // the row.
        __builder.OpenComponent<MudBlazor.MudStack>(0);
        __builder.AddComponentParameter(1, "Row", true);
        __builder.AddComponentParameter(2, "Class", "mt-2 mb-5");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<MudTextField<string>>(4);
            __builder2.AddComponentParameter(5, "Placeholder", "Введите часть названия турнира");
            __builder2.AddComponentParameter(6, "Variant", Variant.Text);
            __builder2.AddComponentParameter(7, "Value", this.NameFilter);
            // Writing the typed value back into NameFilter makes the binding two-way; changing the
            // text does not start a search by itself.
            __builder2.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => this.NameFilter = __value));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(9, "\n    ");
            // Nullable bool, so the filter can also be left unset (null) rather than only true or
            // false.
            __builder2.OpenComponent<MudCheckBox<bool?>>(10);
            __builder2.AddComponentParameter(11, "Label", "Привязан плейлист");
            __builder2.AddComponentParameter(12, "Value", this.PlaylistAssigned);
            __builder2.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool?>(this, __value => this.PlaylistAssigned = __value));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(14, "\n    ");
            __builder2.OpenComponent<MudCheckBox<bool?>>(15);
            __builder2.AddComponentParameter(16, "Label", "Прошлый");
            __builder2.AddComponentParameter(17, "Value", this.Past);
            __builder2.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool?>(this, __value => this.Past = __value));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(19, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudSpacer>(20);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(21, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudFab>(22);
            __builder2.AddComponentParameter(23, "Color", Color.Primary);
            __builder2.AddComponentParameter(24, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
            // The button is the only trigger for Search in this markup; after editing the filters,
            // nothing reloads until it is clicked.
            __builder2.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(this.Search)));
            __builder2.AddComponentParameter(26, "Size", Size.Large);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(27, "\n\n");
        // Grid of tournaments with two columns, Name and Url, plus a pager.
        __builder.OpenComponent<MudDataGrid<MafiaTournamentDto>>(28);
        // The grid calls ServerData with a GridState carrying the current page and page size, and
        // shows whatever GridData it gets back; no item list is passed in directly.
        __builder.AddComponentParameter(29, "ServerData", new Func<GridState<MafiaTournamentDto>, Task<GridData<MafiaTournamentDto>>>(this.ServerData));
        // Starting page size; for example, the second page asks ServerData for rows 21 to 40.
        __builder.AddComponentParameter(30, "RowsPerPage", 20);
        __builder.AddAttribute(31, "Columns", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<PropertyColumn<MafiaTournamentDto, string>>(32);
            __builder2.AddComponentParameter(33, "Property", (Expression<Func<MafiaTournamentDto, string>>)(x => x.Name));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(34, "\n        ");
            __builder2.OpenComponent<PropertyColumn<MafiaTournamentDto, string>>(35);
            __builder2.AddComponentParameter(36, "Property", (Expression<Func<MafiaTournamentDto, string>>)(x => x.Url));
            // Replaces the plain Url text with the Url, an organization logo and a tooltip that
            // shows the tournament date.
            __builder2.AddComponentParameter(37, "CellTemplate", (RenderFragment<CellContext<MafiaTournamentDto>>)((context) => (RenderFragment)((__builder3) => {
                __builder3.OpenComponent<MudTooltip>(38);
                // Date is shown through its default ToString, so its format follows the current
                // culture.
                __builder3.AddComponentParameter(39, "Text", context.Item.Date.ToString());
                __builder3.AddAttribute(40, "ChildContent", (RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<MudStack>(41);
                    __builder4.AddComponentParameter(42, "Row", true);
                    __builder4.AddAttribute(43, "ChildContent", (RenderFragment)((__builder5) => {
                        __builder5.OpenComponent<MudText>(44);
                        __builder5.AddAttribute(45, "ChildContent", (RenderFragment)((__builder6) => {
                            __builder6.AddContent(46, context.Item.Url);
                        }));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(47, "\n                        ");
                        __builder5.OpenComponent<MudImage>(48);
                        // A null Url gives the image a null Src instead of passing null to
                        // MafiaHelpers.GetOrganizationLogo.
                        string url = context.Item.Url;
                        string logo;
                        if (url == null) {
                            logo = null;
                        }
                        else {
                            logo = MafiaHelpers.GetOrganizationLogo(url);
                        }
                        __builder5.AddComponentParameter(49, "Src", logo);
                        __builder5.AddComponentParameter(50, "Elevation", 25);
                        __builder5.AddComponentParameter(51, "Class", "rounded-lg");
                        // Keeps the logo at 25 by 25 pixels, whatever size the source image is.
                        __builder5.AddComponentParameter(52, "Width", new int?(25));
                        __builder5.AddComponentParameter(53, "Height", new int?(25));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            })));
            __builder2.CloseComponent();
        }));
        // Pager that moves the grid between pages, each of which is fetched again through
        // ServerData.
        __builder.AddAttribute(54, "PagerContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<MudDataGridPager<MafiaTournamentDto>>(55);
            __builder2.CloseComponent();
        }));
        // Stores the rendered grid in dataGrid once it is rendered, which gives inherited members
        // a handle to the grid instance.
        __builder.AddComponentReferenceCapture(56, __value => this.dataGrid = (MudDataGrid<MafiaTournamentDto>)__value);
        __builder.CloseComponent();
    }
}
