/*
 * Lists general statistics reports as blob descriptors, starting with an empty list.
 */
using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

public class SelectAllGeneralStatisticsReportsQueryResult
{
    public List<BlobInfoDto> Reports { get; set; } = new();
}
