using System.Text.Json;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Serialization;

// In the root namespace so that every CalnoLix.* file sees it: the callers import no common
// CalnoLix.Models namespace.
namespace CalnoLix;

public static class QuerySerializationExtensions
{
    /// <summary>
    /// The query as JSON, with all the properties of its runtime type. Equal queries give equal
    /// strings, which is what makes the string usable as a cache and lock key.
    /// </summary>
    public static string Serialize(this IQuery query) =>
        JsonSerializer.Serialize(query, query.GetType(), JsonSerializationOptions.CaseInsensitive);
}
