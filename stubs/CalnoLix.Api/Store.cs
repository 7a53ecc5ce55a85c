using System.Text.Json;
using System.Text.Json.Serialization;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Serialization;

namespace CalnoLix.Api;

/// <summary>
/// The stand-in's in-memory data, loaded once from seed.json; commands change it for the life of
/// the process.
/// </summary>
public class Store
{
    public SiteSettings Site { get; set; } = new();

    public List<UserDto> Users { get; set; } = new();

    public int SupportUsOpenCount { get; set; }

    /// <summary>
    /// The seed names enum values by name, which the shared options don't read.
    /// </summary>
    public static Store Load(string path) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(path),
            new JsonSerializerOptions(JsonSerializationOptions.CaseInsensitive) { Converters = { new JsonStringEnumConverter() } }) ?? new Store();

    public class SiteSettings
    {
        public bool IsUpdating { get; set; }

        public string? CurrentFantasyUrl { get; set; }
    }
}
