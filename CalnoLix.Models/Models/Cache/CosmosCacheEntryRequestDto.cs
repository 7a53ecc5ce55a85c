/*
 * Single-entry request type with no declared properties or methods.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCacheEntryRequestDto
{
}
