/*
 * Generic holder of two values, such as a month key and its count.
 */
namespace CalnoLix.Models.DTOs.Base;

public class TwoValuesDto<T1, T2>
{
    public T1 Item1 { get; set; } = default!;

    public T2 Item2 { get; set; } = default!;
}
