/*
 * Dated value used by the monthly charts, which send Date as yyyy-MM-dd.
 */
namespace CalnoLix.WebUI.Components.Shared;

public class DateDataPoint
{
    public DateTime Date { get; set; }
    public int? Value { get; set; }
}
