// Part of the backend stand-in: the table of backend functions by name, which reads each
// request's body and answers from the store.
using System.Text.Json;
using CalnoLix.Models.Serialization;

namespace CalnoLix.Api;

/// <summary>
/// The backend functions by name; each reads its query or command from the request body and
/// answers from the store.
/// </summary>
public partial class Functions
{
    private readonly Store store;
    private readonly Dictionary<string, Func<Request, object?>> table = new(StringComparer.Ordinal);

    public Functions(Store store)
    {
        this.store = store;
        AddUserFunctions();
        AddRatingFunctions();
        AddPlayerFunctions();
        AddTournamentListFunctions();
        AddTournamentFunctions();
        AddGameFunctions();
        AddFantasyFunctions();
        AddAccountFunctions();
        AddCommunityFunctions();
    }

    // Each area of the site implements its own part in Functions.<Area>.cs.
    partial void AddRatingFunctions();
    partial void AddPlayerFunctions();
    partial void AddTournamentListFunctions();
    partial void AddTournamentFunctions();
    partial void AddGameFunctions();
    partial void AddFantasyFunctions();
    partial void AddAccountFunctions();
    partial void AddCommunityFunctions();

    public async Task<IResult> InvokeAsync(string function, HttpContext context)
    {
        if (!table.TryGetValue(function, out var handler))
        {
            return Results.NotFound(new { error = $"Unknown function {function}" });
        }

        using var reader = new StreamReader(context.Request.Body);
        var body = await reader.ReadToEndAsync();
        lock (store)
        {
            var result = handler(new Request(body, context));
            return result is IResult ready ? ready : Results.Json(result, JsonSerializationOptions.CaseInsensitive);
        }
    }

    public sealed class Request(string body, HttpContext context)
    {
        public T Body<T>() =>
            JsonSerializer.Deserialize<T>(string.IsNullOrWhiteSpace(body) ? "{}" : body, JsonSerializationOptions.CaseInsensitive)!;

        public string? Email => context.Request.Headers["email"].FirstOrDefault();

        public string? Query(string name) => context.Request.Query[name].FirstOrDefault();
    }
}
