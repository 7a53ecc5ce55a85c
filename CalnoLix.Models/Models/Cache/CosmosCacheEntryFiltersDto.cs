/*
 * Filter type without properties, used as the partitions request's default Filters.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCacheEntryFiltersDto
{
}
