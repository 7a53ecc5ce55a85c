/*
 * Request type declaring no properties; JSON serialization yields an empty object.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCacheEntriesRequestDto
{
}
