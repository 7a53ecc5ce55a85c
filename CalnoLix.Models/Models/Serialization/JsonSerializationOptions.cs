using System.Text.Json;

namespace CalnoLix.Models.Serialization;

/// <summary>
/// The JSON options that client and server share, so both read each other's property names, and
/// the helpers that write and read JSON with them.
/// </summary>
public static class JsonSerializationOptions
{
    public static readonly JsonSerializerOptions CaseInsensitive = new()
    {
        PropertyNameCaseInsensitive = true
    };

    public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, CaseInsensitive);

    /// <summary>
    /// Reads <paramref name="json"/> as a <typeparamref name="T"/>; null for a blank string or a JSON null.
    /// Malformed JSON throws <see cref="JsonException"/>.
    /// </summary>
    public static T? Deserialize<T>(this string? json) =>
        string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, CaseInsensitive);
}
