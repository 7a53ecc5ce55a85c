/*
 * Entry update request type that declares no properties or methods.
 */
namespace CalnoLix.Models.Cache;

public class UpdateCosmosCacheEntryRequestDto
{
}
