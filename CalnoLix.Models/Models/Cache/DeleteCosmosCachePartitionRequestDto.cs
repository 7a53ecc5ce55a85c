/*
 * Partition delete request type; it declares no properties at all.
 */
namespace CalnoLix.Models.Cache;

public class DeleteCosmosCachePartitionRequestDto
{
}
