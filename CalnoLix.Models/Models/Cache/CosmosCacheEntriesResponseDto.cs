/*
 * Response type with no properties; it serializes to an empty object.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCacheEntriesResponseDto
{
}
