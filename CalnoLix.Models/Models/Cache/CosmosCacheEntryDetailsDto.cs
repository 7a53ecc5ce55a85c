/*
 * Details type declaring no members; an instance carries no data.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCacheEntryDetailsDto
{
}
