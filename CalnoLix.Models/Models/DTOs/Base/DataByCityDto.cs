/*
 * Pairs one city with a value of type T, such as a games count.
 */
using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs.Base;

public class DataByCityDto<T>
{
    public Cities City { get; set; }

    public T Data { get; set; } = default!;
}
