/*
 * Code-behind for a searchable, scrollable list of the player's fantasy cards for one rank. It
 * filters cards by name, passes clicks to the parent and gives rank-specific CSS classes. It
 * scrolls through JavaScript interop and shows a loading state until shortly after the first
 * render.
 */
using CalnoLix.Models.DTOs.Fantasy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyCardsScrollAreaComponent  : BaseViewComponent
{
    /// <summary>
    /// Element ids passed to the JavaScript functions, which look the elements up by these ids.
    /// </summary>
    private string containerElementId = "fantasyCardsContainer";
    private string scrollAreaContainerElementId = "scrollAreaContainer";
    private string searchQuery = "";
    private bool isLoading = true;
    
    [Parameter]
    public List<PlayerFantasyCard>? PlayerCards { get; set; }
    
    [Parameter]
    public EventCallback<PlayerFantasyCard> OnCardClick { get; set; }

    [Parameter]
    public FantasyCardRank Rank { get; set; }
    
    [Parameter]
    public EventCallback OnClose { get; set; }
    
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    private string SearchQuery
    {
        get => searchQuery;
        // Assigns only on change and does not trigger a render by itself. Rendering is left to
        // OnSearchChanged.
        set
        {
            if (searchQuery != value)
            {
                searchQuery = value;
            }
        }
    }

    /// <summary>
    /// Rebuilt as a new list on every access. A null PlayerCards gives an empty list, and an empty
    /// query keeps all cards. Otherwise the query is a case-insensitive substring of the name, so
    /// "ann" matches "Joanna".
    /// </summary>
    private List<PlayerFantasyCard> FilteredCards => PlayerCards?.Where(p =>
                string.IsNullOrEmpty(SearchQuery) || 
                p.PlayerInfo.Name.Contains(SearchQuery, StringComparison.OrdinalIgnoreCase)).ToList() ?? [];

    private void OnSearchChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Skips the call when the parent bound no handler.
    /// </summary>
    private async Task OnCardClicked(PlayerFantasyCard card)
    {
        if (OnCardClick.HasDelegate)
        {
            await OnCardClick.InvokeAsync(card);
        }
    }

    private async Task ScrollUp()
    {
        await JSRuntime.InvokeVoidAsync("scrollToTop", scrollAreaContainerElementId);
    }
    
    private async Task ScrollToCard(PlayerFantasyCard card)
    {
        // The target element must carry the id card-<player id>, so a card with Id 42 scrolls to
        // "card-42".
        await JSRuntime.InvokeVoidAsync("scrollToElement", $"card-{card.PlayerInfo.Id}");
    }

    /// <summary>
    /// Unknown ranks fall back to the common style here and in the two helpers below.
    /// </summary>
    private string GetSearchBarClass()
    {
        var baseClass = "search-bar";
        var rankClass = Rank switch
        {
            FantasyCardRank.Legendary => "search-bar-legendary",
            FantasyCardRank.Epic => "search-bar-epic",
            FantasyCardRank.Rare => "search-bar-rare",
            FantasyCardRank.Common => "search-bar-common",
            _ => "search-bar-common"
        };
        
        return $"{baseClass} {rankClass}";
    }
    
    private string GetScrollButtonClass()
    {
        return Rank switch
        {
            FantasyCardRank.Legendary => "scroll-button-legendary",
            FantasyCardRank.Epic => "scroll-button-epic",
            FantasyCardRank.Rare => "scroll-button-rare",
            FantasyCardRank.Common => "scroll-button-common",
            _ => "scroll-button-common"
        };
    }
    
    private string GetCloseButtonClass()
    {
        return Rank switch
        {
            FantasyCardRank.Legendary => "close-area-button-legendary",
            FantasyCardRank.Epic => "close-area-button-epic",
            FantasyCardRank.Rare => "close-area-button-rare",
            FantasyCardRank.Common => "close-area-button-common",
            _ => "close-area-button-common"
        };
    }

    /// <summary>
    /// Runs only on the first render, so the wheel listener is attached once. After a 500 ms wait
    /// the loading flag is cleared and a re-render is requested, then the listener is attached to
    /// the cards container by id.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await Task.Delay(500);
            isLoading = false;
            StateHasChanged();
            await JSRuntime.InvokeVoidAsync("attachWheelListenerToContainer", containerElementId);
        }
    }
}
