/*
 * Names a cache container and filters; both start non-null on construction.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCachePartitionsRequestDto
{
    public string ContainerId { get; set; } = string.Empty;

    public CosmosCacheEntryFiltersDto Filters { get; set; } = new();
}
