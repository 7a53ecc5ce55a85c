using System.Net.Http.Json;

namespace CalnoLix.WebUI.Services;

/// <summary>
/// Asks the backend whether the site is being updated and which fantasy league is current.
/// </summary>
public class SiteMaintenanceService(HttpClient httpClient)
{
    public async Task<SiteMaintenanceState> GetSiteMaintenanceStateAsync() =>
        await httpClient.GetFromJsonAsync<SiteMaintenanceState>("api/get_site_maintenance_state") ?? new SiteMaintenanceState();
}

public class SiteMaintenanceState
{
    public bool IsUpdating { get; set; }

    public string? CurrentFantasyUrl { get; set; }
}
