// Part of the backend stand-in: the site-wide functions (maintenance state, support-us count,
// client error log, cache resets) and a user by uid.
using CalnoLix.Models;
using CalnoLix.Models.DTOs.User;

namespace CalnoLix.Api;

public partial class Functions
{
    private void AddUserFunctions()
    {
        table["get_site_maintenance_state"] = _ => store.Site;
        table["support_us_open"] = _ => ++store.SupportUsOpenCount;
        table["log_client_error"] = request =>
        {
            // Records the client's error report and writes it to the server log.
            var report = request.Body<System.Text.Json.JsonElement>();
            store.ClientErrors.Add(report.Clone());
            Console.WriteLine($"client error #{store.ClientErrors.Count}: {report}");
            return store.ClientErrors.Count;
        };
        // The stand-in answers from its store and keeps no cache, so a reset has nothing to drop.
        table["reset_cache"] = _ => Results.Ok();
        table["reset_cache_for_function"] = _ => Results.Ok();
        table["user_get_by_uid"] = request =>
        {
            var asked = request.Body<UserDto>();
            return store.Users.FirstOrDefault(u => u.Uid == asked.Uid) ?? (object)Results.NotFound();
        };
    }
}
