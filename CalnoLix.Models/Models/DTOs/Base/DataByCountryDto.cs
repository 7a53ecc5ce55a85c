/*
 * Pairs one country with an integer value, such as its games count.
 */
using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs.Base;

public class DataByCountryDto
{
    public Countries Country { get; set; }

    public int Data { get; set; }
}
