/*
 * Partitions response type with no declared properties; serializes as empty object.
 */
namespace CalnoLix.Models.Cache;

public class CosmosCachePartitionsResponseDto
{
}
