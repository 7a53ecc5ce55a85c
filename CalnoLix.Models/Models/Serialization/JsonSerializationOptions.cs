using System.Text.Json;

namespace CalnoLix.Models.Serialization;

/// <summary>
/// The JSON options that client and server share, so both read each other's property names.
/// </summary>
public static class JsonSerializationOptions
{
    public static readonly JsonSerializerOptions CaseInsensitive = new()
    {
        PropertyNameCaseInsensitive = true
    };

    public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, CaseInsensitive);
}
